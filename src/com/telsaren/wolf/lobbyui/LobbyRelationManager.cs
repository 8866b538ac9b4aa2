/*
 * Owns every lobby sub-view, built in the constructor from fixed slots of one RelationLink, and
 * hands them out through getters to the code that drives the lobby. Clear hides the popup-style
 * views but leaves the HUD, menu and debug view alone. The constructor subscribes to the shared
 * Roll and RollVisable events, so any code can push scrolling text and ShowMenu and HideMenu can
 * switch the roll screen by broadcasting. Views that belong to the shared UI layer are fetched
 * from the "share_ui" manager on each call instead of being held here.
 */
using UnityEngine;

using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;
using com.telsaren.wolf.shareui;

namespace com.telsaren.wolf.lobbyui
{
	public class LobbyRelationManager : RelationManager
	{
		private MenuRelation view_menu;
		private LobbyHudRelation view_hud;
		private MatchRoomRelation view_match;
		private CreateRoomRelation view_create;
		private JoinRoomRelation view_join;
		private UIRollScreen roll_screen;
		private CreateCharactorRelation view_create_charactor;
		private LobbyDebugRelation view_debug;
		private ToturialRelation view_toturial;
		private RecordListRelation view_record;
		private FriendListRelation view_friend;
		private Friend_PermissionsRelation view_permission;
		private BagRelation view_bag;
		private telsaren.wolf.gameui.GameOptionRelation view_option;
		private GameRoomRelation view_gameroom;
        private MailListRelation view_mail;
		private MatchModeRelation view_match_mode;

		private AnnounceRelation view_announce;

		/// <summary>
		/// Slot indexes 0–17 must match the RelationLink layout; slot 2 is a component, the rest
		/// are nested lists.
		/// </summary>
		public LobbyRelationManager(RelationLink link):base(link)
		{
			view_hud = new LobbyHudRelation(link.GetLinkList(0));
			view_menu = new MenuRelation(link.GetLinkList(1));
			roll_screen = link.GetLinkComponent<UIRollScreen>(2);
			view_match = new MatchRoomRelation(link.GetLinkList(3));
			view_create = new CreateRoomRelation(link.GetLinkList(4));
			view_join = new JoinRoomRelation(link.GetLinkList(5));
			view_create_charactor = new CreateCharactorRelation(link.GetLinkList(6));
			view_debug = new LobbyDebugRelation(link.GetLinkList(7));
			view_toturial = new ToturialRelation(link.GetLinkList(8));
			view_record = new RecordListRelation(link.GetLinkList(9));
            view_friend = new FriendListRelation(link.GetLinkList(10));
            view_permission = new Friend_PermissionsRelation(link.GetLinkList(11));
            view_bag = new BagRelation(link.GetLinkList(12));
			view_option = new telsaren.wolf.gameui.GameOptionRelation(link.GetLinkList(13));
			view_gameroom = new GameRoomRelation(link.GetLinkList(14));
			view_mail = new MailListRelation(link.GetLinkList(15));
			view_match_mode = new MatchModeRelation(link.GetLinkList(16));
			view_announce = new AnnounceRelation(link.GetLinkList(17));

			// The roll screen starts hidden until a RollVisable event, such as the one ShowMenu
			// sends, turns it on.
			roll_screen.gameObject.SetActive(false);

			DataManager.Get<EventManager<ShareEvent> >("event_share").RegistEvent( ShareEvent.Roll, OnRoll);
			DataManager.Get<EventManager<ShareEvent> >("event_share").RegistEvent( ShareEvent.RollVisable, OnRollVisable);

			// Runs last because it calls Hide on views created above.
			Clear();
		}

		/// <summary>
		/// Hides the fourteen popup views. The HUD, menu, debug view and roll screen are not
		/// touched, so they keep their state across calls.
		/// </summary>
		public void Clear()
		{
			view_announce.Hide();
			view_mail.Hide();
            view_gameroom.Hide();
			view_option.Hide();
			view_match.Hide();
			view_toturial.Hide();
			view_create_charactor.Hide();
			view_create.Hide();
			view_join.Hide();
            view_friend.Hide();
			view_match_mode.Hide();
			view_record.Hide();
			view_permission.Hide();
			view_bag.Hide();
		}

		/// <summary>
		/// Runs once login data is ready: the debug panel follows DebugMode, and the client
		/// config's release flag drives the HUD's pay and spread switches before the menu opens.
		/// </summary>
		internal void OnLoginOver()
		{
			if(DebugMode.IsEnable())
				view_debug.Show();
			else
				view_debug.Hide();
			
			var config = DataManager.Get<ClientConfig>("client_config");
			view_hud.SetPaySwitch(config.release);
			view_hud.SetSpread(config.release);
			ShowMenu();
		}

		/// <summary>
		/// The menu and the roll screen are shown together by broadcasting RollVisable true, which
		/// this manager's own OnRollVisable receives.
		/// </summary>
		internal void ShowMenu()
		{
			view_menu.ShowMenu();
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.RollVisable, true);

		}

		public void ShowAnnouce(string text)
		{
		}

		/// <summary>
		/// Mirror of ShowMenu, hiding the roll screen through the same event.
		/// </summary>
		internal void HideMenu()
		{
			view_menu.Hide();
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.RollVisable, false);
		}

		internal JoinRoomRelation GetJoinRoom()
		{
			return view_join;
		}

		internal void UpdateDiamond(int diamond)
		{
			view_hud.UpdateDiamond(diamond);
		}

		/// <summary>
		/// objs[0] must be a string; any other type throws on the cast.
		/// </summary>
		private void OnRoll(object[] objs)
		{
			string content_roll = (string)objs[0];
			roll_screen.InsertText(content_roll);
		}

		/// <summary>
		/// objs[0] must be a boxed bool, as sent by ShowMenu and HideMenu.
		/// </summary>
		private void OnRollVisable(object[] objs)
		{
			bool visable = (bool)objs[0];
			roll_screen.SetVisable(visable);
		}

		internal MenuRelation GetMenu()
		{
			return view_menu;
		}

		internal MatchRoomRelation GetMatch()
		{
			return view_match;
		}
		
		internal CreateCharactorRelation GetCreateCharactor()
		{
			return view_create_charactor;
		}

		internal LobbyHudRelation GetHud()
		{
			return view_hud;
		}

		internal ToturialRelation GetToturial()
		{
			return view_toturial;
		}

		/// <summary>
		/// Returns the same instance as GetMatch.
		/// </summary>
		internal MatchRoomRelation GetMatchRoom() {
			return view_match;
		}

		public RecordListRelation GetRecord()
		{
			return view_record;
		}

        public FriendListRelation GetFriend()
        {
            return view_friend;
        }

		internal Friend_PermissionsRelation GetFriendPermission()
		{
			return view_permission;
		}

		internal BagRelation GetBag()
		{
			return view_bag;
		}

		internal telsaren.wolf.gameui.GameOptionRelation GetOption()
		{
			return view_option;
		}

		/// <summary>
		/// These shared-UI getters look up the "share_ui" manager on every call, so they depend on
		/// it being registered in DataManager first.
		/// </summary>
		internal UserDetailRelation GetUserDetialSelf()
		{
			ShareRelationManager share_manager = DataManager.Get<ShareRelationManager>("share_ui");
			return share_manager.GetUserDetialSelf();
		}
		internal UserDetailRelation GetUserDetialOther()
		{
			ShareRelationManager share_manager = DataManager.Get<ShareRelationManager>("share_ui");
			var ui = share_manager.GetUserDetialOther();
			return ui;
		}

		internal ModifyInfoRelation GetModifyInfo()
		{
			ShareRelationManager share_manager = DataManager.Get<ShareRelationManager>("share_ui");
			return share_manager.GetModifyInfo();
		}

		internal CharmRelation GetCharm()
		{
			ShareRelationManager share_manager = DataManager.Get<ShareRelationManager>("share_ui");
			return share_manager.GetCharm();
		}

		internal StoreRelation GetStore()
		{
			ShareRelationManager share_manager = DataManager.Get<ShareRelationManager>("share_ui");
			return share_manager.GetStore();
		}

		internal GameRoomRelation GetGameroom()
		{
			return view_gameroom;
		}

		internal CreateRoomRelation GetCreateRoom()
		{
			return view_create;
		}

		internal MailListRelation GetMailList() {
			return view_mail;
		}

		/// <summary>
		/// Shared views and this manager's popups are cleared before the match view is shown. Clear
		/// also hides the match view, so the order matters: showing it first would hide it again at
		/// once.
		/// </summary>
		internal void ShowMatchPrepare(MatchPrepare match)
		{
			ShareRelationManager share_manager = DataManager.Get<ShareRelationManager>("share_ui");
			share_manager.Clear ();

			Clear ();
			GetMatch ().ShowMatchPrepare(match, MatchRoomRelation.Type.Match);
		}

		internal MatchModeRelation GetMatchMode()
		{
			return view_match_mode;
		}
	}
}
