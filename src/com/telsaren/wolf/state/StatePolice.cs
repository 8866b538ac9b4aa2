/*
 * Drives the client side of the police-chief election. OnStateEnter reads a phase number and a
 * payload and dispatches to one handler per phase, from application and speeches through voting,
 * result display, speaking order and badge transfer. The candidate and withdrawn lists are shared
 * between phases, rebuilt from each payload that carries them, and pushed to the seat display.
 * Panel buttons arrive through OnVotePolice(PoliceEvent) and seat taps through the handler the
 * current phase registers; each becomes a server request. The state field decides what the shared
 * timer callback closes, and OnStateLeave ends the timer, the speaker mark and the panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.telsaren.wolf.data;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;

namespace com.telsaren.wolf.state
{
    public class StatePolice :StateBase
    {
        /// <summary>
        /// OnStateEnter casts the server's phase number straight to this enum, so member order
        /// fixes what each number means; Wait_Campain and Wait_Vote have no entry handler.
        /// </summary>
        public enum State
        {
            Campain_Apply, //竞选报名阶段(没报，报，发言)
            Wait_Campain,
            Vote, //投票
            Wait_Vote,
            Vote_Result,   //投票结果

            Discuss_Order, //竞选后，警长判给次序 
            Police_Transfer, //被投票为警长后，自己来指定判定次序

            Campain_Talk, //竞选发言
            Campain_Disscuss, //竞选商议
        }
        /// <summary>
        /// Set on entry and moved to Wait_Vote by SetStateWait; read by OnTimerOver and the
        /// seat-vote handler.
        /// </summary>
        public State state;
        public StatePolice(WolfGame game):base(game)
        {
            game.GetUI().GetPolice().SetEventDelegate<PoliceEvent>(this.OnVotePolice);
            // These two server handlers stay registered for the object's lifetime; OnStateLeave
            // clears only Operator_End.
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Police_Exit, this.OnCampainExit);
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Pick_Police_CB, this.OnVotePoliceCB);
            campains = new List<int>();
            campains_exit = new List<int>();
        }

        private void OnOperaterEnd(IDictionary obj)
        {
            TestTool.Log("Wolf", "OnOperaterEnd:");
            this.OnTimerOver();
        }

        /// <summary>
        /// Seat currently highlighted as this player's vote, so a server confirmation can move the
        /// highlight off it.
        /// </summary>
        int last_vote = MessageTool.INVALID;
        /// <summary>
        /// Runs on the server's vote confirmation: unhighlights last_vote, highlights curr_select
        /// and makes it the new last_vote. Example: voting 2 then 5 leaves only 5 highlighted after
        /// the second reply.
        /// </summary>
        private void OnVotePoliceCB(IDictionary obj)
        {
            if (game.IsPlayerIndexValid(last_vote))
            {
                game.GetUI().GetPlayerManager().SetSelected(last_vote, false);
            }
            if (game.IsPlayerIndexValid(curr_select))
            {
                game.GetUI().GetPlayerManager().SetSelected(curr_select, true);
            }
            last_vote = curr_select;
        }

        void OnVotePolice(PoliceEvent evt, params object[] objs)
        {
            switch (evt)
            {
                case PoliceEvent.Camption://发起申请警长
                    game.GetServer().RequestCampation(true);
                    // The player's own seat is shown as a candidate at once, before any server
                    // list arrives.
                    game.GetUI().GetPlayerManager().ShowPoliceCampain(new int[]{game.GetPlayerSeat()});
                    SetStateWait();
                    break;
                case PoliceEvent.Camption_Waiver://放弃申请警长
                    game.GetServer().RequestCampation(false);
                    SetStateWait();
                    break;
                case PoliceEvent.Vote_Waiver:
                    // The waiver value goes through the seat-vote handler, which sends it and
                    // moves to waiting.
                    this.OnVotePolice(MessageTool.INVALID_CANCEL);
                    break;
                case PoliceEvent.Talk_Backword:
                    // Backword sends 0 and Forword sends 1 as the speaking direction.
                    this.OnTalkOrder(0);
                    break;
                case PoliceEvent.Talk_Forword:
                    this.OnTalkOrder(1);
                    break;
                case PoliceEvent.Transfer_Waiver:
                    this.OnTransferSelect(MessageTool.INVALID_CANCEL);
                    break;
                case PoliceEvent.Talk_Pass:
                    game.GetUI().GetPolice().ShowWaitVote();
                    game.GetServer().RequestPoliceWordsPass();
                    break;
                case PoliceEvent.Camption_Exit:
                    game.GetUI().GetPolice().ShowWaitVote();
                    game.GetServer().RequestPoliceExit();
                    break;
            }
        }

        private void OnTalkOrder(int p)
        {
            game.GetServer().RequestTalkOrder(p);
        }

        /// <summary>
        /// Moving to Wait_Vote also drops the seat callback, so taps do nothing until a phase
        /// registers one again.
        /// </summary>
        private void SetStateWait()
        {
            state = State.Wait_Vote;
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetPolice().ShowWaitVote();
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Vote_Wait);
        }

        private void OnTimerOver()
        {
            // Called at ticker expiry and by Operator_End: picking phases lose the seat callback,
            // panel phases hide the police panel, and other phases are left as they are.
            switch (state)
            {
                case State.Campain_Apply:
                case State.Vote:
                    game.GetUI().GetPlayerManager().RegistSelect(null);
                    break;
                case State.Campain_Talk:
                case State.Discuss_Order:
                case State.Police_Transfer:
                    game.GetUI().GetPolice().Hide();
                    break;
            }
        }

        private void OnCampainApply(IDictionary dic)
        {
            float time = WolfParse.GetTime(dic, "time");
            state = State.Campain_Apply;
            WolfPlayer p = game.GetPlayer();
            // Dead players see only the dead hint; no timer or Operator_End callback is set up.
            if (p.IsAlive())
            {
                if (time > 0)
                {
                    int apply = -1;
                    if (dic.Contains("apply"))
                    {
                        apply = int.Parse((string)dic["apply"]);
                    }
                    game.GetUI().GetHUD().StartTime(time);
                    game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, this.OnOperaterEnd, 0);                    
                    DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetHUD().UpdateTime, OnTimerOver);
                    // apply absent stays -1 and shows the apply choice; 1 shows this player's own
                    // candidate hand before waiting; any other value only waits.
                    if (apply == -1)
                    {
                        this.game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Campain);
                        this.game.GetUI().GetPolice().ShowCampainApply();
                    }
                    else 
                    {
                        if (apply == 1)
                        {
                            game.GetUI().GetPlayerManager().ShowPoliceCampain(new int[]{game.GetPlayerSeat()});
                        }
                        SetStateWait();
                    }
                }
                else
                {
                    // With no time left a living player goes straight to waiting.
                    SetStateWait();
                }
            }
            else
            {
                game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Campain_Dead);
            }
        }

        private void OnCampainVote(IDictionary dic)
        {
            // Candidate lists are refreshed first because the branch below depends on them.
            ProcessCampains(dic);
            this.state = State.Vote;
            float time = WolfParse.GetTime(dic, "time");
            if (time > 0)
            {
                game.GetUI().GetHUD().StartTime(time);
                DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetHUD().UpdateTime, OnTimerOver);
                WolfPlayer p = game.GetPlayer();
                if (p.IsAlive())
                {
                    game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, this.OnOperaterEnd, 0);    
             
                    int select = MessageTool.INVALID;
                    // Reset before pick_police is read, so the first confirmation after entry
                    // unhighlights nothing.
                    this.last_vote = select;
                    if (dic.Contains("pick_police"))
                    {
                        select = int.Parse((string)dic["pick_police"]);
                    }
                    // INVALID_CANCEL in pick_police means this player already waived and only
                    // waits; otherwise an earlier valid pick is highlighted again.
                    if (select != MessageTool.INVALID_CANCEL)
                    {
                        if (game.IsPlayerIndexValid(select))
                        {
                            game.GetUI().GetPlayerManager().SetSelected(select, true);
                        }                    
                        // Candidates and withdrawn players cannot vote and get only a wait view;
                        // everyone else gets the seat callback.
                        if (this.IsInCampains(game.GetPlayerSeat()))
                        {
                            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Campain_Vote_Wait);
                            game.GetUI().GetPolice().ShowWaitVote();
                        }
                        else if (this.IsInCampainsExit(game.GetPlayerSeat()))
                        {
                            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Campain_Waiver);
                            game.GetUI().GetPolice().ShowWaitVote();
                        }
                        else
                        {
                            game.GetUI().GetPlayerManager().RegistSelect(OnVotePolice);
                            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Vote_Police);
                            game.GetUI().GetPolice().ShowVote();
                        }
                    }
                    else 
                    {
                        SetStateWait();
                    }
                }
                else 
                {
                    game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Vote_Dead);
                }
            }
            else 
            {
                // A time of zero or less ends the vote phase here by switching to the idle state.
                game.SetStateIdle();
            }
        }

        /// <summary>
        /// Seat of the latest vote request; the highlight follows it only once OnVotePoliceCB runs.
        /// </summary>
        int curr_select = MessageTool.INVALID;
        /// <summary>
        /// Seat currently speaking; cleared before a new speaker is set and in OnStateLeave.
        /// </summary>
        int curr_talk = MessageTool.INVALID;

        private void UpdateCapainHand()
        {
            if (campains != null)
            {
                game.GetUI().GetPlayerManager().ShowPoliceCampain(campains.ToArray());
            }
            else
            {
                game.GetUI().GetPlayerManager().ShowPoliceCampain(null);
            }
        }

        public override void OnStateEnter(params object[] ps)
        {
            state = (State)((int)ps[0]);
            IDictionary dic = ps[1] as IDictionary;
            switch (state)
            {
                case State.Campain_Apply://发起申请
                    this.OnCampainApply(dic);
                    break;
                case State.Vote://投票
                    this.OnCampainVote(dic);
                    break;
                case State.Vote_Result://投票结果
                    this.OnVoteResult(dic);
                    break;
                case State.Discuss_Order: //竞选后，警长判给次序 
                    this.OnTalkOrder(dic);
                    break;
                case State.Police_Transfer: //被投票为警长后，自己来指定判定次序
                    this.OnCampainTransfer(dic);
                    break;
                case State.Campain_Talk: //竞选发言
                    this.OnCampainTalk(dic);
                    break;
                case State.Campain_Disscuss: //竞选商议
                    this.OnCampainDisscuss(dic);
                    break;
            }
        }

        private void OnCampainTalk(IDictionary dic)
        {
            ProcessCampains(dic);
            float time = WolfParse.GetTime(dic, "time");
            // The previous speaker's talk mark and live mode are turned off before talk_sit, which
            // must be present and numeric, sets the new one.
            if (game.IsPlayerIndexValid(curr_talk))
            {
                game.SetLive(LiveType.None);
                game.GetUI().GetPlayerManager().SetTalk(curr_talk, false);
                curr_talk = MessageTool.INVALID;
            }
            curr_talk = int.Parse((string)dic["talk_sit"]);
            int next_talk = MessageTool.INVALID;
            if (dic.Contains("next_police_talk"))
            {
                next_talk = int.Parse((string)dic["next_police_talk"]);
            }

            int seat = game.GetPlayerSeat();
            game.GetUI().GetLive().ShowLive(false, false);
            // Registered even when time is zero, unlike the other phases.
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, this.OnOperaterEnd, 0);
            if (time > 0)
            {
                game.GetUI().GetHUD().StartTime(time);
                DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetHUD().UpdateTime, OnTimerOver);
                // Seats are zero-based, so talk_sit 0 is shown as player 1.
                string hint = string.Format("现在是[{0}号]玩家竞选警长", curr_talk + 1);
                this.game.SetLive(curr_talk == seat ? LiveType.Speaker : LiveType.Observer);
                this.game.GetUI().GetHUD().ShowHintTalk(hint);
                game.GetUI().GetPlayerManager().SetTalk(curr_talk, true);
                if(IsInCampains(seat))
                {
                    // First flag: it is this player's turn with time left; second: this player
                    // speaks next.
                    this.game.GetUI().GetPolice().ShowPoliceTalk(curr_talk == seat && time>0, next_talk == seat);
                }
                else 
                {

                    this.game.GetUI().GetPolice().ShowWaitVote();
                }
            }
            else
            {
                game.GetUI().GetHUD().EndTime();
                string hint = string.Format("[{0}号]玩家竞选发言结束", curr_talk + 1);
                this.game.GetUI().GetHUD().ShowHintTalk(hint);
              
                this.game.SetLive(LiveType.None);
            }
            // Runs whether or not time remains, so the game always gets the latest speaker.
            game.SetPlayerTalk(curr_talk);

        }

        /// <summary>
        /// With the sample payload, applypolice [7,11,0,3] clears both lists and fills the
        /// candidates, then giveapplyPolice moves each of those seats to the withdrawn list,
        /// leaving no candidates. Without applypolice, withdrawn seats are appended to the existing
        /// list, and a seat given twice is listed twice.
        /// </summary>
        private void ProcessCampains(IDictionary dic)
        {
            //{"giveapplyPolice":[7,11,0,3],
            //"applypolice":[7,11,0,3]}
            if (dic.Contains("applypolice"))
            {
                int[] campain = WolfParse.GetList((string)dic["applypolice"]);
                // A null parse leaves both lists unchanged.
                if (campain != null)
                {
                    this.campains.Clear();
                    this.campains_exit.Clear();
                    this.campains.AddRange(campain);
                }
            }

            if (dic.Contains("giveapplyPolice"))
            {
                int[] exits = WolfParse.GetList((string)dic["giveapplyPolice"]);
                if (exits != null)
                {
                    for (int i = 0; i < exits.Length; i++)
                    {
                        int index = exits[i];
                        if (campains.Contains(index))
                        {
                            this.campains.Remove(index);
                        }
                        this.campains_exit.Add(index);
                    }
                }
            }
            UpdateCapainHand();

        }

        private void OnCampainTransfer(IDictionary dic)
        {
            float time = WolfParse.GetTime(dic, "time");
            // With no time left no panel, timer or seat callback is set up.
            if (time > 0)
            {
                game.GetUI().GetHUD().StartTime(time);
                DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetHUD().UpdateTime, OnTimerOver);
                game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, this.OnOperaterEnd, 0);
                game.GetUI().GetPolice().ShowTransfer();
                game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.PoliceTransfer);
                game.GetUI().GetPlayerManager().RegistSelect(OnTransferSelect);
            }
        }

        private void OnTalkOrder(IDictionary dic)
        {
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.Talk_Order);
            float time = WolfParse.GetTime((IDictionary)dic, "time");
            if (time > 0)
            {
                game.GetUI().GetHUD().StartTime(time);
                DataManager.Get<TimeTicker>("time_ticker").Start(time, game.GetUI().GetHUD().UpdateTime, OnTimerOver);
                game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, this.OnOperaterEnd, 0);
                game.GetUI().GetPolice().ShowTalkOrder();          
            }
        }

        private void OnTransferSelect(int index)
        {
            // An invalid index, such as the transfer waiver value, is sent as-is; a valid seat
            // must be alive. Each accepted path hides the panel and drops the callback, so only
            // one request is sent.
            if (!game.IsPlayerIndexValid(index))
            {
                game.GetServer().RequestPoliceTransfer(index);
                game.GetUI().GetPolice().Hide();
                game.GetUI().GetPlayerManager().RegistSelect(null);
            }
            else 
            {
                if (!game.IsPlayerAlive(index))
                {
                    MessageTool.Hint("该玩家已死");
                }
                else 
                {
                    game.GetServer().RequestPoliceTransfer(index);
                    game.GetUI().GetPolice().Hide();
                    game.GetUI().GetPlayerManager().RegistSelect(null);
                }
            }

        }

        private void OnVotePolice(int index)
        {
            // Only the Vote phase takes seat taps. A valid candidate pick stays in Vote so the
            // player can change it, each change sending a new request; an invalid index is sent
            // and ends voting.
            switch (state)
            {
                case State.Vote:
                    if (!game.IsPlayerIndexValid(index))
                    {
                        curr_select = index;
                        game.GetServer().RequestVotePolice(index);
                        SetStateWait();
                    }
                    else
                    {
                        if (!game.IsPlayerAlive(index))
                        {
                            MessageTool.Hint("该玩家已死亡");
                        }
                        else if (IsInCampains(index))
                        {
                            curr_select = index;
                            game.GetServer().RequestVotePolice(index);                      
                        }
                        else
                        {
                            MessageTool.Hint("该玩家并未参加竞选");
                        }
                    }
                    break;
            }
        }

        private void OnVoteResult(IDictionary dic)
        {
            game.GetUI().GetPlayerManager().ClearSelected();
            game.GetUI().GetPlayerManager().ShowPoliceCampain(null);
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            // pick_map must be a string-to-object dictionary; otherwise the as cast yields null.
            VoteResult result = new VoteResult(dic["pick_map"] as Dictionary<string, object>, MessageTool.INVALID);
            game.GetUI().GetPolice().Hide();
            game.GetUI().GetVoteResult().ShowResult(result, game.GetPlayers());
            // ShowResult2 is queued with the result to run three seconds later.
            DataManager.Get<DelayTimer>("delay_timer").Add(ShowResult2, 3f, result);
        }


        private void ShowResult2(object[] objs)
        {
        }

        /// <summary>
        /// Seats still standing for chief; rebuilt from payloads and reduced by withdrawals.
        /// </summary>
        List<int> campains;
        /// <summary>
        /// Seats that withdrew, kept so those players are shown a wait view instead of the vote.
        /// </summary>
        private List<int> campains_exit;
        /// <summary>
        /// Linear scan with the same result as campains.Contains.
        /// </summary>
        private bool IsInCampains(int index)
        {
            for (int i = 0; i < campains.Count; i++)
            {
                if (index == campains[i])
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsInCampainsExit(int index)
        {
            for (int i = 0; i < campains_exit.Count; i++)
            {
                if (index == campains_exit[i])
                {
                    return true;
                }
            }
            return false;
        }

        public override void OnStateLeave()
        {
            game.GetServer().GetRemote().RegistDelegate(WolfServer.Resp.Operator_End, null);
            game.SetPlayerTalk(MessageTool.INVALID);
            game.GetUI().GetHUD().EndTime();
            DataManager.Get<TimeTicker>("time_ticker").Stop();
            game.GetUI().GetVoteResult().Hide();
            game.GetUI().GetHUD().ShowHint(GameHUDRelation.HintType.None);
            game.GetUI().GetPlayerManager().RegistSelect(null);
            game.GetUI().GetUserInfoChange().Hide();
            game.GetUI().GetPolice().Hide();
            // The speaker mark and live mode are reset only when a valid speaker is recorded.
            if (game.IsPlayerIndexValid(curr_talk))
            {
                game.GetUI().GetPlayerManager().SetTalk(curr_talk, false);
                game.SetLive(LiveType.None);
                curr_talk = MessageTool.INVALID;
            }
            game.GetUI().GetLive().Hide();
        }

        public override void OnNewTurn()
        {
            
        }

        internal void OnCampainDisscuss(IDictionary dic)
        {
            // state_data replaces the candidate list and empties the withdrawn list, even when it
            // parses to null.
            int[] campain = WolfParse.GetList((string)dic["state_data"]);
            this.campains.Clear();
            this.campains_exit.Clear();
            if (campain != null)
            {
                this.campains.AddRange(campain);
            }
            UpdateCapainHand();
        }

        public void OnCampainExit(IDictionary dic)
        {
            int index = int.Parse((string)dic["sit"]);
            // Only a seat still standing is moved, so a repeated exit message for one seat is
            // hinted and logged once.
            if (this.campains.Contains(index))
            {
                this.campains.Remove(index);
                this.campains_exit.Add(index);
                MessageTool.Hint(string.Format("[{0}号]玩家退出了警长竞选", index + 1));
                UpdateCapainHand();
                Debug.Log("remove Campains:"+campains.Count);
                game.AddLog(string.Format("[{0}号]玩家退出了警长竞选", index + 1),true);
            }

        }

        public override void Update(float step)
        {
            
        }
    }
}
