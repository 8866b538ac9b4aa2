/*
 * Runs the lobby scene by turning UI panel events into server requests or panel changes. The
 * constructor builds the lobby, social, shop and bag servers on one shared WWWServer and
 * subscribes a handler to each lobby and shared panel. StartLobby must run after "login_data" is
 * set: it shows the menu, opens either character creation or a user-detail load, and then creates
 * the socket-based match server, whose responses (handshake, prepare, ready, result, interrupt)
 * move a player through matching into the game. Update passes each frame step to the servers.
 * Response errors go through CheckProtocol and ProcesserError, which can end the session through
 * ShowReturnAccount, clearing "login_data" and returning to the account scene.
 */
using System.Collections;
using com.telsaren.wolf.gameui;
using com.telsaren.wolf.lobbyui;
using com.telsaren.wolf.shareui;
using com.brabenor.socket;
using com.brabenor.tool;
using com.brabenor.ui;
using UnityEngine;

namespace com.telsaren.wolf.lobby
{
	/// <summary>
	/// Keeps the match_prepare state that OnMatchPrepare sets and that the ready and exit handlers
	/// later read.
	/// </summary>
	public class LobbyProcesser : IProcesser
	{
		public const string Tag = "Lobby";

		/// <summary>
		/// Seconds that clock is reset to once Update counts it below zero.
		/// </summary>
		const float Duration_Speaker = 60;

		/// <summary>
		/// Chooses how ProcesserError reports a failure: None reports nothing, Show mostly gives a
		/// hint, and ShowAccount mostly ends the session through ShowReturnAccount.
		/// </summary>
		public enum ErrorLevel
		{
			None,
			Show,

			ShowAccount,
		}

		LobbyServer server;
		/// <summary>
		/// Null until StartMatchServer and set back to null in EndLobby; menu and match handlers
		/// use it directly, so they rely on StartLobby having run.
		/// </summary>
		MatchServer match_server;
		LobbyRelationManager ui;
		SocialServer social_server;
		ShopServer shop_server;
		BagServer bag_server;

		/// <summary>
		/// Latest prepare message; its prepare_id and players are read by OnMatchRoomEvent and
		/// OnOtherReady.
		/// </summary>
		MatchPrepare match_prepare;
		float clock;
		/// <summary>
		/// All four HTTP servers get the same WWWServer stored under "www" and this processer as
		/// owner.
		/// </summary>
		public LobbyProcesser(LobbyRelationManager ui)
		{
			this.ui = ui;
			server = new LobbyServer(DataManager.Get<WWWServer>("www"), this);
			social_server = new SocialServer(DataManager.Get<WWWServer>("www"), this);
			shop_server = new ShopServer(DataManager.Get<WWWServer>("www"), this);
			bag_server = new BagServer(DataManager.Get<WWWServer>("www"), this);

			// A debug match event skips the queue and starts the game with the MatchResult it
			// carries.
			DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.Match, OnDebugMatch);

			ui.GetModifyInfo().SetEventDelegate<ModifyInfoRelation.Event>(OnModifyEvent);
			ui.GetCreateCharactor().SetEventDelegate<CreateCharactorRelation.Event>(OnCreateCharactorEvent);
			ui.GetMenu().SetEventDelegate<MenuRelation.Event>(OnMenuEvent);
			ui.GetMatchRoom().SetEventDelegate<MatchRoomRelation.Event>(OnMatchRoomEvent);
			ui.GetHud().SetEventDelegate<LobbyHudRelation.Event>(OnHudEvent);
			ui.GetJoinRoom().SetEventDelegate<JoinRoomRelation.Event>(OnJoinEvent);

			// The self and other detail panels share OnUserDetail, so the handler works from the
			// event and its arguments, not from which panel raised it.
			var share_ui = DataManager.Get<ShareRelationManager>("share_ui");
			share_ui.GetUserDetialSelf().SetEventDelegate<UserDetailRelation.Event>(OnUserDetail);
			share_ui.GetUserDetialOther().SetEventDelegate<UserDetailRelation.Event>(OnUserDetail);
			ui.GetRecord().SetEventDelegate<RecordListRelation.Event>(OnRecord);

			ui.GetOption().SetEventDelegate<GameOptionRelation.Event>(OnOption);

			ui.GetGameroom().SetEventDelegate<GameRoomRelation.Event>(OnCreateGameRoom);
			ui.GetCreateRoom().SetEventDelegate<CreateRoomRelation.Event>(OnCreateEvent);

			ui.GetMatchMode().SetEventDelegate<MatchModeRelation.Event>(OnMatchMode);

			// When the game is destroyed, OnGameDestory sends a logout if a session is still
			// stored.
			DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.OnDestory, OnGameDestory);

		}

		/// <summary>
		/// Match reads the mode string from objs[0] and sets it before entering the queue; the
		/// Connecting indicator raised here is lowered by OnInterupt or OnErrcode.
		/// </summary>
		void OnMatchMode(MatchModeRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case MatchModeRelation.Event.Match://随机
					{
						string mode = (string)objs[0];
						this.match_server.SetMode(mode);
						DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);	
						this.match_server.MatchQueueEnter();
						break;
					}
				case MatchModeRelation.Event.Close://不匹配
					{
						ui.GetMatchMode().Hide();
						break;
					}
			}
		}
		/// <summary>
		/// ShowReturnAccount and OnRemoteLogin clear "login_data", so a session already ended sends
		/// no second logout here.
		/// </summary>
		void OnGameDestory(params object[] objs)
		{
			if (DataManager.Get<LoginInfo>("login_data") != null)
				server.RequestLogout();
		}

		/// <summary>
		/// Create opens the game room with the room type from objs[0] and seats only the local
		/// player from "detail_player" as owner; no server request is sent.
		/// </summary>
		void OnCreateEvent(CreateRoomRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case CreateRoomRelation.Event.Create:
					{
						int type = (int)objs[0];
						ui.GetGameroom().ShowGameRoom("111111", type, true);
						WolfPlayerDetail user = DataManager.Get<WolfPlayerDetail>("detail_player");
						ui.GetGameroom().TestPlayerData(user.display_id, user.player_info.nickname, user.player_info.avater, (int)Video.VideoLabel.VideoState.Owner, false);
						break;
					}
				case CreateRoomRelation.Event.Close:
					{
						ui.ShowMenu();
						break;
					}
			}
		}
		void OnCreateGameRoom(GameRoomRelation.Event evt, params object[] objs)
        {
			switch (evt)
			{
				case GameRoomRelation.Event.Talk:
					break;
				case GameRoomRelation.Event.OwenersExit:
					break;
				case GameRoomRelation.Event.Invite:
					break;
				case GameRoomRelation.Event.StartGame:
					break;
				case GameRoomRelation.Event.GameReady:
					break;
				case GameRoomRelation.Event.PlayerExit:
					break;
			}
        }

		/// <summary>
		/// Logs out of the lobby and social servers before ReturnAccount disposes the match server
		/// and switches scene.
		/// </summary>
		void OnOption(GameOptionRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case GameOptionRelation.Event.Exit_Account:
					{
						server.RequestLogout();
						social_server.OntLogout();
						ReturnAccount();
						break;
					}
			}
		}

		void OnRecord(RecordListRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				// objs[0] must be a RecordInfo; only its game_id is sent.
				case RecordListRelation.Event.Replay:
					RecordInfo info = (RecordInfo)objs[0];
					server.RequestRecord(info.game_id);
					break;
			}
		}

		/// <summary>
		/// Most cases only open a panel; Record requests page 1 of the current user's records, and
		/// Rank, Team and Activity share one not-yet-open message box.
		/// </summary>
		void OnHudEvent(LobbyHudRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case LobbyHudRelation.Event.UserInfo:
					{
						this.ui.GetUserDetialSelf().ShowUserInfo(DataManager.Get<WolfPlayerDetail>("detail_player"), UserDetailRelation.State.Self);
						break;
					}
				case LobbyHudRelation.Event.Friend:
					{
						this.ui.GetFriend().ShowFriendList();
						break;
					}
				case LobbyHudRelation.Event.Toturial:
					{
						ui.GetToturial().Show();
						break;
					}
				case LobbyHudRelation.Event.Store:
					{
						// The HUD passes the store type as an int, cast here to
						// StoreInfo.StoreType.
						int store_type = (int)objs[0];
						ui.GetStore().ShowStore((StoreInfo.StoreType)store_type);
						break;
					}
				case LobbyHudRelation.Event.Bag:
					{
						ui.GetBag().ShowBag(Backpack.Category.Prop);
						break;
					}
				case LobbyHudRelation.Event.Option:
					{
						ui.GetOption().ShowOption();
						break;
					}
				case LobbyHudRelation.Event.Record:
					{
						this.server.RequestRecordList(1, DataManager.Get<LoginInfo>("login_data").user_id);
						break;
					}
				case LobbyHudRelation.Event.Message:
					{
						ui.GetMailList().ShowMailList();
						break;
					}
				case LobbyHudRelation.Event.Rank:
				case LobbyHudRelation.Event.Team:
				case LobbyHudRelation.Event.Activity:
					{
						MessageTool.MessageBox("暂未开放，敬请期待", null, true);
						break;
					}
				case LobbyHudRelation.Event.Announce:
					{
						ClientConfig config = DataManager.Get<ClientConfig>("client_config");
						ui.ShowAnnouce( config.announce );
						break;
					}
			}
		}
		/// <summary>
		/// Exit and Ready both report to the match server with match_prepare's prepare_id, false
		/// and true respectively, so OnMatchPrepare must have run; Exit also returns to the menu.
		/// </summary>
		void OnMatchRoomEvent(MatchRoomRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case MatchRoomRelation.Event.Start:
					{
						break;
					}
				case MatchRoomRelation.Event.Exit:
					{
						match_server.MatchReady(match_prepare.prepare_id, false);
						ui.ShowMenu();
						break;
					}
				case MatchRoomRelation.Event.Invite:
					{
						break;
					}
				case MatchRoomRelation.Event.Ready:
					{
						
						match_server.MatchReady(match_prepare.prepare_id, true);
						break;
					}
			}
		}
		void OnJoinEvent(JoinRoomRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case JoinRoomRelation.Event.Join:
					{
						string id = (string)objs[0];
						break;
					}
				case JoinRoomRelation.Event.Close:
					{
						ui.ShowMenu();
						break;
					}
			}
		}
		void OnUserDetail(UserDetailRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				// For Modify, Charm and Friend, objs[0] is the target WolfPlayerDetail.
				case UserDetailRelation.Event.Modify:
					{
						WolfPlayerDetail detail = (WolfPlayerDetail)objs[0];
						ui.GetModifyInfo().ShowModify(detail);
						break;
					}
				case UserDetailRelation.Event.Charm:
					{
						WolfPlayerDetail target = (WolfPlayerDetail)objs[0];
						// The target is kept in DataManager under "charm_player" alongside the
						// charm request.
						DataManager.Set("charm_player", target);
						server.RequestCharm(target.user_id, 1);
						break;
					}
				case UserDetailRelation.Event.Diamond:
					{
						this.ui.GetStore().ShowStore(StoreInfo.StoreType.Diamond);
						break;
					}
				case UserDetailRelation.Event.Friend:
					{	
						WolfPlayerDetail target = (WolfPlayerDetail)objs[0];
						social_server.RequestFriendApply(target.user_id);
						break;
					}

				case UserDetailRelation.Event.Friend_Invite:
					{
						MessageTool.MessageBox("暂未开放，敬请期待", null, true);
						break;
					}
				// Always edits the local player's icon, ignoring objs, and points the shared
				// album's delegate at OnModifyAlbumEvent, because character creation points the
				// same album at OnCreateAlbumEvent.
				case UserDetailRelation.Event.Modify_Icon:
					{
						WolfPlayerDetail target = DataManager.Get<WolfPlayerDetail>("detail_player");
						 
						ShareRelationManager share_ui = DataManager.Get<ShareRelationManager>("share_ui");
						share_ui.GetAlbum().ShowAlbum(target.player_info.head);
						share_ui.GetAlbum().SetEventDelegate<AlbumRelation.Event>(OnModifyAlbumEvent);
						break;
					}
			}
		}

		/// <summary>
		/// Picking the current head icon hides the album and still sends RequestAlbum, since that
		/// icon is non-empty; picking another icon sends the request but leaves the album open. A
		/// null or empty icon sends nothing.
		/// </summary>
		void OnModifyAlbumEvent(AlbumRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case AlbumRelation.Event.Modify:
					{
						var icon = (string)objs[0];
						WolfPlayerDetail detail = DataManager.Get<WolfPlayerDetail>("detail_player");
						if (icon == detail.player_info.head)
						{
							var share_ui = DataManager.Get<ShareRelationManager>("share_ui");
							share_ui.GetAlbum().Hide();
						}
						if (icon != null && !string.IsNullOrEmpty(icon))
						{
							this.GetServer().RequestAlbum(icon);

						}
						break;
					}
				case AlbumRelation.Event.Upload:
					{
						MessageTool.Hint("相册即将开放!");
						break;
					}
			}
		}

		/// <summary>
		/// Play starts the game with a null match result. Match_Enter uses the "New_Match_Mode"
		/// flag to choose between the mode panel, where OnMatchMode then queues, and queueing
		/// straight away in "normal" mode, which does not raise Connecting.
		/// </summary>
		void OnMenuEvent(MenuRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case MenuRelation.Event.Create:
					MessageTool.MessageBox("敬请期待", null, true);
					break;
				case MenuRelation.Event.Join:
					MessageTool.MessageBox("敬请期待", null, true);
					break;
				case MenuRelation.Event.Play:
					PlayGame(null);
					break;
				case MenuRelation.Event.Match_Enter:
					bool is_new = DataManager.Get<bool>("New_Match_Mode");
					if (is_new)
					{
						ui.GetMatchMode().Show();
					}
					else
					{
						this.match_server.SetMode("normal");
						this.match_server.MatchQueueEnter();
					}
					break;
				case MenuRelation.Event.Match_Exit:
					this.match_server.MatchQueueExit();
					break;
			}
		}

		void OnModifyEvent(ModifyInfoRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case ModifyInfoRelation.Event.Modify_Friend:
					{
						var friend_info = (MakeFriendInfo)objs[0];
						server.RequestModifyFriend(friend_info);
						break;
					}
				case ModifyInfoRelation.Event.Modify_NickName:
					{
						// The nickname comes first in objs but is passed second to
						// RequestChangeNickname, after the icon.
						string nickname = (string)objs[0];
						string icon = (string)objs[1];
						bag_server.RequestChangeNickname(icon, nickname);
						break;
					}
				case ModifyInfoRelation.Event.Modify_Title:
					{
						int title_id = (int)objs[0];
						this.server.RequestModifyTitle(title_id);
						break;
					}
			}
		}

		/// <summary>
		/// Builds the match server on the shared "socket" thread with the current login data and
		/// maps each response to a handler; Interupt and PingTimeout both go to OnInterupt.
		/// </summary>
		public void StartMatchServer(LoginConfig config)
		{
			match_server = new MatchServer(DataManager.Get<SocketThread>("socket"), this, config);
			match_server.SetLoginData(DataManager.Get<LoginInfo>("login_data"));
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.Match, OnHandShake);
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.Ready, OnOtherReady);
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.Another_Login, OnAnotherLogin);
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.Match_Prepare, OnMatchPrepare);
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.Match_Result, OnMatchResult);
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.Interupt, OnInterupt);
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.PingTimeout,OnInterupt);
			match_server.GetRemote().RegistDelegate(MatchServer.Resp.Match_Player,OnMatchPlayer);
		}

		private void OnMatchPlayer(IDictionary obj)
		{
			// player_number arrives as a string and goes through int.Parse, so a non-numeric value
			// throws.
			int player_count = int.Parse(CollectionTool.GetValue<string>(obj, "player_number"));
			GetUI().GetMenu().OnMatchPlayer(player_count);
		}

		/// <summary>
		/// Lowers Connecting, clears the menu's match state and hides the prepare panel.
		/// </summary>
		void OnInterupt(IDictionary dic)
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
			MessageTool.Hint("无法连接到服务器,请稍后再试");
			ui.GetMenu().ClearMatch();
			this.ui.GetMatch().Hide();
		}

		/// <summary>
		/// The prepare is stored so that later ready and exit events can send its prepare_id.
		/// </summary>
		void OnMatchPrepare(IDictionary dic)
		{
			MatchPrepare prepare = new MatchPrepare(dic);
			ui.ShowMatchPrepare(prepare);
			match_prepare = prepare
;
		}

		void OnDebugMatch(object[] objs)
		{
			PlayGame((MatchResult)objs[0]);
		}

		/// <summary>
		/// Every result first disconnects the match server. Cancel and Lost hide the panel and
		/// re-queue after 0.3 seconds through OnMatchDelay; Match and Reconnect start the game;
		/// Punishment clears the menu's match state. Any other code only disconnects.
		/// </summary>
		void OnMatchResult(IDictionary dic)
		{
			MatchResult result = new MatchResult(dic);
			this.match_server.Disconnect();
			switch (result.result)
			{
				case MatchResult.Code.Cancel://有玩家未准备
					{
						ui.GetMatch().Hide();
						MessageTool.Hint("有玩家未准备，重新回到匹配队列");
						DataManager.Get<DelayTimer>("delay_timer").Add(OnMatchDelay, 0.3f);
						break;
					}
				case MatchResult.Code.Lost://有玩家失去连接
					{
						ui.GetMatch().Hide();
						MessageTool.Hint("有玩家失去连接，重新回到匹配队列");
						DataManager.Get<DelayTimer>("delay_timer").Add(OnMatchDelay, 0.3f);
						break;
					}
				case MatchResult.Code.Match://正常
				case MatchResult.Code.Reconnect:
					{
						ui.GetMatch().Hide();
						PlayGame(result);
						break;
					}
				case MatchResult.Code.Punishment://准备超时
					{
						ui.GetMatch().Hide();
						MessageTool.Hint("由于您没有准备，取消匹配");
						match_server.Disconnect();
						ui.GetMenu().ClearMatch();
						break;
					}
			}
		}

		/// <summary>
		/// Run by the delay timer; it enters the queue again with the mode set earlier on
		/// match_server.
		/// </summary>
		void OnMatchDelay(params object[] objs)
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
			match_server.MatchQueueEnter();
		}

		/// <summary>
		/// ShowReturnAccount already logs out and clears "login_data"; OnRemoteLogin then repeats
		/// the logout calls.
		/// </summary>
		void OnAnotherLogin(IDictionary dic)
		{
			ShowReturnAccount("您的帐号已在别处登录(100)");
			OnRemoteLogin();
		}

		/// <summary>
		/// Marks a player ready in the prepare screen. A user_id not among match_prepare.players
		/// marks no row. Needs OnMatchPrepare to have run first, because match_prepare is read
		/// without a null check.
		/// </summary>
		void OnOtherReady(IDictionary dic)
		{
			string prepare_id = (string)dic["prepare_id"];
			string user_id = (string)dic["user_id"];

			WolfPlayerInfo[] players = match_prepare.players;

			// The loop stops at the first user_id match; for players [A, B] with user_id B and
			// local user B, prepare_index is 1 and is_mine is true.
			bool is_mine = false;
			int prepare_index = -1;
			for (int i = 0; i < players.Length; i++)
			{
				if (players[i].user_id == user_id)
				{
					prepare_index = i;

					if (players[i].user_id == DataManager.Get<LoginInfo>("login_data").user_id)
					{
						is_mine = true;
					}
					break;
				}
			}

			if (prepare_index >= 0)
				this.ui.GetMatch().SetReady(prepare_index, is_mine);

		}
		public LobbyServer GetServer()
		{
			return server;
		}

		/// <summary>
		/// The result is stored under "match_result" for the game scene and is null when started
		/// from the Play menu; the match socket is closed before the scene switch.
		/// </summary>
		internal void PlayGame(MatchResult result)
		{
			this.match_server.Disconnect();
			DataManager.Set("match_result", result);
			MainLoop.LobbyToGame();
		}

		/// <summary>
		/// The box is destroyed first; yes goes to the game scene and no clears the join-room
		/// input.
		/// </summary>
		void OnJoinSelect(SelectMessageBoxRelation box, bool b, params object[] objs)
		{
			box.Destroy();
			if (b)
			{
				MainLoop.LobbyToGame();
			}
			else
			{
				ClearRoomInput();
			}
		}

		internal void ReturnAccount()
		{
			if(match_server!=null)
			match_server.Dispose();
			MainLoop.LobbyToAccount();
		}

		/// <summary>
		/// Stops the lobby music started in StartLobby and ends the match scene; nulling
		/// match_server makes Update and ProcesserError skip it.
		/// </summary>
		internal void EndLobby()
		{
			DataManager.Get<WolfSound>("wolf_sound").StopSound("BGM_Lobby");
			if (match_server != null)
			{
				this.match_server.EndScene();
				match_server = null;
			}
		}

		/// <summary>
		/// A null dictionary counts as Connect_Fail. Otherwise "err_code" is parsed from a string,
		/// and ErrorCode.None returns true without reporting. Any other code reads "msg" and is
		/// reported at the given level. With dic null and the default level, Connect_Fail takes the
		/// default branch, shows a hint and returns false.
		/// </summary>
		public bool CheckProtocol(IDictionary dic, ErrorLevel show_error = ErrorLevel.Show)
		{
			ErrorCode code = ErrorCode.None;
			string msg = string.Empty;

			if (dic == null)
			{
				code = ErrorCode.Connect_Fail;
				msg = "请求的服务不存在,请联系客服";
			}
			else
			{
				code = (ErrorCode)int.Parse((string)dic["err_code"]);
				if (code == ErrorCode.None)
				{
					return true;
				}
				else
				{
					msg = (string)dic["msg"];
				}
			}
			ProcesserError(code, msg, show_error);
			return false;
		}

		internal void ClearRoomInput()
		{
			ui.GetJoinRoom().Reset();
		}
		/// <summary>
		/// A match carried in the login data is stored as "match_result" and then cleared, so the
		/// reconnect into the game happens once.
		/// </summary>
		void PorcessReconnecting()
		{
			LoginInfo login_data = DataManager.Get<LoginInfo>("login_data");
			if (login_data.match != null)
			{
				DataManager.Set("match_result", login_data.match);
				MainLoop.LobbyToGame();
				login_data.match = null;
			}

		}
		/// <summary>
		/// Token_Invalid and Token_Remote end the session at both Show and ShowAccount.
		/// SlienceError acts only at ShowAccount, and PayError only hints at Show. ParamError and
		/// all other codes hint at Show and end the session at ShowAccount.
		/// </summary>
		internal void ProcesserError(ErrorCode code, string msg, ErrorLevel error_level)
		{
			if (error_level == ErrorLevel.None)
				return;
			switch (code)
			{
				case ErrorCode.Token_Invalid:
				case ErrorCode.Token_Remote:
					{
						if (match_server != null)
							this.match_server.Disconnect();
						ShowReturnAccount(msg);
						break;
					}
				case ErrorCode.SlienceError:
					{
						if (error_level == ErrorLevel.ShowAccount)
							ShowReturnAccount(msg);
						break;
					}
				case ErrorCode.ParamError:
					{
						if(error_level==ErrorLevel.Show)
							MessageTool.Hint(msg);
						else
							ShowReturnAccount(msg);
						break;
					}
				case ErrorCode.PayError:
					{
						if (error_level == ErrorLevel.Show)
							MessageTool.Hint(msg);
						
						break;
					}
				default:
					{
						if (error_level == ErrorLevel.Show)
							MessageTool.Hint(msg);
						else
							ShowReturnAccount(msg);
						break;
					}
			}
		}

		/// <summary>
		/// clock wraps around: at 0.01 with a step of 0.02 it reaches -0.01 and is reset to 60.
		/// </summary>
		public void Update(float step)
		{
			clock -= step;
			if (clock < 0)
			{
				clock = Duration_Speaker;
			}
			if (server != null)
				server.Update(step);
			if (shop_server != null)
			{
				shop_server.Update(step);
			}
			if (match_server != null)
			{
				match_server.Update(step);
			}
			if (social_server != null)
			{
				social_server.Update(step);
			}
		}


		/// <summary>
		/// Order matters: the UI is reset and the menu shown first. A Create state hides the
		/// loading indicators and opens character creation with the suggested icon; otherwise user
		/// detail is requested. Diamonds are requested in both cases, and the match server is
		/// started last.
		/// </summary>
		internal void StartLobby()
		{
			ui.Clear();
			ui.ShowMenu();
			ui.OnLoginOver();
			LoginInfo login_info = DataManager.Get<LoginInfo>("login_data");
			if (login_info.state == LoginInfo.State.Create)
			{
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, false);
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
				ui.GetCreateCharactor().ShowCreate(login_info.sugg_icon);
			}
			else
			{
				server.RequestLoadUserDetail();
			}
			server.RquestDiamond();

			LoginConfig config = DataManager.Get<LoginConfig>("login_config");

			DataManager.Get<WolfSound>("wolf_sound").PlaySound("BGM_Lobby");

			this.StartMatchServer(config);
		}


		/// <summary>
		/// Guarded by "login_data", which it clears, so repeated calls show only one box; clicking
		/// it runs ReturnAccount.
		/// </summary>
		internal void ShowReturnAccount(string text)
		{
			LoginInfo login_info = DataManager.Get<LoginInfo>("login_data");
			if (login_info != null)
			{
				if (match_server != null)
					match_server.Disconnect();
				server.OnLogout();
				social_server.OntLogout();
				DataManager.Set("login_data", null);
				MessageTool.MessageBox(text, new MessageBoxRelation.Callback(OnReturnAccountClick));
			}
		}
		/// <summary>
		/// Unlike ShowReturnAccount, it shows no box and leaves the match server connected.
		/// </summary>
		internal void OnRemoteLogin()
		{
			server.OnLogout();
			social_server.OntLogout();
			DataManager.Set("login_data", null);
		}

		void OnReturnAccountClick(MessageBoxRelation box, params object[] objs)
		{
			box.Destroy();
			ReturnAccount();
		}
		/// <summary>
		/// estimate is in milliseconds and becomes seconds, e.g. "45000" gives 45. An is_ban of "0"
		/// starts pinging; any other value disconnects.
		/// </summary>
		void OnHandShake(IDictionary payload)
		{
			ui.GetMatchMode().Hide();
			string is_ban = (string)payload["is_ban"];
			float time = int.Parse((string)payload["estimate"]) *0.001f;

			ui.GetMenu().ProcessMatch(is_ban, time);
			if(is_ban=="0")
				match_server.SetPing(true);
			else
				match_server.Disconnect();
		}

		/// <summary>
		/// Both branches lower Connecting and disconnect; "-1" also ends the session, while other
		/// codes only show a hint.
		/// </summary>
		public void OnErrcode(string code, string msg)
		{
			if (code == "-1")
			{
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
				this.match_server.Disconnect();
				ShowReturnAccount(msg);
			}
			else
			{
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
				MessageTool.Hint(msg);
				match_server.Disconnect();
			}
		}
		/// <summary>
		/// Create sends the WolfPlayerInfo from objs[0]; Icon opens the shared album on the given
		/// icon and points its delegate at OnCreateAlbumEvent.
		/// </summary>
		private void OnCreateCharactorEvent(CreateCharactorRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case CreateCharactorRelation.Event.Create:
					{
						WolfPlayerInfo create_info = (WolfPlayerInfo)objs[0];
						Debug.Log("CreateInfo:" + create_info);
						server.RequestCreate(create_info);
						break;
					}
				case CreateCharactorRelation.Event.Icon:
					{
						ShareRelationManager share_ui = DataManager.Get<ShareRelationManager>("share_ui");
						string icon = (string)objs[0];
						share_ui.GetAlbum().ShowAlbum(icon);
						share_ui.GetAlbum().SetEventDelegate<AlbumRelation.Event>(OnCreateAlbumEvent);
						break;
					}
			}
		}
		/// <summary>
		/// Only a non-empty icon updates the creation panel and hides the album; nothing is sent
		/// until Create.
		/// </summary>
		void OnCreateAlbumEvent(AlbumRelation.Event evt, params object[] objs)
		{
			switch (evt)
			{
				case AlbumRelation.Event.Modify:
					{
						var icon = (string)objs[0];
						if (icon != null && !string.IsNullOrEmpty(icon))
						{
							GetUI().GetCreateCharactor().SetIconEx(icon);
							ShareRelationManager share_ui = DataManager.Get<ShareRelationManager>("share_ui");
							share_ui.GetAlbum().Hide();
						}
						break;
					}
				case AlbumRelation.Event.Upload:
					{
						MessageTool.Hint("相册即将开放!");
						break;
					}
			}
		}
		internal LobbyRelationManager GetUI()
		{
			return ui;
		}

		/// <summary>
		/// Fills the HUD and menu from "detail_player", shows the announcement and starts lobby and
		/// social pings; PorcessReconnecting runs last so the lobby is set up before any switch to
		/// the game.
		/// </summary>
		internal void OnUserLoadOver()
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Loading, false);
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);

			LobbyRelationManager ui = GetUI();
			WolfPlayerDetail detail = DataManager.Get<WolfPlayerDetail>("detail_player");
			ui.GetHud().SetUser(detail);
			ui.GetMenu().SetUser(detail);
			ClientConfig config = DataManager.Get<ClientConfig>("client_config");
			ui.ShowAnnouce( config.announce );
			server.OnPingStart();
			social_server.OnPingStart();
			PorcessReconnecting();
		}

		internal void RequestUpdateBag(Backpack.Category category)
		{
			this.bag_server.RequestUpdateBag(category);
		}

		/// <summary>
		/// A ping timeout reloads the user detail from the lobby server.
		/// </summary>
		internal void OnPingTimeOut()
		{
			server.RequestLoadUserDetail();
		}
	}
}
