/*
 * Builds the lobby's top bar from a RelationLink and turns each button press into an Event that
 * the base view raises for its listeners. The constructor pulls widgets out of fixed link slots,
 * wires click handlers, hides the notification hints and buffs, and lays out the bottom row
 * depending on the verify flag. Most handlers raise their event and then ask the shared
 * "event_share" manager to play a click sound. SetUser, UpdateDiamond, ShowMessageNotify and
 * SetUserBuff push player data into the bar at any time after construction.
 */
using UnityEngine;

using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

namespace com.telsaren.wolf.lobbyui
{
	public class LobbyHudRelation : RelationView
	{
		/// <summary>
		/// Values passed to CallEvent from the click handlers below; Store is raised with an extra
		/// argument telling which store tab to open.
		/// </summary>
		public enum Event
		{
			Help,
			Share,
			Exit,
			Add,
			Spread,
			UserInfo,
            Friend,
            Message,
			Option,
			Toturial,
			Record,
			Store,
            Bag,
			Rank,
			Team,
			Activity,
			Announce,

		}

		public enum TitleType
		{
			Main,
			CreateRoom,
			JoinRoom,
			Store,
			Spread,
		}

		/// <summary>
		/// Sub-view for name, avatar, money and ID, built from its own nested link list.
		/// </summary>
		private UserInfoRelation user_info;
		private GameObject btn_icon;
		private GameObject btn_help;
		private GameObject btn_share;
		private GameObject btn_exit;
		private GameObject btn_add;
		private GameObject btn_toturial;
		private GameObject btn_option;
        private GameObject btn_message;
		private GameObject btn_record;
		private GameObject btn_team;
		private GameObject btn_rank;
		private UILabel label_winrate;
		private UILabel label_level;
		private UISprite sprite_progress;
		private UILabel label_exp;
		private GameObject btn_store;
        private GameObject btn_bag;
        private GameObject btn_friend;
		private GameObject btn_activity;

		private GameObject btn_top_store;

        /// <summary>
        /// Red-dot hints, hidden in the constructor and shown only through ShowMessageNotify.
        /// </summary>
        private GameObject go_hint_friend;
        private GameObject go_hint_message;
		private GameObject btn_announce;
		private GameObject btn_invite;
        /// <summary>
        /// Two buff icon slots filled in order by SetUserBuff, so a single buff always sits in the
        /// first slot.
        /// </summary>
        private UISprite buff_1;
        private UISprite buff_2;
        private UILabel label_server;
		/// <summary>
		/// Slot numbers must match the order of the entries in the RelationLink; shifting one entry
		/// rebinds every widget after it. Slot 0 is a nested list, not a single object.
		/// </summary>
		public LobbyHudRelation(RelationLink link):base(link)
        {
			user_info = new UserInfoRelation(link.GetLinkList(0));
			btn_icon = link.GetLinkObject(1);
          
            btn_friend = link.GetLinkObject(2);
			btn_toturial = link.GetLinkObject(3);
			btn_option = link.GetLinkObject(4);
            btn_message = link.GetLinkObject(5);
			btn_record = link.GetLinkObject(6);
			label_winrate = link.GetLinkComponent<UILabel>(7);
			label_level = link.GetLinkComponent<UILabel>(8);
			sprite_progress = link.GetLinkComponent<UISprite>(9);
			btn_store = link.GetLinkObject(10);
            btn_bag = link.GetLinkObject(11);
			btn_team = link.GetLinkObject(12);
			btn_rank = link.GetLinkObject(13);
			btn_activity = link.GetLinkObject(14);
			btn_top_store = link.GetLinkObject(15);
			label_exp = link.GetLinkComponent<UILabel>(16);
            go_hint_friend = link.GetLinkObject(17);
            go_hint_message = link.GetLinkObject(18);
			buff_1 = link.GetLinkComponent<UISprite> (19);
			buff_2 = link.GetLinkComponent<UISprite> (20);
			btn_invite = link.GetLinkObject (21);
			label_server = link.GetLinkComponent<UILabel> (22);
			btn_announce = link.GetLinkObject (23);

			UITool.RegistClickFun (btn_icon, OnUserClick);
			UITool.RegistClickFun (btn_share, OnShare);
			UITool.RegistClickFun (btn_exit, OnExit);
			UITool.RegistClickFun (btn_add, OnAddClick);
			UITool.RegistClickFun (btn_help, OnHelpClick);
			UITool.RegistClickFun (btn_record, OnRecordClick);
            UITool.RegistClickFun(btn_friend, OnFriendClick);

			UITool.RegistClickFun (btn_toturial, OnToturial);
			UITool.RegistClickFun (btn_option, OnOption);
            UITool.RegistClickFun(btn_message, OnMessage);
            UITool.RegistClickFun(btn_store, OnStoreProp);
            UITool.RegistClickFun(btn_bag, OnBag);
			UITool.RegistClickFun (btn_team, OnTeam);
			UITool.RegistClickFun (btn_rank, OnRank);
			UITool.RegistClickFun (btn_activity, OnActivity);
			UITool.RegistClickFun (btn_top_store, OnStoreDiamond);
			UITool.RegistClickFun (btn_invite, OnInvite);
			UITool.RegistClickFun (btn_announce, OnAnnounce);

            // Hints and buffs start hidden so nothing shows before the first SetUser or
            // ShowMessageNotify call.
            go_hint_friend.SetActive(false);
            go_hint_message.SetActive(false);
			SetUserBuff (false, false);

			// With the verify flag set, the activity button is hidden and left out of the row.
			bool varify = DataManager.Get<bool> ("verify_version");

			btn_activity.SetActive (!varify);

			// Both branches start the row at x 0 on the store button's current height. Three
			// buttons use a step of 240 and four use 180, so the step times the count is 720 in
			// both layouts.
			if (varify){
				GameObject[] mars = new GameObject[]{btn_store, btn_friend, btn_bag};
				UITool.Marshalling(mars, new Vector3(0, btn_store.transform.localPosition.y,0), new Vector3(240,0,0));
			}else{
				GameObject[] mars = new GameObject[]{btn_store, btn_activity, btn_friend, btn_bag};
				UITool.Marshalling(mars, new Vector3(0, btn_store.transform.localPosition.y,0), new Vector3(180,0,0));
			}


			


        }

		/// <summary>
		/// Raises Announce without the click sound the other handlers play.
		/// </summary>
		void OnAnnounce(GameObject go)
		{
			CallEvent(Event.Announce);
		}

		public override void OnEnable ()
		{
			base.OnEnable ();
		}

		/// <summary>
		/// Calls the shared ShareTool directly instead of raising an Event, so listeners on this
		/// view are not told about invites.
		/// </summary>
		void OnInvite(GameObject go)
		{
			DataManager.Get<ShareTool> ("Share_Tool").ShareInvite ();

		}

		void OnActivity(GameObject go)
		{
			CallEvent(Event.Activity);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnRank(GameObject go)
		{
			CallEvent(Event.Rank);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnTeam(GameObject go)
		{
			CallEvent(Event.Team);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnBag(GameObject go)
		{
			CallEvent(Event.Bag);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}
		/// <summary>
		/// Top diamond button and bottom store button both raise Store; argument 0 here and 1 in
		/// OnStoreProp let the listener pick the tab.
		/// </summary>
		void OnStoreDiamond(GameObject go)
		{
			CallEvent(Event.Store, 0);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}
        void OnStoreProp(GameObject go)
        {
			CallEvent(Event.Store,1);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
        }
		void OnMessage(GameObject go)
		{
			CallEvent(Event.Message);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}


		void OnOption(GameObject go)
		{
			CallEvent(Event.Option);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}
		void OnToturial(GameObject go)
		{
			CallEvent(Event.Toturial);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnFriendClick(GameObject go)
		{
            CallEvent(Event.Friend);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnRecordClick(GameObject go)
		{
			CallEvent(Event.Record);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnUserClick(GameObject go)
		{
			CallEvent(Event.UserInfo);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnHelpClick(GameObject go)
		{
			CallEvent(Event.Help);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnAddClick(GameObject go)
		{

			CallEvent(Event.Add);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnExit(GameObject go)
		{
			CallEvent(Event.Exit);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		void OnShare(GameObject go)
		{
			CallEvent(Event.Share);
			DataManager.Get<EventManager<ShareEvent> >("event_share").CallEvent(ShareEvent.ClickSound);
		}

		/// <summary>
		/// The first buff comes from the stored login data's de_status and the second is on when
		/// credit is below 100. The progress bar is avgExperence/gapExperence, e.g. 30 of 120 gives
		/// a fill of 0.25 and the label "30/120". When the gap is 0 or less, the bar is full and
		/// the label reads "-/-", which also avoids dividing by zero.
		/// </summary>
		public void SetUser(WolfPlayerDetail user)
		{
			SetUserBuff (DataManager.Get<LoginInfo> ("login_data").de_status, user.credit < 100);
			user_info.SetName (user.player_info.nickname);
			user_info.SetAvatar (user.player_info.head);
			user_info.SetMoney (user.diamond);
			user_info.SetID (user.display_id);
			// Win rate is printed with a percent sign appended, taken from the all-modes rank
			// entry.
			UITool.SetText (label_winrate, string.Format ("{0}%", user.rank_info.all.GetWinRate (RankInfo.Type.All)));
			UITool.SetText (label_level, string.Format ("{0}", user.grade));
			sprite_progress.fillAmount = user.gapExperence > 0? (float)user.avgExperence / (float)user.gapExperence: 1f;
			UITool.SetText (label_exp, user.gapExperence > 0 ? user.avgExperence + "/" + user.gapExperence : "-/-");
		}

		public void SetUserIcon(string icon)
		{
			user_info.SetAvatar (icon);
		}

		void Update()
		{
		}

		/// <summary>
		/// Refreshes only the money field, without a full SetUser.
		/// </summary>
		internal void UpdateDiamond(int diamond)
		{
			user_info.SetMoney(diamond);
		}

		/// <summary>
		/// Shows or hides the add button, doing nothing when that object is null.
		/// </summary>
		internal void SetPaySwitch(bool p)
		{

			if(btn_add != null)
			{
				btn_add.SetActive(p);
			}
		}

		public void SetSpread(bool p)
		{
		}

		/// <summary>
		/// The friend hint lights for either a new friend notice or a pending request; the message
		/// hint follows only the message flag.
		/// </summary>
		internal void ShowMessageNotify(NoticeInfo notice_info)
		{
            go_hint_friend.SetActive(notice_info.new_friend_notice || notice_info.new_friend_request);
            go_hint_message.SetActive(notice_info.new_message_notice);
		}

		/// <summary>
		/// Both slots are hidden first, so each call fully replaces the previous state. Exp alone
		/// puts "Buff_State_Exp" in slot 1. Both put exp in slot 1 and pub in slot 2. Pub alone
		/// moves "Buff_State_Pub" into slot 1.
		/// </summary>
		public void SetUserBuff(bool exp, bool pub)
		{
			buff_1.gameObject.SetActive (false);
			buff_2.gameObject.SetActive (false);
			if (exp) {
				buff_1.gameObject.SetActive (true);
				AtlasDictionary.SetSprite (buff_1, "Buff_State_Exp");
				if (pub) {
					buff_2.gameObject.SetActive (true);
					AtlasDictionary.SetSprite (buff_2, "Buff_State_Pub");
				}
			} else if (pub) {
				buff_1.gameObject.SetActive (true);
				AtlasDictionary.SetSprite (buff_1, "Buff_State_Pub");
			}
		}
	}
}
