/*
 * Runs the client side of one werewolf table: it turns server pushes into UI changes, sounds, log
 * lines and switches between role states. The constructor wires every server response, connection
 * event, HUD, option and shared event to a handler here. Table_Init, or the reconnect resume path,
 * builds the seat-indexed players array that almost every other method reads. Handlers then move
 * the single current state object through SetState, so only one role state is active at a time.
 * Update, driven each frame from outside, advances loading, the server connection and that active
 * state; Dispose undoes the registrations and leaves the voice and video rooms.
 */
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using com.telsaren.wolf.lobby;
using com.telsaren.wolf.shareui;
using com.telsaren.wolf.state;
using com.brabenor.socket;
using com.brabenor.tool;
using com.brabenor.ui;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.telsaren.wolf {
    /**
     * 游戏逻辑
     */
    public class WolfGame {

        /// <summary>
        /// Integer codes the server sends as strings in "cur_state" and "state"; OnStateChange and
        /// OnHandShake parse them with int.Parse and cast here, so a value missing from this list
        /// falls through their switches with no effect.
        /// </summary>
        public enum StateCode {
            TABLE_STATE_WAIT_BEGIN = 100, // 等待游戏开始
            TABLE_STATE_PICK_ROLE = 200, // 玩家抽取角色
            TABLE_STATE_GO_NIGHT = 300, // 玩家进入夜间 PlayerState 
            TABLE_STATE_PRE_WOLF_DO = 350, // 天黑狼人杀人的准备阶段
            TABLE_STATE_WOLF_DO = 400, // 开始天黑狼人阶段
            TABLE_STATE_GOD_DO = 500, // 天黑 ....
            TABLE_STATE_GO_DAY = 600, // 天亮了
            TABLE_STATE_CAMPAIN_APPLY = 601,
            TABLE_STATE_CAMPAIN_DISSCUSS = 602, // 警长竞选状态
            TABLE_STATE_CAMPAIN__VOTE = 603,
            TABLE_STATE_SHOW_DEATH = 650, // 天亮后宣布死亡
            TABLE_STATE_SHOW_DEATH_1 = 651,
            TABLE_STATE_DISCUSS_ORDER = 699, // 被推选出的警长决定跪发顺序
            TABLE_STATE_DISCUSS = 700, // 发言阶段
            TABLE_STATE_VOTE_TO_KILL = 800, // 投票狼人处决 STATE_COUNTDOWN
            TABLE_STATE_VOTE_DEAD = 801, // 投票结果处决
            TABLE_STATE_END = 1000, // STATE_END_GAME
        }

        /// <summary>
        /// Log tag passed to TestTool.Log for this class's trace lines.
        /// </summary>
        public const string Tag_Game = "Wolf";
        private WolfRelationManager ui;
        /// <summary>
        /// Rounds in creation order; GetCurrRound returns the last entry, so NewRound must have run
        /// at least once before any call to it.
        /// </summary>
        private List<WolfRound> list = new List<WolfRound>();
        /// <summary>
        /// Seat of the current police chief, or -1 for none; it is written only through SetPolice
        /// and read to route police-only notifications to the local player.
        /// </summary>
        public int police_index = -1;

        // 本地玩家的座位
        private int seat_player;


        /// <summary>
        /// Indexed by seat number, not by list order: InitPlayers stores each player at
        /// players[sit]. IsPlayerIndexValid reads its Length, so it must be set before any seat
        /// lookup.
        /// </summary>
        private WolfPlayer[] players;

        private WolfServer server;

        // state
        private StateIdle state_idle;
        private StateWitch state_witch;
        private StateWerewolf state_werewolf;
        private StatePolice state_police;
        private StateVoteWolf state_vote_wolf;
        private StateGuard state_guard;
        private StateProphet state_prophet;
        private StateDead state_dead;
        private StateHunter state_hunter;
        private StateTalk state_talk;
        private StateDark state_dark;

        public enum ErrorFun { None, Hint, Reconnect, Lobby, Account }

        /// <summary>
        /// The one active state; SetState always calls OnStateLeave on it before the next state's
        /// OnStateEnter, and Update forwards frame ticks to it.
        /// </summary>
        private StateBase state_curr;


        /// <summary>
        /// Polled by Update until IsEnd returns true, then set to null so loading work stops.
        /// </summary>
        private WolfLoading loading;

        private WolfGameBag game_bag;

        private GameLog game_log;

        /// <summary>
        /// Set by a successful payment and consumed once in OnReconnecting, where it triggers a
        /// diamond sync and is cleared.
        /// </summary>
        private bool is_pay_sucess = false;

        /// <summary>
        /// Counter for the next WolfRound number; NewRound uses it and then increments it, and
        /// ResumePlayerData rewinds it from the server's day value.
        /// </summary>
        private int round;

        /// <summary>
        /// Every handler must be registered here before the connection starts, because server
        /// pushes are only dispatched to registered delegates. The numeric last argument of each
        /// RegistDelegate call is passed through as given.
        /// </summary>
        public WolfGame(WolfRelationManager ui) {
            this.ui = ui;
            this.game_log = new GameLog();
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            // 设定游戏的有用的数据
            this.loading = new WolfLoading(this, match_result);
            this.server = new WolfServer(DataManager.Get<SocketThread>("socket"), match_result);
            //注册通信的回调
            var remote = server.GetRemote();
            remote.RegistDelegate(WolfServer.Resp.HandShake_CB, OnHandShake, 0);
            remote.RegistDelegate(WolfServer.Resp.Another_Login, OnRemoteLogin, 0);
            remote.RegistDelegate(WolfServer.Resp.Error_Invalid_Operation, OnInvaildOperation, 0);
            remote.RegistDelegate(WolfServer.Resp.Error_Hint, OnErrorHint, 0);
            remote.RegistDelegate(WolfServer.Resp.Error_Table_Not_Exsit, OnTableNotExsit, 0);
            remote.RegistDelegate(WolfServer.Resp.State_Change, OnStateChange, 0.3f);
            remote.RegistDelegate(WolfServer.Resp.Table_Init, OnTableInit, 3);
            remote.RegistDelegate(WolfServer.Resp.GOD_DO_NOW, OnGodDo, 0);
            // Hunter_Do shares OnGodDo with GOD_DO_NOW, so a hunter turn is chosen by the local
            // role and not by the response kind.
            remote.RegistDelegate(WolfServer.Resp.Hunter_Do, OnGodDo, 0);
            remote.RegistDelegate(WolfServer.Resp.Pick_Police_Result, OnCampainVoteResult, 3);
            remote.RegistDelegate(WolfServer.Resp.Police_Change, OnCampainChange, 3);
            remote.RegistDelegate(WolfServer.Resp.Show_Death, ShowDeath, 3);
            remote.RegistDelegate(WolfServer.Resp.Talk_Notify, OnTalkNotify, 0);
            remote.RegistDelegate(WolfServer.Resp.Vote_Result, OnVoteWolfResult, 6);
            remote.RegistDelegate(WolfServer.Resp.Wolf_DO_Now, OnWerewolfTime, 0);
            remote.RegistDelegate(WolfServer.Resp.Wolf_Kill_Notify, OnKillNotify, 0);
            remote.RegistDelegate(WolfServer.Resp.Give_Police_Notify, OnGivePoliceNotify, 0);
            remote.RegistDelegate(WolfServer.Resp.Game_Result, OnGameResult, 0);
            remote.RegistDelegate(WolfServer.Resp.Apply_Police_Talk, OnCampainPoliceTalk, 0);
            remote.RegistDelegate(WolfServer.Resp.Hunter_Do_Result, OnHunterResult, 3);
            remote.RegistDelegate(WolfServer.Resp.Last_Words_Notify, OnLastWordsNotify, 0);
            remote.RegistDelegate(WolfServer.Resp.Sper_Order_Notify, OnPoliceOrder, 0);

            remote.RegistDelegate(WolfServer.Resp.Posioned, OnPosioned, 0);
            remote.RegistDelegate(WolfServer.Resp.No_Vote_Police, OnNoVotePolice, 0);
            remote.RegistDelegate(WolfServer.Resp.Police_Waiver, OnPoliceWaiver, 0);


            remote.RegistDelegate(WolfServer.Resp.Wolf_Suicide_Notify_Start, OnSuicideNotifyStart, 0);
            remote.RegistDelegate(WolfServer.Resp.Wolf_Suicide_Notify_End, OnSuicideNotifyEnd, 0);
            remote.RegistDelegate(WolfServer.Resp.Wolf_Suicide_Result, OnSuicideResult, 3);
            remote.RegistDelegate(WolfServer.Resp.Reconnect_Notify, OnReconnecting, 0);
            remote.RegistDelegate(WolfServer.Resp.User_State_Notify, OnUserState, 0);

            remote.RegistDelegate(WolfServer.Resp.Quit_Game_CB, OnQuitGame, 0);


            var event_remote = server.GetEventRemote();
            // A ping timeout and a logged error both start the same reconnect path as a network
            // type change.
            event_remote.RegistDelegate(WolfServer.Event.PingTimeOut, OnManuReconnect, 0);
            event_remote.RegistDelegate(WolfServer.Event.LogError, OnManuReconnect, 0);
            event_remote.RegistDelegate(WolfServer.Event.Error_Code, OnErrCode, 0);
            event_remote.RegistDelegate(WolfServer.Event.Reconnect, OnReconntingResult, 0);

            // state
            state_idle = new StateIdle(this);
            state_witch = new StateWitch(this);
            state_werewolf = new StateWerewolf(this);
            state_police = new StatePolice(this);
            state_vote_wolf = new StateVoteWolf(this);
            state_guard = new StateGuard(this);
            state_talk = new StateTalk(this);
            state_prophet = new StateProphet(this);
            state_dead = new StateDead(this);
            state_hunter = new StateHunter(this);
            state_dark = new StateDark(this);

            game_bag = new WolfGameBag(this);

            // HUD buttons and the option panel report back through these two delegates; Dispose
            // clears only the HUD one.
            ui.GetHUD().SetEventDelegate<GameHUDRelation.Event>(OnHudEvent);
            ui.GetOption().SetEventDelegate<GameOptionRelation.Event>(OnOption);

            DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.Table_Init, OnDebugTable);

            // These shared subscriptions outlive this object unless Dispose removes them, so each
            // RegistEvent here has a matching RemoveEvent there; Nettype_Change is also dropped
            // earlier in OnGameResult.
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Nettype_Change, OnNettypeChange);
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.OptionChange, OnOptionChange);

            ShareRelationManager share_ui = DataManager.Get<ShareRelationManager>("share_ui");
            // Shared UI is cleared before the live setup so earlier screens do not carry into the
            // table.
            share_ui.Clear();

            // Voice or video is initialised before any room is joined; InitPlayers enters rooms
            // later, once the local role is known.
            InitLive(match_result);
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Pay_State, OnPayState);
        }

        /// <summary>
        /// Payment in the shop interrupts the table: on Start the client leaves voice and video and
        /// drops the socket; on Sucess, Fail or Cancel it reconnects. Only Sucess sets
        /// is_pay_sucess, which OnReconnecting later turns into a diamond sync. Over does nothing.
        /// </summary>
        private void OnPayState(params object[] objs) {
            ShopServer.PayState state = (ShopServer.PayState)(int)objs[0];

            switch (state) {
                case ShopServer.PayState.Start:
                    LeaveGVoiceRoom();
                    LeaveKuPlayRoom();
                    server.Disconnect();
                    break;
                case ShopServer.PayState.Over:
                    break;
                case ShopServer.PayState.Sucess:
                    is_pay_sucess = true;
                    TryReconnect();
                    break;
                case ShopServer.PayState.Fail:
                case ShopServer.PayState.Cancel:
                    TryReconnect();
                    break;
            }
        }

        /// <summary>
        /// First reply after connecting: it hides the connecting indicator and, when the table is
        /// still waiting to begin, plays the ready sound. The state arrives as a numeric string
        /// cast straight to StateCode.
        /// </summary>
        private void OnHandShake(IDictionary dic) {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            // 握手正常可以接受消息。
            StateCode state = (StateCode)int.Parse((string)dic["state"]);
            if (state == StateCode.TABLE_STATE_WAIT_BEGIN) {//玩家到齐
                DataManager.Get<WolfSound>("wolf_sound").PlaySound("Game_Ready");
            }


        }

        /// <summary>
        /// Params signature lets the same method serve both the ping timeout and log error events.
        /// </summary>
        private void OnManuReconnect(params object[] dic) {
            TryReconnect();
        }

        /// <summary>
        /// Reapplies every seat's role through UpdateRole so a change of the Hide_Identify option
        /// shows or hides roles at once; it reads players, so it assumes the table has been
        /// initialised.
        /// </summary>
        private void OnOptionChange(params object[] objs) {
            Debug.Log("OnOptionChange:");
            for (int i = 0; i < players.Length; i++) {
                UpdateRole(i, players[i].GetRole());
            }
        }

        /// <summary>
        /// Only Exit_Game is handled; the prompt text differs by whether the local player is alive,
        /// and both routes end in OnExitGameDialpg.
        /// </summary>
        private void OnOption(GameOptionRelation.Event evt, params object[] objs) {
            switch (evt) {
                case GameOptionRelation.Event.Exit_Game:
                    if (GetPlayer().IsAlive()) {
                        MessageTool.SelectBox("逃跑会扣除一定信誉积分,你确定要退出游戏吗?", new SelectMessageBoxRelation.Callback(OnExitGameDialpg), true);
                    } else {
                        MessageTool.SelectBox("死亡状态退出游戏不扣除信誉积分，你确定要退出游戏吗？?", new SelectMessageBoxRelation.Callback(OnExitGameDialpg), true);
                    }
                    break;
            }
        }

        /// <summary>
        /// The box is destroyed whatever the choice; an exit request is sent only on confirm, and
        /// the server's Quit_Game_CB reply then leads to OnQuitGame.
        /// </summary>
        private void OnExitGameDialpg(SelectMessageBoxRelation box, bool b, params object[] objs) {
            box.Destroy();
            if (b) {
                server.RequestExitGame();
            }

        }

        /// <summary>
        /// Runs when the server confirms the exit: the connection is disposed before control
        /// returns to the lobby.
        /// </summary>
        private void OnQuitGame(IDictionary dic) {
            server.Dispose();
            MainLoop.GameToLobby();
        }

        // The debug panel's M key raises Table_Init with no payload: the table is laid again from
        // the last one the server sent.
        private IDictionary table_init;

        private void OnDebugTable(params object[] objs) {
            OnTableInit(table_init);
        }



        /// <summary>
        /// Maps HUD buttons to actions. Suicide sends the request and hides the button straight
        /// away so it cannot be pressed twice; card buttons go through the game bag.
        /// </summary>
        private void OnHudEvent(GameHUDRelation.Event evt, params object[] objs) {
            switch (evt) {
                case GameHUDRelation.Event.Option:
                    ui.GetOption().ShowOption();
                    break;
                case GameHUDRelation.Event.Suicide:
                    server.RequestSuicide();
                    ui.GetHUD().ShowSuicideAvtive(false);
                    break;
                case GameHUDRelation.Event.Time_Card:
                    game_bag.UseYSK();
                    break;
                case GameHUDRelation.Event.Vote_Card:
                    game_bag.UseSPK();
                    break;
                case GameHUDRelation.Event.Gift:
                    game_bag.ShowGiftSend();
                    break;
                case GameHUDRelation.Event.Store:
                    ShareRelationManager share_ui = DataManager.Get<ShareRelationManager>("share_ui");
                    share_ui.GetStore().ShowStore(StoreInfo.StoreType.Diamond, true);
                    break;
            }
        }

        /// <summary>
        /// Server confirmed a werewolf self-destruct. The seat is wrapped in a one-element array
        /// because SoundPlayer passes its extra arguments on to the finish callback, where
        /// OnSucideSoundOver unwraps it.
        /// </summary>
        private void OnSuicideResult(IDictionary dic) {
            SetStateIdle();
            ui.GetHUD().ShowSuicideAvtive(false);
            int sit = int.Parse((string)dic["sit"]);
            int[] indexs = new int[] { sit };

            EndLive();

            // The death is applied only after the whole event sound sequence ends, in
            // OnSucideSoundOver.
            SoundPlayer.Play(WolfResTool.GetEventSound(ChangeEvent.Suicide, indexs), OnSucideSoundOver, indexs);
        }

        /// <summary>
        /// Runs after the suicide sounds; it clears the campaign markers, logs the seat as seat + 1
        /// (seat 2 shows as 3), and marks the player as Suicide with the change panel shown.
        /// </summary>
        private void OnSucideSoundOver(params object[] objs) {
            ui.GetPlayerManager().ShowPoliceCampain(null);
            int[] indexs = (int[])objs[0];
            int sit = indexs[0];
            AddLog(string.Format("[{0}号]狼人自爆", sit + 1), true);
            SetDead(indexs, WolfPlayer.State.Suicide, ChangeEvent.Suicide, true);
        }

        /// <summary>
        /// Every step is stored in game_log; when show is true the HUD log is refreshed with
        /// game_log.GetLog(5). A false show still records the step, and it appears at the next
        /// refresh.
        /// </summary>
        public void AddLog(string str, bool show) {
            game_log.AddStep(new GameLog.Step(str));
            if (show) {
                GetUI().GetHUD().UpdateLog(game_log.GetLog(5));
            }
        }

        /// <summary>
        /// Server opens the window in which a werewolf may self-destruct, so the HUD button becomes
        /// active.
        /// </summary>
        private void OnSuicideNotifyStart(IDictionary dic) {
            bool active = true;
            ui.GetHUD().ShowSuicideAvtive(active);
        }

        private void OnSuicideNotifyEnd(IDictionary dic) {
            bool active = false;
            ui.GetHUD().ShowSuicideAvtive(active);
        }

        /// <summary>
        /// On a police waiver the client drops back to the idle state.
        /// </summary>
        private void OnPoliceWaiver(IDictionary dic) {
            SetStateIdle();
        }

        /// <summary>
        /// Only a local hunter records the poisoning and sees the hint; other roles ignore this
        /// message.
        /// </summary>
        private void OnPosioned(IDictionary dic) {
            WolfPlayer player = GetPlayer();
            if (player.GetRole() == WolfPlayer.Role.Hunter) {
                player.SetPosioned(true);
                GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Posioned);
            }
        }

        /// <summary>
        /// When no chief is elected, SetPolice(-1) runs through ShowPolice, which logs that nobody
        /// was appointed because -1 fails IsPlayerIndexValid.
        /// </summary>
        private void OnNoVotePolice(IDictionary dic) {
            SetStateIdle();
            ui.GetPlayerManager().ShowPoliceCampain(null);
            ShowPolice(-1, ChangeEvent.Appointment);
        }








        /// <summary>
        /// Only the sitting chief gets the speaking order chooser; other players wait on the hint
        /// set in OnStateChange.
        /// </summary>
        public void OnPoliceOrder(IDictionary dic) {
            if (police_index == GetPlayerSeat()) {
                this.SetState(state_police, StatePolice.State.Discuss_Order, dic);
            }
        }

        public void OnCampainPoliceTalk(IDictionary dic) {
            SetState(state_police, StatePolice.State.Campain_Talk, dic);
        }

        /// <summary>
        /// Nettype_Change is dropped first so a network change after the result does not reconnect
        /// into a finished table. The result is also stored in DataManager as "game_result" for
        /// later screens.
        /// </summary>
        public void OnGameResult(IDictionary dic) {
            DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Nettype_Change, OnNettypeChange);

            GameResult result = new GameResult(dic, GetPlayers(), GetPlayerSeat());
            DataManager.Set("game_result", result);
            ui.GetGameResult().ShowResult(result, true);
            if (result.victory == GameResult.Victory.Good) {
                DataManager.Get<WolfSound>("wolf_sound").PlaySound("Justice_Victory");
                AddLog("好人胜利", true);
            } else {
                DataManager.Get<WolfSound>("wolf_sound").PlaySound("Wolf_Victory");
                AddLog("狼人胜利", true);
            }


        }

        /// <summary>
        /// Badge transfer UI opens only when the local seat holds the badge.
        /// </summary>
        public void OnGivePoliceNotify(IDictionary dic) {
            if (police_index == seat_player) {
                SetState(state_police, StatePolice.State.Police_Transfer, dic);
            }
        }

        /// <summary>
        /// Kill targets are handed to the werewolf state without a state switch, so the werewolf
        /// screen stays up and only its targets change.
        /// </summary>
        public void OnKillNotify(IDictionary dic) {
            state_werewolf.SetTarget(dic["kill_map"] as IDictionary);
        }

        /// <summary>
        /// Live order is reset to -1 before last words, so no seat keeps the speaking-order marker.
        /// </summary>
        public void OnLastWordsNotify(IDictionary dic) {
            GetUI().GetLive().SetOrder(-1);
            SetState(state_talk, StateTalk.State.LastWords, dic);
        }

        public void OnTalkNotify(IDictionary dic) {
            SetState(state_talk, StateTalk.State.Vote, dic);
        }

        /// <summary>
        /// Chooses the change event by comparing the old chief with the new one: old -1 gives
        /// Appointment; old valid and new -1 gives Appointment_Waiver; both valid gives
        /// Appointment_Transfer. For example, police_index 2 and new_police 5 becomes a transfer,
        /// and ShowPolice then stores 5.
        /// </summary>
        private void OnCampainChange(IDictionary dic) {
            SetStateIdle();
            int new_police = int.Parse((string)dic["new_police"]);
            // 旧警长 0, 2
            int old_police = police_index;
            TestTool.Log(Tag_Game, "OnCampainChange" + old_police + "  To:" + new_police);
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("Campain_Change");
            ui.GetPlayerManager().ShowPoliceCampain(null);
            if (!IsPlayerIndexValid(old_police)) {
                ShowPolice(new_police, ChangeEvent.Appointment);
            } else if (!IsPlayerIndexValid(new_police)) {
                ShowPolice(new_police, ChangeEvent.Appointment_Waiver);

            } else {
                ShowPolice(new_police, ChangeEvent.Appointment_Transfer);
            }
        }

        public void SetPolice(int police) {
            GetUI().GetPlayerManager().ShowPolice(police);
            police_index = police;
        }

        /// <summary>
        /// Logs and displays a chief change and then plays the sounds for it. An invalid seat such
        /// as -1 gives a null polices array, which the change panel and the sound lookup both
        /// receive. Log lines show seat + 1.
        /// </summary>
        public void ShowPolice(int police, ChangeEvent evt) {
            int[] polices = null;
            if (IsPlayerIndexValid(police)) {
                polices = new int[] { police };
            }
            // police_index is updated before the panel and sounds, so handlers that read it during
            // this call see the new chief.
            SetPolice(police);
            GetUI().GetUserInfoChange().ShowInfo(polices, players, evt);
            switch (evt) {
                case ChangeEvent.Appointment:
                    if (polices != null) {
                        AddLog(string.Format("[{0}号]玩家成为警长", police + 1), true);
                    } else {
                        AddLog("无人被任命为警长", true);
                    }
                    break;
                case ChangeEvent.Appointment_Transfer:
                    AddLog(string.Format("警徽被移交给[{0}号]玩家", police + 1), true);
                    break;
                case ChangeEvent.Appointment_Waiver:
                    AddLog("警徽被撕毁", true);
                    break;
            }
            SoundPlayer.Play(WolfResTool.GetEventSound(evt, polices), OnPoliceSoundOver, polices, evt);
        }

        private void OnPoliceSoundOver(params object[] objs) {

        }

        /// <summary>
        /// Vote result handling is left to the police state; this method only plays the sound and
        /// enters the Vote_Result step.
        /// </summary>
        private void OnCampainVoteResult(IDictionary dic) {
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("Campain_Vote_Result");
            SetState(state_police, StatePolice.State.Vote_Result, dic);
        }

        /// <summary>
        /// Builds the table from the server's init map. A copy is kept for the debug replay, the UI
        /// is cleared first so old panels do not stay, and the loading screen is closed before
        /// players are built. The role sound, goal panel and log lines all need the players that
        /// InitPlayers sets.
        /// </summary>
        private void OnTableInit(IDictionary dic) {// Map : {five_list={1:1, 3:1}, master_tips=当前题库永久经典模式(八个角色全上), sit=5, is_open_card=1, role=Witch, Talk_Order_Switch=1, guide_speak=今晚预言家查验7号玩家, wolves={1:{sit:1, index:0}, 3:{sit:3, index:1}}, police_index=3, players=[{user_id=9, state=1, sit=0}, {user_id=1, state=1, sit=3}, {user_id=2, state=1, sit=1}, {user_id=3, state=1, sit=7}, {user_id=4, state=1, sit=4}, {user_id=5, state=1, sit=5}, {user_id=6, state=1, sit=2}, {user_id=7, state=1, sit=6}, {user_id=8, state=1, sit=8}]}
            table_init = dic;
            ClearUI();
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, false);
            InitPlayers(dic);
            DataManager.Get<WolfSound>("wolf_sound").PlaySound(GetRoleSound(GetPlayer().GetRole()));
            GetUI().GetGameGoal().ShowGoal(seat_player, GetPlayer().GetRole());
            ShowScene(SceneState.BG);
            WolfPlayer.Role role = WolfParse.TranformRole((string)dic["role"]);
            AddLog("游戏开始", false);
            // The seat is shown one-based: sit 5 logs as [6号].
            AddLog(string.Format("您的身份是{0},座位是[{1}号]", WolfParse.GetRoleTitle(GetPlayer().GetRole()), seat_player + 1), true);
            

        }

        private string GetRoleSound(WolfPlayer.Role role) {
            return "Role_Intro_" + role;
        }

        /// <summary>
        /// Creates one WolfPlayer per server entry, placed at players[sit], so the sits must be 0
        /// to count - 1 with no gaps; in the sample init nine entries fill seats 0 to 8. Only the
        /// local player's role is known here, the others stay at their default. It also sets up HUD
        /// and table views and joins the voice or video rooms, so calling it again as the resume
        /// path does enters those rooms again.
        /// </summary>
        private void InitPlayers(IDictionary dic) {
            List<object> list_players = dic["players"] as List<object>;
            TestTool.Log(Tag_Game, "list_players:" + list_players);

            // 相当头大，但是也要搞出来，为了界面方便啊
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            GetUI().GetNight().InitMode(match_result.mode);
            // Array length comes from the list count while slots are filled by sit; a sit at or
            // above the count throws.
            players = new WolfPlayer[list_players.Count];
            for (int i = 0; i < players.Length; i++) {
                IDictionary player = list_players[i] as IDictionary;
                int sit = int.Parse((string)player["sit"]);
                string user_id = (string)player["user_id"];
                WolfPlayerInfo player_info = match_result.GetPlayer(user_id);

                players[sit] = new WolfPlayer(player_info, sit);

            }

            // 增加自己的角色
            this.seat_player = int.Parse((string)dic["sit"]);
            WolfPlayer.Role role = WolfParse.TranformRole((string)dic["role"]);


            // Gift sending needs the seat count and the local seat to list the other players.
            GetUI().GetGiftSend().InitPlayer(players.Length, seat_player);

            // Self-destruct button is visible only to a local werewolf; OnSuicideNotifyStart and
            // End later switch it active or inactive.
            ui.GetHUD().ShowSuicideVisable(role == WolfPlayer.Role.Werewolf);
            WolfPlayer player_mine = GetPlayer(seat_player);
            player_mine.SetRole(role);
            ui.GetPlayerManager().InitPlayer(players, seat_player);
            // The 3D table view exists only in avatar mode; in video mode only the player manager
            // shows seats.
            if (IsViewModeAvatar()) {
                ui.GetTable().InitPlayer(players);
            }

            // 更改自己的身份信息
            UpdateRole(seat_player, role);

            // Bag state is read from the same init map.
            game_bag.InitBag(dic);

            EnterGVioceRoom();
            EnterKuPlayRoom();
        }

        /// <summary>
        /// Hide_Identify equal to 1 shows every role as Unkown; any other value shows the real
        /// role.
        /// </summary>
        public void UpdateRole(int index, WolfPlayer.Role role) {
            bool hide = GameOption.GetValue("Hide_Identify") == 1;
            ui.GetPlayerManager().SetRole(index, hide ? WolfPlayer.Role.Unkown : role);
        }

        /// <summary>
        /// Avatar mode only: all players join the "l" room and werewolves also join "lw".
        /// LeaveGVoiceRoom quits both without checking the role.
        /// </summary>
        private void EnterGVioceRoom() {
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            if (match_result.mode.view == MatchMode.View.Avatar) {
                GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.JoinRoom, GetVoiceRoom(match_result.room_id, "l"));
                if (GetPlayer().GetRole() == WolfPlayer.Role.Werewolf) {
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.JoinRoom, GetVoiceRoom(match_result.room_id, "lw"));
                }
            }
        }

        /// <summary>
        /// Room name is "LRS" + room_id + suffix; room_id "12" with "lw" gives "LRS12lw".
        /// </summary>
        private string GetVoiceRoom(string room_id, string room_ex) {
            return "LRS" + room_id + room_ex;
        }



        private void OnTableNotExsit(IDictionary dic) {

        }

        private void OnInvaildOperation(IDictionary dic) {

        }

        private void OnErrorHint(IDictionary dic) {

        }

        /// <summary>
        /// Dispatches a god turn by local role: Guard, Hunter, Prophet and Witch each enter their
        /// own state. Any other role leaves the current state unchanged.
        /// </summary>
        public void OnGodDo(IDictionary dic) {
            WolfPlayer.Role role = GetPlayer().GetRole();
            switch (role) {
                case WolfPlayer.Role.Guard:
                    OnGuardTime(dic);
                    break;
                case WolfPlayer.Role.Hunter:
                    OnHunterTime(dic);
                    break;
                case WolfPlayer.Role.Prophet:
                    OnProphetTime(dic);
                    break;
                case WolfPlayer.Role.Witch:
                    OnWitchTime(dic);
                    break;
            }
        }

        private void OnHunterTime(IDictionary dic) {
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("On_Hunter");
            SetState(state_hunter, dic);
        }

        public enum SceneState { BG, Scene, Crystal_Ball }

        /// <summary>
        /// BG shows the backdrop and hides the table. Crystal_Ball acts only in avatar view and
        /// does nothing otherwise. Scene shows the 3D scene in avatar view and the live scene in
        /// video view, and only the 3D scene turns on player state markers.
        /// </summary>
        public void ShowScene(SceneState scene) {
            switch (scene) {
                case SceneState.BG:
                    ui.GetHUD().ShowBG(true);
                    ui.GetTable().Hide();
                    ui.GetPlayerManager().SetUserState(false);
                    break;
                case SceneState.Crystal_Ball:
                    if (IsViewModeAvatar()) {
                        ui.GetHUD().ShowBG(false);
                        ui.GetTable().ShowCrystalBall();
                        ui.GetPlayerManager().SetUserState(false);
                    }
                    break;
                case SceneState.Scene:
                    ui.GetHUD().ShowBG(false);
                    if (IsViewModeAvatar()) {
                        ui.GetTable().ShowScene();
                        ui.GetPlayerManager().SetUserState(true);
                    } else {
                        ui.GetTable().ShowLiveScene();
                        ui.GetPlayerManager().SetUserState(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// After a reconnect WolfGameResume rebuilds the table from the server snapshot. If a
        /// payment succeeded while offline, the diamond count is requested once and the flag is
        /// cleared so later reconnects do not request it again.
        /// </summary>
        private void OnReconnecting(IDictionary dic) {
            WolfGameResume resume = new WolfGameResume(this);
            resume.ResumeData(dic);
            Debug.Log("OnReconnecting:" + is_pay_sucess);
            if (is_pay_sucess) {
                is_pay_sucess = false;
                server.RequestSyncDiamond();
            }
        }

        /// <summary>
        /// Main phase switch driven by the server's cur_state string. Codes with no case, such as
        /// PRE_WOLF_DO, SHOW_DEATH and END, are ignored here; death and results arrive through
        /// their own responses.
        /// </summary>
        private void OnStateChange(IDictionary dic) {
            StateCode state = (StateCode)int.Parse((string)dic["cur_state"]);
            switch (state) {
                case StateCode.TABLE_STATE_WAIT_BEGIN: // 等待游戏开始 对应    
                    SetStateIdle();

                    break;
                case StateCode.TABLE_STATE_PICK_ROLE: //玩家抽取角色
                    SetStateIdle();

                    break;
                case StateCode.TABLE_STATE_GO_NIGHT: // 玩家进入夜间  
                    OnDayDark(dic);
                    // Night and day changes set the server's protocol duration to 3.
                    server.SetPortocolDuration(3);
                    break;
                case StateCode.TABLE_STATE_GO_DAY: // 玩家进入白天 对应  
                    OnDayDawn();
                    server.SetPortocolDuration(3);
                    break;
                case StateCode.TABLE_STATE_WOLF_DO: //令天黑狼人杀人  
                    break;
                case StateCode.TABLE_STATE_CAMPAIN_APPLY: //警长竞选状态  
                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("Campain_Apply");
                    OnCampainPoliceApply(dic);
                    break;
                case StateCode.TABLE_STATE_CAMPAIN_DISSCUSS: //警长竞选状态  
                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("Campain_Disscuss");
                    OnCampainPoliceDiscuss(dic);
                    break;
                case StateCode.TABLE_STATE_CAMPAIN__VOTE: //警长竞选状态  
                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("Campain_Vote");
                    OnCampainPoliceVote(dic);
                    break;
                case StateCode.TABLE_STATE_DISCUSS_ORDER: //被推选出的警长决定跪发顺序  
                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("Campain_Talk_Order");
                    SetStateIdle();
                    GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Talk_Order_Wait);
                    break;
                case StateCode.TABLE_STATE_DISCUSS: //正式发言
                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("Vote_Disscuss");
                    SetStateIdle();
                    OnStateDiscuss(dic);
                    break;
                case StateCode.TABLE_STATE_VOTE_TO_KILL: //投票狼人处决 
                    DataManager.Get<WolfSound>("wolf_sound").PlaySound("Wolf_Vote");
                    OnVoteWolfTime(dic);
                    break;
                case StateCode.TABLE_STATE_GOD_DO: // 天黑 ....?
                    // GOD_DO arriving while the werewolf state is active is taken as a reconnect
                    // timing correction: the dark state resumes with the server's remaining time.
                    if (state_curr == state_werewolf) {
                        // 断线重连时候，狼人倒计时状态时间校对
                        ResumeStateDark(WolfParse.GetTime(dic, "time"));
                    }
                    break;
            }
        }

        public void OnCampainPoliceDiscuss(IDictionary dic) {
            StartLive();
            SetState(state_police, StatePolice.State.Campain_Disscuss, dic);
        }

        /// <summary>
        /// state_data is '|' separated and its first field is the speaking seat: "4|..." sets live
        /// order 4. The bag is refreshed first.
        /// </summary>
        public void OnStateDiscuss(IDictionary dic) {
            StartLive();
            // 发言阶段
            game_bag.UpdateBagState();
            string state_data = dic["state_data"] as string;
            string[] state_datas = state_data.Split('|');
            int index = int.Parse(state_datas[0]);
            GetUI().GetLive().SetOrder(index);
        }

        private void ShowDeath(IDictionary dic) {
            SetState(state_dead, StateDead.Event.Dawn, dic);
        }

        private void OnHunterResult(IDictionary dic) {
            SetState(state_dead, StateDead.Event.Hunter, dic);
        }

        public void SetStateIdle() {
            SetState(state_idle);
        }

        /// <summary>
        /// Leaves the current state before entering the next, even when both are the same object,
        /// so re-entering a state resets it through its own leave and enter. A null state_next just
        /// leaves the current state with none active.
        /// </summary>
        public void SetState(StateBase state_next, params object[] ps) {
            TestTool.Log(Tag_Game, "SetState:" + state_curr + "   To:" + state_next);
            if (state_curr != null) {
                state_curr.OnStateLeave();
            }
            state_curr = state_next;
            if (state_curr != null) {
                state_curr.OnStateEnter(ps);
            }
        }

        /// <summary>
        /// Hides every game panel and resets the HUD and suicide button; OnTableInit calls it so a
        /// repeated init starts from a clean screen.
        /// </summary>
        public void ClearUI() {
            ShowScene(SceneState.BG);
            ui.GetHUD().Clear();
            ui.GetGuard().Hide();
            ui.GetWerewolf().Hide();
            ui.GetVoteWolf().Hide();
            ui.GetWitch().Hide();
            ui.GetProphet().Hide();
            ui.GetNight().Hide();
            ui.GetGameGoal().Hide();
            ui.GetDayChange().Hide();
            ui.GetPolice().Hide();
            ui.GetLive().Hide();
            ui.GetUserInfoChange().Hide();
            ui.GetHunter().Hide();
            ui.GetVoteResult().Hide();
            ui.GetHUD().ShowHint(GameHUDRelation.HintType.None);
            ui.GetGameResult().Hide();
            ui.GetGiftSend().Hide();
            ui.GetReplay().Hide();
            ui.GetOption().Hide();
            ui.GetHUD().ShowSuicideVisable(false);
        }

        /// <summary>
        /// Night start: bag refresh, night music and the dark sound, then the dark state in its
        /// Start step with the server data.
        /// </summary>
        public void OnDayDark(IDictionary dic) {
            game_bag.UpdateBagState();
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("BGM_Night");
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("On_Dark");
            SetState(state_dark, StateDark.State.Start, dic);
        }

        /// <summary>
        /// Throws on an empty list; a round must already have been created by NewRound, which
        /// ResumePlayerData calls and which is the only place here that adds to list.
        /// </summary>
        public WolfRound GetCurrRound() {
            return list[list.Count - 1];
        }

        public WolfRelationManager GetUI() {
            return ui;
        }

        public WolfPlayer GetPlayer() {
            return GetPlayer(seat_player);
        }



        /// <summary>
        /// Undoes what the constructor and room entry set up: the video callback is cleared,
        /// "diamond_use" is reset to 0, voice and video rooms are left, the server is disposed and
        /// shared and debug subscriptions are removed.
        /// </summary>
        internal void Dispose() {


            KuPlay kuplay = DataManager.Get<KuPlay>("kuplay");
            kuplay.RegistCallback(null);

            DataManager.Set("diamond_use", 0);

            LeaveGVoiceRoom();
            LeaveKuPlayRoom();

            server.Dispose();
            ui.GetHUD().SetEventDelegate<GameHUDRelation.Event>(null);
            DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Nettype_Change, OnNettypeChange);
            DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.OptionChange, OnOptionChange);
            DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Pay_State, OnPayState);
            DebugMode.event_debug.RemoveEvent(DebugMode.DebugEvent.Table_Init, OnDebugTable);
        }

        private void LeaveGVoiceRoom() {
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            if (match_result.mode.view == MatchMode.View.Avatar) {
                GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.QuitRoom, GetVoiceRoom(match_result.room_id, "l"));
                GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.QuitRoom, GetVoiceRoom(match_result.room_id, "lw"));

            }
        }

        /// <summary>
        /// Frame tick with elapsed time p: loading is polled until finished and then dropped, the
        /// server's ping is read and the server is updated, then the active state gets the same
        /// tick.
        /// </summary>
        internal void Update(float p) {
            if (loading != null) {
                loading.UpdateLoading();
                if (loading.IsEnd()) {
                    loading = null;
                }
            }
            if (server != null) {
                float ping = server.GetPingMS();
                UpdatePing(ping, false);
                server.Update(p);
            }
            if (state_curr != null) {
                state_curr.Update(p);
            }

        }

        /// <summary>
        /// Applies a death state to each valid seat and refreshes its view; seats outside the array
        /// are skipped. With show true the change panel is still shown even when indexs is null.
        /// </summary>
        internal void SetDead(int[] indexs, WolfPlayer.State state, ChangeEvent evt, bool show) {
            if (indexs != null) {
                for (int i = 0; i < indexs.Length; i++) {
                    int index = indexs[i];
                    if (IsPlayerIndexValid(index)) {
                        WolfPlayer player = GetPlayer(index);
                        player.SetState(state);
                        ui.GetPlayerManager().UpdatePlayer(index, player);
                    }
                }
            }
            if (show) {
                ui.GetUserInfoChange().ShowInfo(indexs, players, evt);

            }
        }

        /// <summary>
        /// Vote map and the current chief go into VoteResult together; passing police_index lets
        /// the chief's vote be handled by VoteResult. The vote_result value is parsed and handed to
        /// the vote state with it.
        /// </summary>
        internal void OnVoteWolfResult(IDictionary dic) {
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("Wolf_Vote_Result");
            VoteResult result = new VoteResult(dic["vote_map"] as IDictionary, police_index);
            int vote_result = int.Parse((string)dic["vote_result"]);
            state_vote_wolf.OnVoteWolfResult(result, vote_result);
        }

        internal void OnWerewolfTime(IDictionary dic) {
            SetState(state_werewolf, dic);
        }

        internal int GetPlayerSeat() {
            return seat_player;
        }

        public void OnProphetTime(IDictionary dic) {
            SetState(state_prophet, dic);
        }

        public void OnGuardTime(IDictionary dic) {
            SetState(state_guard, dic);
        }

        public void OnWitchTime(IDictionary dic) {
            SetState(state_witch, dic);
        }


        /// <summary>
        /// Throws through GetPlayer returning null when index is not a valid seat.
        /// </summary>
        internal bool IsPlayerAlive(int index) {
            return GetPlayer(index).IsAlive();
        }

        internal WolfServer GetServer() {
            return server;
        }

        /*
         * 警长竞选
         */
        internal void OnCampainPoliceApply(IDictionary dic) {
            GetUI().GetLive().SetOrder(-1);
            SetState(state_police, StatePolice.State.Campain_Apply, dic);
        }

        internal void OnCampainPoliceVote(IDictionary dic) {
            EndLive();
            SetState(state_police, StatePolice.State.Vote, dic);
        }

        /// <summary>
        /// Dawn: night music stops, the state goes idle, and the switch to the 3D or live scene is
        /// delayed 0.5 seconds through DelayTimer while the day change panel plays.
        /// </summary>
        internal void OnDayDawn() {
            DataManager.Get<WolfSound>("wolf_sound").StopSound("BGM_Night");
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("On_Dawn");
            SetStateIdle();
            DataManager.Get<DelayTimer>("delay_timer").Add(DelaySceneChange, 0.5f, SceneState.Scene);
            GetUI().GetDayChange().ShowDayChange(true);
            GetUI().GetNight().Hide();
            GetUI().GetHUD().SetDay(GetCurrRound(), WolfRound.Day.Dawn);
            GetUI().GetPlayerManager().PlayerFadeIn();
        }

        /// <summary>
        /// DelayTimer hands back the SceneState passed in OnDayDawn, unboxed through int before the
        /// cast back.
        /// </summary>
        private void DelaySceneChange(params object[] objs) {
            SceneState scene = (SceneState)(int)objs[0];
            ShowScene(scene);
        }

        internal void OnVoteWolfTime(IDictionary dic) {
            SetState(state_vote_wolf, dic);
            EndLive();
        }

        internal WolfPlayer[] GetPlayers() {
            return players;
        }

        /// <summary>
        /// Error payload is [ErrorFun as int, code, description]. Hint only shows the text.
        /// Reconnect, Lobby, Account and any unknown value all drop voice, video and the socket and
        /// show a box whose close goes to OnErrorDialog with the same ErrorFun.
        /// </summary>
        private void OnErrCode(params object[] obj) {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            ErrorFun error_fun = (ErrorFun)(int)obj[0];
            string error = (string)obj[1];
            string error_desc = (string)obj[2];
            // With description "X" and code "200" the box text is "X(Error Code=200)".
            string error_info = string.Format("{0}(Error Code={1})", error_desc, error);
            switch (error_fun) {
                case ErrorFun.None:
                    break;
                case ErrorFun.Hint:
                    MessageTool.Hint(error_desc);
                    break;
                case ErrorFun.Reconnect:
                    LeaveGVoiceRoom();
                    LeaveKuPlayRoom();
                    server.Disconnect();
                    MessageTool.MessageBox(error_info, new MessageBoxRelation.Callback(OnErrorDialog, error_fun), true);
                    break;
                case ErrorFun.Lobby:
                case ErrorFun.Account:
                    LeaveGVoiceRoom();
                    LeaveKuPlayRoom();
                    server.Disconnect();
                    MessageTool.MessageBox(error_info, new MessageBoxRelation.Callback(OnErrorDialog, error_fun), true);
                    break;
                default:
                    LeaveGVoiceRoom();
                    LeaveKuPlayRoom();
                    server.Disconnect();
                    MessageTool.MessageBox(error_info, new MessageBoxRelation.Callback(OnErrorDialog, error_fun), true);
                    break;
            }

        }

        /// <summary>
        /// Acts on the ErrorFun carried from OnErrCode: Account leaves to the account screen, Lobby
        /// to the lobby, Reconnect retries; other values only close the box.
        /// </summary>
        private void OnErrorDialog(MessageBoxRelation box, params object[] objs) {
            box.Destroy();
            ErrorFun error_fun = (ErrorFun)(int)objs[0];
            switch (error_fun) {
                case ErrorFun.Account:
                    MainLoop.GameToAccount();
                    break;
                case ErrorFun.Lobby:
                    MainLoop.GameToLobby();
                    break;
                case ErrorFun.Reconnect:
                    TryReconnect();
                    break;
            }
        }

        /// <summary>
        /// Online flags are matched by user id; an id not at the table gives -1 and is skipped.
        /// </summary>
        private void OnUserState(IDictionary dic) {
            string user_id = (string)dic["user_id"];
            bool is_online = (string)dic["is_online"] == "1";
            WolfRelationManager ui = GetUI();
            PlayerManagerRelation player_manager = ui.GetPlayerManager();
            int sit = GetPlayerSeat(user_id);
            if (IsPlayerIndexValid(sit)) {
                WolfPlayer player = GetPlayer(sit);
                player.SetOnline(is_online);
                player_manager.UpdatePlayer(sit, player);
            }
        }

        /// <summary>
        /// Linear search by user id; returns -1 if players is not built yet or no seat matches.
        /// </summary>
        private int GetPlayerSeat(string user_id) {
            if (players != null) {
                for (int i = 0; i < players.Length; i++) {
                    if (players[i].GetInfo().user_id == user_id) {
                        return i;
                    }
                }
            }
            return -1;
        }

        private void OnNettypeChange(params object[] objs) {
            TryReconnect();
        }

        /// <summary>
        /// Shows the connecting indicator, then starts a reconnect to the match's server; the
        /// outcome comes back through the Reconnect event to OnReconntingResult, and a resumed
        /// table through Reconnect_Notify.
        /// </summary>
        internal void TryReconnect() {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            server.ReconnectingStart(match_result.server);
        }

        internal void UpdatePing(float ping, bool p) {
        }

        /// <summary>
        /// On failure the loading screen is closed and a retry box is shown; Sucess needs no action
        /// because the server then sends the resume data.
        /// </summary>
        internal void OnReconntingResult(params object[] objs) {
            ReconnectState state = (ReconnectState)(int)objs[0];
            switch (state) {
                case ReconnectState.Fail:
                    DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, false);
                    MessageTool.MessageBox("连接不上服务器，请稍后重试", new MessageBoxRelation.Callback(OnTryConnectClick), true);
                    break;
                case ReconnectState.Sucess:
                    break;
            }
        }

        /// <summary>
        /// Retry button handler: each click starts another reconnect through TryReconnect.
        /// </summary>
        private void OnTryConnectClick(MessageBoxRelation box, params object[] objs) {
            TryReconnect();
        }


        /// <summary>
        /// Another login on the same account: the server is told first, then the Account error path
        /// disconnects and offers the account screen, and the lobby processor is notified.
        /// </summary>
        private void OnRemoteLogin(IDictionary payload) {
            server.RemoteLogin();
            OnErrCode(ErrorFun.Account, "200", "您的帐号已在别处登录");
            LobbyProcesser processer = DataManager.Get<LobbyProcesser>("processer");
            processer.OnRemoteLogin();
        }

        /// <summary>
        /// Returns null for an invalid seat instead of throwing, so callers that dereference the
        /// result need a valid seat.
        /// </summary>
        internal WolfPlayer GetPlayer(int index) {
            if (IsPlayerIndexValid(index)) {
                return players[index];
            }
            return null;
        }

        /// <summary>
        /// Valid seats are 0 to players.Length - 1; players must already be built.
        /// </summary>
        internal bool IsPlayerIndexValid(int index) {
            return index >= 0 && index < players.Length;
        }

        internal void StartServer() {
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            server.StartConnect(match_result.server, DataManager.Get<LoginInfo>("login_data"));
        }

        /// <summary>
        /// Numbers rounds from the counter: with round at 2 it creates WolfRound(2) and leaves
        /// round at 3.
        /// </summary>
        internal WolfRound NewRound() {
            WolfRound round = new WolfRound(this.round++);
            list.Add(round);
            return round;
        }

        /// <summary>
        /// Reconnect path into the night: night music restarts and the dark state enters its Resume
        /// step with the remaining time instead of Start.
        /// </summary>
        internal void ResumeStateDark(float time) {
            DataManager.Get<WolfSound>("wolf_sound").PlaySound("BGM_Night");
            SetState(state_dark, StateDark.State.Resume, time);
        }

        /// <summary>
        /// Video view drives the video client and every other view drives voice only.
        /// </summary>
        internal void SetLive(LiveType liveType) {
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            if (match_result.mode.view == MatchMode.View.Video) {
                SetKuplayLive(liveType);
            } else {
                SetGVoiceLive(liveType);
            }

        }

        /// <summary>
        /// Each LiveType sets the table's live panel and the video client's video and audio flags
        /// together, so the panel and the streams change in the same call.
        /// </summary>
        private void SetKuplayLive(LiveType liveType) {
            KuPlay kuplay = DataManager.Get<KuPlay>("kuplay");
            switch (liveType) {
                case LiveType.Broadcast:
                    ui.GetTable().ShowLive(true);
                    kuplay.SetVideo(true, true);
                    kuplay.SetAudio(true, false);
                    break;
                case LiveType.Speaker:
                    ui.GetTable().ShowLive(false);
                    kuplay.SetVideo(false, false);
                    kuplay.SetAudio(true, true);
                    break;
                case LiveType.Observer:
                    ui.GetTable().ShowLive(true);
                    kuplay.SetVideo(false, true);
                    kuplay.SetAudio(false, true);
                    break;
                case LiveType.None:
                    ui.GetTable().ShowLive(false);
                    kuplay.SetVideo(false, false);
                    kuplay.SetAudio(false, false);
                    break;
            }
        }
        /// <summary>
        /// Voice only: Broadcast turns the mic on and speaker off, Speaker turns both on, Observer
        /// turns the mic off and speaker on, None turns both off.
        /// </summary>
        private void SetGVoiceLive(LiveType liveType) {
            switch (liveType) {
                case LiveType.Broadcast:
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, true);
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, false);
                    break;
                case LiveType.Speaker:
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, true);
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, true);
                    break;
                case LiveType.Observer:
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, false);
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, true);
                    break;
                case LiveType.None:
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Mic, false);
                    GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Speaker, false);
                    break;
            }
        }

        public void EndWerewolfTalk() {
        }

        public void StartWerewolfTalk() {
        }

        private void EndLive() {
        }

        /// <summary>
        /// Video view only: enters the room's channel at 320x320, then turns video, audio and
        /// camera off so nothing is sent until SetLive changes it, and hands the channel data to
        /// the table.
        /// </summary>
        private void EnterKuPlayRoom() {
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            if (match_result.mode.view == MatchMode.View.Video) {
                KuPlay kuplay = DataManager.Get<KuPlay>("kuplay");
                KuPlay.VideoData data = kuplay.EnterChannel(match_result.room_id, KuPlay.MediaType.Video_320x320);
                kuplay.SetVideo(false, false);
                kuplay.SetAudio(false, false);
                kuplay.SetCamera(false);
                this.ui.GetTable().InitLive(kuplay, data);
            }
        }

        private void LeaveKuPlayRoom() {
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            if (match_result.mode.view == MatchMode.View.Video) {
                KuPlay kuplay = DataManager.Get<KuPlay>("kuplay");
                kuplay.LeaveChannel();
            }
        }

        private void StartLive() {
        }

        /// <summary>
        /// Video view sets up the video client from the login's video parameters; any other view
        /// initialises voice with the local user id. This runs in the constructor, before
        /// InitPlayers joins any room.
        /// </summary>
        private void InitLive(MatchResult match_result) {
            LoginInfo login_info = DataManager.Get<LoginInfo>("login_data");
            if (match_result.mode.view == MatchMode.View.Video) {
                KuPlay kuplay = DataManager.Get<KuPlay>("kuplay");
                VideoParams video_param = login_info.video_param;
                kuplay.Init(video_param.host, video_param.port, video_param.uid, video_param.password, video_param.realm);
            } else {
                GVoiceRealtime.evt.CallEvent(GVoiceRealtime.GVoiceEvent.Init, "YOUR_GVOICE_APP_ID", "YOUR_GVOICE_APP_KEY", login_info.user_id);
            }

        }

        /// <summary>
        /// Rebuilds the table from a reconnect snapshot. Players are rebuilt first, then death,
        /// online and known role flags are applied and every seat is redrawn. After that the chief
        /// is restored and the round counter is set from the day. In daytime the scene is shown at
        /// once, and the suicide button and the local poison flag come from the snapshot.
        /// </summary>
        internal void ResumePlayerData(IDictionary dic, WolfRound.Day dw) {
            // Runs the full InitPlayers again, including room entry, since the resumed client has
            // no players yet.
            InitPlayers(dic);
            int police = int.Parse((string)dic["police_index"]);
            // 死亡人员
            ResumeDeadList(dic);
            // 在线
            ResumeOnlineList(dic);
            // 角色
            ResumeRoleList(dic);
            // 设置Player
            for (int i = 0; i < players.Length; i++) {
                int index = i;
                WolfPlayer player = GetPlayer(index);
                GetUI().GetPlayerManager().UpdatePlayer(index, player);

            }

            // 显示警长
            SetPolice(police);
            // 增加round
            int day = int.Parse((string)dic["day"]);
            // Makes NewRound number the round day - 1: day 3 gives WolfRound(2) and leaves round
            // at 3.
            round = day - 1;

            NewRound();

            GetUI().GetHUD().SetDay(GetCurrRound(), dw);

            WolfPlayer player_local = GetPlayer(seat_player);


            if (dw == WolfRound.Day.Dawn) {
                ShowScene(SceneState.Scene);
                GetUI().GetPlayerManager().PlayerFadeIn();
            }
            // Missing keys read through CollectionTool are compared with "1", so only an explicit
            // "1" turns the suicide button or the poison flag on.
            bool show_suicide = CollectionTool.GetValue<string>(dic, "is_wolf_suicide") == "1";
            ui.GetHUD().ShowSuicideAvtive(show_suicide);
            player_local.SetPosioned((CollectionTool.GetValue<string>(dic, "killed_by_witch")) == "1");
            GetUI().GetHUD().UpdateLog(game_log.GetLog(5));
        }

        /// <summary>
        /// Restores roles the local player can know. Every seat in wolf_list_str becomes Werewolf.
        /// Each foresight entry "sit|flag" sets Witch when flag is "1" and Werewolf otherwise, so
        /// "3|0" marks seat 3 as Werewolf. Later entries overwrite earlier ones for the same seat.
        /// </summary>
        private void ResumeRoleList(IDictionary dic) {
            //wolf_list_str
            int[] ws = WolfParse.GetList(CollectionTool.GetValue<string>(dic, "wolf_list_str"));
            if (ws != null) {
                for (int i = 0; i < ws.Length; i++) {
                    WolfPlayer player = GetPlayer(ws[i]);
                    player.SetRole(WolfPlayer.Role.Werewolf);
                }
            }
            IList preson = CollectionTool.GetValue<IList>(dic, "foresight_persons");
            if (preson != null) {
                for (int i = 0; i < preson.Count; i++) {
                    string[] info = CollectionTool.GetValue<string>(preson, i).Split('|');
                    int sit = int.Parse(info[0]);//"3|0
                    bool role = info[1] == "1";// true->witch false->werewolf

                    WolfPlayer player = GetPlayer(sit);
                    player.SetRole(role ? WolfPlayer.Role.Witch : WolfPlayer.Role.Werewolf);
                }
            }
        }

        /// <summary>
        /// When a list is present all seats go offline and only the listed seats come back online.
        /// A null list leaves every flag as it was.
        /// </summary>
        private void ResumeOnlineList(IDictionary dic) {
            int[] ws = WolfParse.GetList((string)dic["on_line_users"]);//on_line_users
            if (ws != null) {
                for (int i = 0; i < players.Length; i++) {
                    int index = i;
                    WolfPlayer player = GetPlayer(index);
                    player.SetOnline(false);
                }
                for (int i = 0; i < ws.Length; i++) {
                    int index = ws[i];
                    WolfPlayer player = GetPlayer(index);
                    player.SetOnline(true);
                }
            }
        }

        /// <summary>
        /// Every seat in dead_list_all becomes Dead. The bag is refreshed even with no dead list.
        /// </summary>
        private void ResumeDeadList(IDictionary dic) {
            int[] dead_indexs = WolfParse.GetList((string)dic["dead_list_all"]);
            if (dead_indexs != null) {
                for (int i = 0; i < dead_indexs.Length; i++) {
                    int index = dead_indexs[i];
                    WolfPlayer player = GetPlayer(index);
                    player.SetState(WolfPlayer.State.Dead);

                }
            }
            game_bag.UpdateBagState();
        }

        internal bool IsPolice(int p) {
            return p == police_index;
        }

        /// <summary>
        /// Plays a list of sound names one after another and calls function once the last clip's
        /// length has elapsed. With ["a","b"], a plays, then after a's length b plays at index 1,
        /// then after b's length index 2 reaches the end and function receives the original objs.
        /// An empty or null list calls function at once.
        /// </summary>
        public static class SoundPlayer {
            public delegate void Function(params object[] objs);

            public static void Play(string[] sounds, Function function, params object[] objs) {
                if (sounds != null && sounds.Length > 0) {
                    int index = 0;//首先播放第一段声音，然后再播放剩余的声音。
                    AudioClip clip = DataManager.Get<WolfSound>("wolf_sound").PlaySound(sounds[index]);
                    // Chaining goes through DelayTimer with the clip length, so the callback waits
                    // for playback time and not for an audio finish event.
                    DataManager.Get<DelayTimer>("delay_timer").Add(OnSoundOver, clip.length, sounds, index + 1, function, objs);
                } else if (function != null) {
                    function(objs);
                }
            }

            /// <summary>
            /// Timer callback payload is [sounds, next index, function, original args]; it either
            /// plays the next clip and reschedules itself or, past the end, calls function.
            /// </summary>
            private static void OnSoundOver(params object[] objs) {
                string[] sounds = (string[])objs[0];
                int index = (int)objs[1];
                Function function = (Function)objs[2];
                object[] param = (object[])objs[3];
                if (index >= sounds.Length) {
                    if (function != null) {
                        function(param);
                    }
                } else {//还要继续播放声音
                    AudioClip clip = DataManager.Get<WolfSound>("wolf_sound").PlaySound(sounds[index]);
                    DataManager.Get<DelayTimer>("delay_timer").Add(OnSoundOver, clip.length, sounds, index + 1, function, param);
                }
            }
        }

        /// <summary>
        /// Crystal ball selection exists only in avatar view; in video view this does nothing.
        /// </summary>
        internal void SetPlayerSelected(int index) {
            if (IsViewModeAvatar()) {
                GetUI().GetTable().SetCrytablPlayer(index);
                GetUI().GetHUD().SetCrytablPlayer(GetPlayer(index), seat_player);
            }
        }

        /// <summary>
        /// Reads the view from the stored match result each call instead of caching it.
        /// </summary>
        public bool IsViewModeAvatar() {
            MatchResult match_result = DataManager.Get<MatchResult>("match_result");
            return match_result.mode.view == MatchMode.View.Avatar;
        }

        internal StateBase GetState() {
            return state_curr;
        }

        internal void UpdateBag() {
            game_bag.UpdateBagState();
        }

        /// <summary>
        /// Talk highlight on the 3D table, so only avatar view shows it.
        /// </summary>
        internal void SetPlayerTalk(int curr_talk) {
            if (IsViewModeAvatar()) {
                GetUI().GetTable().SetPlayerTalk(curr_talk);
            }
        }
    }
}
