/*
 * A player-detail panel built from the indexed slots of a RelationLink, made of four sub-views:
 * base info, rank stats, friend info and an optional button bar. Each sub-view raises internal
 * EventInter values that OnInterEvent turns into public Event values, most of them carrying the
 * player record being shown. ShowUserInfo stores that record and fills every section. The
 * OnModify* methods edit the stored record in place and redraw only the section they affect, so
 * ShowUserInfo must run first. The rank section builds six role rows once and redraws them
 * whenever the match-type filter changes.
 */
using com.priroria.relation;
using com.brabenor.ui;
using UnityEngine;
using com.brabenor.tool;

namespace com.telsaren.wolf.lobbyui
{
    public class UserDetailRelation : RelationView
    {

        /// <summary>
        /// Events raised to this panel's listeners. Modify, Charm, Friend and Friend_Invite pass
        /// detail_player as their argument, while Diamond and Modify_Icon pass nothing.
        /// </summary>
        public enum Event
        {
            Modify,
            Charm,
            Diamond,
            Friend,
            Friend_Invite,
            Modify_Icon,
        }

        /// <summary>
        /// Raised only by the nested sub-views. Its member order differs from Event, so
        /// OnInterEvent maps the two by name rather than by casting.
        /// </summary>
        enum EventInter
        {
            Diamond,
            Charm,
            Close,
            Friend_Add,
            Modify,
            Friend_Invite,
            Modify_Icon,
        }

        /// <summary>
        /// The viewer's relation to the player being shown. DetailFriendRelation uses it together
        /// with the player's permission to decide whether the friend info is visible.
        /// </summary>
        public enum State
        {
            Self,
            Friend,
            Stranger,
        }

        GameObject btn_close;

        UISprite sprite_title;
        DetailBaseRelation detail_base;
        DetailRankRelation detail_rank;
        DetailFriendRelation detail_friend;
        DetailButtonRelation detail_button;
        WolfPlayerDetail detail_player;

        /// <summary>
        /// Slot indices 0 to 5 must match the prefab layout. Slot 5 is optional, so detail_button
        /// stays null when it is missing, and SetFriendButton checks for that.
        /// </summary>
        public UserDetailRelation(RelationLink link) : base(link)
        {
            btn_close = link.GetLinkObject(0);
            sprite_title = link.GetLinkComponent<UISprite>(1);

            detail_base = new DetailBaseRelation(link.GetLinkList(2));
            detail_rank = new DetailRankRelation(link.GetLinkList(3));
            detail_friend = new DetailFriendRelation(link.GetLinkList(4));

            var btn = link.GetLinkObject(5);
            if (btn != null)
            {
                detail_button = new DetailButtonRelation(btn.GetComponent<RelationLink>());
                detail_button.SetEventDelegate<EventInter>(OnInterEvent);
            }

            UITool.RegistClickFun(btn_close, OnClose);
            detail_base.SetEventDelegate<EventInter>(OnInterEvent);
            detail_friend.SetEventDelegate<EventInter>(OnInterEvent);
            detail_rank.SetEventDelegate<EventInter>(OnInterEvent);
        }

        void OnClose(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// Close hides the panel without raising any public Event, so listeners get no notice of a
        /// close. Every other case forwards the matching Event.
        /// </summary>
        void OnInterEvent(EventInter evt, params object[] objs)
        {
            switch (evt)
            {
                case EventInter.Close:
                    Hide();
                    break;
                case EventInter.Modify_Icon:
                    CallEvent(Event.Modify_Icon);
                    break;
                case EventInter.Diamond:
                    CallEvent(Event.Diamond);
                    break;
                case EventInter.Friend_Add:
                    CallEvent(Event.Friend, detail_player);
                    break;
                case EventInter.Modify:
					Debug.Log("On Modify:"+detail_player);
                    CallEvent(Event.Modify, detail_player);
                    break;
                case EventInter.Charm:
                    CallEvent(Event.Charm, detail_player);
                    break;
                case EventInter.Friend_Invite:
                    CallEvent(Event.Friend_Invite, detail_player);
                    break;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// The panel is shown before its sections are filled. The record is kept so that later
        /// button events pass it on and the OnModify* methods can edit it. State only affects the
        /// friend section.
        /// </summary>
        internal void ShowUserInfo(WolfPlayerDetail detail_player, State state)
        {
            Show();

            this.detail_player = detail_player;
            detail_base.SetUser(detail_player);
            detail_friend.SetFriend(detail_player.friend_info, detail_player.look_permission, state);
            detail_rank.SetRank(detail_player.rank_info, detail_player.credit);
        }

        internal void SetFriendButton(bool isFriend)
        {
            if (detail_button != null)
            {
                detail_button.SetFriendButton(isFriend);
            }
        }

        /// <summary>
        /// Edits the stored record rather than a copy, then redraws the base section from it. This
        /// needs an earlier ShowUserInfo, or detail_player is null.
        /// </summary>
        internal void OnModifyNick(string p)
        {
            detail_player.player_info.nickname = p;

            detail_base.SetUser(detail_player);
        }

        /// <summary>
        /// Stores the new friend info and redraws with permission All and State.Self, so the
        /// section is always shown whatever the player's permission was.
        /// </summary>
        internal void OnModifyFriend(MakeFriendInfo friendInfo)
        {
            detail_player.friend_info = friendInfo;

            //自己信息
            detail_friend.SetFriend(friendInfo, WolfPlayerDetail.FriendPermission.All, State.Self);
        }

        /// <summary>
        /// Same pattern as OnModifyNick: update the stored record, then redraw the whole base
        /// section.
        /// </summary>
        internal void OnModifyTitle(int p)
        {
            detail_player.playertitle = p;

            detail_base.SetUser(detail_player);
        }

        /// <summary>
        /// Only the avatar changes; detail_player is left as it was, so a later SetUser redraw uses
        /// player_info.head again.
        /// </summary>
        internal void SetUserIcon(string head)
        {
            detail_base.SetUserIcon(head);
        }
        internal void SetTexture(Texture texture)
        {
            detail_base.SetTexture(texture);
        }


        /// <summary>
        /// One row of the rank section showing a single role's icon, game count and win rate.
        /// </summary>
        class IdentifyRankRelation : RelationView
        {
            UISprite sprite_identify;
            UILabel label_rate;
            UILabel label_count;

            public IdentifyRankRelation(RelationLink link) : base(link)
            {
                sprite_identify = link.GetLinkComponent<UISprite>(0);
                label_rate = link.GetLinkComponent<UILabel>(1);
                label_count = link.GetLinkComponent<UILabel>(2);
            }

            /// <summary>
            /// The icon comes from data.role, while the count and rate depend on the match type
            /// currently chosen in the filter.
            /// </summary>
            internal void SetData(RankInfo.Data data, RankInfo.Type type)
            {
                AtlasDictionary.SetSprite(sprite_identify, WolfResTool.GetSpriteIdentify(data.role));
                UITool.SetText(label_count, string.Format("场次 :  {0}", data.GetTotal(type)));
                UITool.SetText(label_rate, string.Format("胜率 :  {0}%", data.GetWinRate(type)));
            }
        }

        class DetailBaseRelation : RelationView
        {
            UserInfoRelation user_info;
            UILabel label_level;
            UILabel label_exp;
            UILabel label_title;
            UILabel label_crew;
            UILabel label_charm;

            GameObject btn_modify_info;
            GameObject btn_charm;
            GameObject btn_add_diamond;
            GameObject btn_modify_icon;

            /// <summary>
            /// Slots 0 to 9: the user-info block, five labels, then four buttons. Each button is
            /// wired to a handler that raises an EventInter value.
            /// </summary>
            public DetailBaseRelation(RelationLink link) : base(link)
            {
                user_info = new UserInfoRelation(link.GetLinkList(0));
                label_level = link.GetLinkComponent<UILabel>(1);
                label_exp = link.GetLinkComponent<UILabel>(2);
                label_title = link.GetLinkComponent<UILabel>(3);
                label_crew = link.GetLinkComponent<UILabel>(4);
                label_charm = link.GetLinkComponent<UILabel>(5);
                btn_modify_info = link.GetLinkObject(6);
                btn_charm = link.GetLinkObject(7);
                btn_add_diamond = link.GetLinkObject(8);
                btn_modify_icon = link.GetLinkObject(9);

                UITool.RegistClickFun(btn_modify_info, OnModify);
                UITool.RegistClickFun(btn_charm, OnCharm);
                UITool.RegistClickFun(btn_add_diamond, OnDiamond);
                UITool.RegistClickFun(btn_modify_icon, OnModiftIcon);
            }

            /// <summary>
            /// Each click handler raises its internal event first and then plays the shared click
            /// sound.
            /// </summary>
            void OnModiftIcon(GameObject go)
            {
                CallEvent(EventInter.Modify_Icon);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            void OnDiamond(GameObject go)
            {
                CallEvent(EventInter.Diamond);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            void OnCharm(GameObject go)
            {
                CallEvent(EventInter.Charm);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            void OnModify(GameObject go)
            {
                CallEvent(EventInter.Modify);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            /// <summary>
            /// Redraws every base field from the record, so the nickname, title and avatar updates
            /// all go through here.
            /// </summary>
            internal void SetUser(WolfPlayerDetail detail)
            {
                user_info.SetAvatar(detail.player_info.head);
                user_info.SetName(detail.player_info.nickname, -1);
                user_info.SetID(string.Format("[ffff92]ID:[-]{0}", detail.display_id));
                user_info.SetMoney(detail.diamond);

                UITool.SetText(label_level, string.Format("{0}", detail.grade));
                UITool.SetText(label_charm, detail.charm.ToString());

                // Shows "avg/gap" only when the gap is positive. For example, 120 and 500 give
                // "120/500"; a gap of 0 or less gives "-/-".
                string exp = detail.gapExperence > 0 ? detail.avgExperence + "/" + detail.gapExperence : "-/-";
                UITool.SetText(label_exp, string.Format("[ffff92]经验值:[-] {0}", exp));
                // A null or empty laborname falls back to the fixed placeholder text.
                UITool.SetText(label_crew, string.Format("[ffff92]公会:[-] [00e4ff]{0}[-]",
                    string.IsNullOrEmpty(detail.laborname) ? "未加入" : detail.laborname));

                UITool.SetText(label_title, string.Format("[ffff92]称号:[-] {0}", WolfTextInfo.GetTitle(detail.playertitle)));
            }

            internal void SetUserIcon(string head)
            {
                user_info.SetAvatar(head);
            }

            internal void SetTexture(Texture texture)
            {
                user_info.SetTexture(texture);
            }
        }

        class DetailRankRelation : RelationView
        {
            PoplistSelection pop_filter;
            UILabel label_win_fail;
            UILabel label_win_rate;

            GameObject btn_prev;
            GameObject btn_next;

            Transform identify_root;
            UILabel label_credit;

            UIScrollView scroll;
            UIGrid grid;

            IdentifyRankRelation[] identify_ranks;

            RankInfo.Type type;
            RankInfo rank_info;

            int curr_role_index;

            public DetailRankRelation(RelationLink link) : base(link)
            {
                UIPopupList pop_rank_item = link.GetLinkComponent<UIPopupList>(0);

                label_win_fail = link.GetLinkComponent<UILabel>(1);
                label_win_rate = link.GetLinkComponent<UILabel>(2);

                btn_prev = link.GetLinkObject(3);
                btn_next = link.GetLinkObject(4);

                identify_root = link.GetLinkComponent<Transform>(5);
                GameObject identify_rank_item = link.GetLinkObject(6);
                label_credit = link.GetLinkComponent<UILabel>(7);

                scroll = link.GetLinkComponent<UIScrollView>(8);
                grid = link.GetLinkComponent<UIGrid>(9);


                // Always six rows. UpdateRank reads role_infos[0] to role_infos[5], so every
                // RankInfo must hold at least six role entries.
                identify_ranks = new IdentifyRankRelation[6];

                Vector3 pos = identify_root.localPosition;

                // Spacing that spreads six points evenly from pos.x to -pos.x. For example, pos.x
                // = -250 gives 500 / 5 = 100, which yields -250, -150, ..., 250.
                float dis = -pos.x * 2f / (identify_ranks.Length - 1);
                float y = pos.y;


                for (int i = 0; i < identify_ranks.Length; i++)
                {
                    var instance = UnityEngine.Object.Instantiate<GameObject>(identify_rank_item);
                    var rank_item = new IdentifyRankRelation(instance.GetComponent<RelationLink>());
                    Vector3 p = new Vector3(pos.x + dis * i, y, 0f);
                    // The second argument is true only for the sixth row, so the grid's extra
                    // handling runs once, after all the rows are in place.
                    grid.AddChild(instance.transform, i == (identify_ranks.Length - 1));
                    // Sets the scale to one after the grid parents the new instance.
                    instance.transform.localScale = Vector3.one;
                    identify_ranks[i] = rank_item;
                }

                // Runs after all six rows are added, so the scroll view and grid are laid out with
                // the full contents.
                UITool.ResetGrid(scroll, grid);

                pop_filter = new PoplistSelection(pop_rank_item);

                // When the flag is true, only the first filter item is offered, so the selected
                // index, and with it the type, can only be 0.
                bool verify = DataManager.Get<bool>("verify_version");
                if (!verify)
                {
                    pop_filter.SetItems("全部比赛", "排位赛", "匹配赛");
                }
                else
                {
                    pop_filter.SetItems("全部比赛");
                }
				
				

                pop_filter.SetDelegate(OnPopSelect);
            }

            /// <summary>
            /// The popup index is cast straight to RankInfo.Type, so the order of the filter items
            /// must match the enum's order.
            /// </summary>
            void OnPopSelect(int index)
            {
                type = (RankInfo.Type)index;

                UpdateRank();
            }

            /// <summary>
            /// The filter type is kept between calls, so a newly shown player opens with whichever
            /// filter was last chosen.
            /// </summary>
            internal void SetRank(RankInfo rank_info, int credit)
            {
                this.rank_info = rank_info;

                UpdateRank();

                UITool.SetText(label_credit, credit.ToString());
            }

            /// <summary>
            /// Needs rank_info to be set. A filter change before the first SetRank would read a
            /// null reference.
            /// </summary>
            void UpdateRank()
            {
                var all = rank_info.all;

                UITool.SetText(label_win_fail, string.Format("[ffff92]{0}胜[-]  {1}败", all.GetWin(type), all.GetFail(type)));
                UITool.SetText(label_win_rate, string.Format("{0}%", all.GetWinRate(type)));

                for (int j = 0; j < identify_ranks.Length; j++)
                {
                    // Row j always shows role_infos[j]; the mapping is one to one.
                    int role_index = j;
                    identify_ranks[j].SetData(rank_info.role_infos[role_index], type);
                }
            }
        }

        class DetailFriendRelation : RelationView
        {
            UILabel label_find;
            UILabel label_identify;
            UILabel label_area;
            UILabel label_time;
            UILabel label_desc;
            UILabel label_tag;
            GameObject btn_modify;
            Transform root_pression;
            UILabel label_hide;

            public DetailFriendRelation(RelationLink link) : base(link)
            {
                label_find = link.GetLinkComponent<UILabel>(0);
                label_identify = link.GetLinkComponent<UILabel>(1);
                label_area = link.GetLinkComponent<UILabel>(2);
                label_time = link.GetLinkComponent<UILabel>(3);
                label_desc = link.GetLinkComponent<UILabel>(4);
                label_tag = link.GetLinkComponent<UILabel>(5);
                btn_modify = link.GetLinkObject(6);

                // The permission root and the hide label may be absent from the prefab; HideFriend
                // and ShowFriend check both for null.
                root_pression = link.GetLinkComponent<Transform>(7);
                label_hide = link.GetLinkComponent<UILabel>(8);

                UITool.RegistClickFun(btn_modify, OnModify);
            }

            void OnModify(GameObject go)
            {
                CallEvent(EventInter.Modify);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            /// <summary>
            /// All shows the info to everyone, Friend shows it only to the player themself or a
            /// friend, and None shows it only to the player themself. Any other permission value
            /// leaves the section as it was.
            /// </summary>
            internal void SetFriend(MakeFriendInfo friend_info, WolfPlayerDetail.FriendPermission pm, State state)
            {
                switch (pm)
                {
                    case WolfPlayerDetail.FriendPermission.All:
                        ShowFriend(friend_info);
                        break;
                    case WolfPlayerDetail.FriendPermission.Friend:
                        if (state == State.Self || state == State.Friend)
                        {
                            ShowFriend(friend_info);
                        }
                        else
                        {
                            HideFriend("加为好友才可查看该玩家交友信息");
                        }
                        break;
                    case WolfPlayerDetail.FriendPermission.None:
                        if (state == State.Self)
                        {
                            ShowFriend(friend_info);
                        }
                        else
                        {
                            HideFriend("无法查看该玩家的交友信息");
                        }
                        break;
                }
            }

            /// <summary>
            /// Swaps the permission area for a single message label that holds the given reason.
            /// </summary>
            void HideFriend(string p)
            {
                if (root_pression != null)
                {
                    root_pression.gameObject.SetActive(false);
                }

                if (label_hide != null)
                {
                    label_hide.gameObject.SetActive(true);
                    UITool.SetText(label_hide, p);
                }
            }

            /// <summary>
            /// Reverses HideFriend, then fills each label. An empty or null desc falls back to a
            /// fixed placeholder.
            /// </summary>
            void ShowFriend(MakeFriendInfo friend_info)
            {
                if (root_pression != null)
                {
                    root_pression.gameObject.SetActive(true);
                }

                if (label_hide != null)
                {
                    label_hide.gameObject.SetActive(false);
                }

                UITool.SetText(label_find, string.Format("[ffff92]我想找  :[-] {0}", friend_info.find));
                UITool.SetText(label_area, string.Format("[ffff92]所在地区  :[-] {0},{1}", friend_info.area_1, friend_info.area_2));
                UITool.SetText(label_identify, string.Format("[ffff92]擅长身份  :[-] {0},{1}", friend_info.role_1, friend_info.role_2));
                UITool.SetText(label_time, string.Format("[ffff92]常在时段  :[-] {0}", friend_info.time));
                UITool.SetText(label_desc, !string.IsNullOrEmpty(friend_info.desc) ? friend_info.desc : "这个人很懒什么都没留下");
                UITool.SetText(label_tag, string.Format("[ffff92]我的标签 :[-] {0}", friend_info.tags));
            }
        }
        class DetailButtonRelation : RelationView
        {
            GameObject btn_add_friend;
            GameObject btn_close;
            GameObject btn_invite_friend;

            /// <summary>
            /// Starts in the not-friend layout: the add button is shown and the invite button is
            /// hidden until SetFriendButton is called.
            /// </summary>
            public DetailButtonRelation(RelationLink link) : base(link)
            {
                btn_add_friend = link.GetLinkObject(0);
                btn_close = link.GetLinkObject(1);
                btn_invite_friend = link.GetLinkObject(2);

                UITool.RegistClickFun(btn_add_friend, OnAddFriend);
                UITool.RegistClickFun(btn_close, OnClose);
                UITool.RegistClickFun(btn_invite_friend, OnInviteFriend);

                SetFriendButton(false);
            }


            /// <summary>
            /// Exactly one of the two buttons is active at a time. Unity's bool test on a
            /// GameObject skips a missing or destroyed button.
            /// </summary>
            public void SetFriendButton(bool isFriend)
            {
                if (btn_add_friend)
                {
                    btn_add_friend.gameObject.SetActive(!isFriend);
                }
                if (btn_invite_friend)
                {
                    btn_invite_friend.gameObject.SetActive(isFriend);
                }
            }

            void OnAddFriend(GameObject go)
            {
                CallEvent(EventInter.Friend_Add);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);

            }

            /// <summary>
            /// Raises Close, which the parent handles by hiding the whole panel.
            /// </summary>
            void OnClose(GameObject go)
            {
                CallEvent(EventInter.Close);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);

            }

            void OnInviteFriend(GameObject go)
            {
                CallEvent(EventInter.Friend_Invite);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);

            }
        }
    }
}
