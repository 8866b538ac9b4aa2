/*
 * Drives a friends panel with three tabs: my friends, new friend requests and friend
 * notifications. Button clicks, and a drag that ends at the list bottom, raise Event values
 * through CallEvent with paging arguments. The outer code answers by calling UpdateFriendList,
 * UpdateFriendNotify or OnDeleteNotify with the fetched rows. Row views come from two ObjectPools
 * and are parked under the deactive transform while idle. Row clicks come back as InterEvent
 * through OnInterEvent, which moves the selection in the list model that owns the rows, and
 * friend_type records which tab the last data belonged to.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.priroria.relation;
using com.brabenor.tool;
using com.brabenor.ui;

namespace com.telsaren.wolf.lobbyui
{
    public class FriendListRelation : RelationView
    {
        /// <summary>
        /// Raised to listeners of this view, and the arguments differ per value: MyFriend and
        /// NewFriend pass a page number and a row count, FriendNotify passes an offset and a page
        /// size, Agreed, Repulse and Delete pass a user id, and DeleteNotify and ReadNotify pass a
        /// notice id.
        /// </summary>
        public enum Event
        {
            Read,
            MyFriend,
            NewFriend,
            Agreed,
            Repulse,
            Delete,
            Modify,
            FriendNotify,
            DeleteNotify,
            ReadNotify,
        }

        /// <summary>
        /// Raised by row views and handled in OnInterEvent. Read and Select carry a user id, and
        /// Select_Notify carries the FriendNotify record itself.
        /// </summary>
        public enum InterEvent
        {
            Read,
            Select,
            Select_Notify,
        }

        /// <summary>
        /// Tab the panel is showing. It is stored in friend_type and passed to SetButtonActive and
        /// SetTitleButtonActive.
        /// </summary>
        public enum FriendListType
        {
            MyFriend,
            NewFriend,
            FriendNotify,
        }
        private int myfriend_page_size = 10;
        private int newFrien_page_size = 10;
        /// <summary>
        /// Friend lists are always re-requested from page 1 with a growing row count, not fetched
        /// page by page. This constant is that fixed page number.
        /// </summary>
        private const int curr_pageNo = 1;
        /// <summary>
        /// Base page size handed to all three list models in the constructor.
        /// </summary>
        private const int page_zie = 10;
        private GameObject btn_close;
        private GameObject btn_myfriend;
        private GameObject btn_newfrien;
        private GameObject btn_agreed;
        private GameObject btn_repulse;
        private GameObject btn_delete;
        private GameObject btn_modify;
        private GameObject btn_back;
        private GameObject btn_friend_notify;
        private RelationLink prefab_friend_notify;
        private GameObject btn_delete_nofity;

        private UILabel label_onlinenum;
        private RelationLink prefab_friend;
        private UIScrollView scroll;
        private UIGrid grid;

        private GameObject go_notice_request;
        private GameObject go_notice_message;

        /// <summary>
        /// Hidden holder for idle rows. Pooled rows are parented here when created or recycled,
        /// which takes them out of the grid.
        /// </summary>
        private Transform deactive;

        /// <summary>
        /// Tab of the most recently applied data. UpdateFriendList, UpdateFriendNotify and InitData
        /// set it. Drag paging, SetFriendState and SetOnlineLabel read it to pick a list.
        /// </summary>
        private FriendListType friend_type;
        private FriendList myFriend_list;
        private FriendList newFriend_list;
        private FriendNotifyList friend_notify_list;

        /// <summary>
        /// Every friend tab shares friend_pool. Notification rows use their own pool because they
        /// are built from a different prefab.
        /// </summary>
        private ObjectPool<FriendRelaion> friend_pool;
        private ObjectPool<FriendNotifyRelaion> friend_notify_pool;

        /// <summary>
        /// Binds widgets by their index in the link, so slots 0 to 17 must match the prefab's link
        /// order. Then it wires the click handlers and the drag callback, and builds the three list
        /// models and the two pools.
        /// </summary>
        public FriendListRelation(RelationLink link)
            : base(link)
        {
            btn_close = link.GetLinkObject(0);
            btn_myfriend = link.GetLinkObject(1);
            btn_newfrien = link.GetLinkObject(2);
            btn_agreed = link.GetLinkObject(3);
            btn_repulse = link.GetLinkObject(4);
            prefab_friend = link.GetLinkObject(5).GetComponent<RelationLink>();
            label_onlinenum = link.GetLinkComponent<UILabel>(6);
            scroll = link.GetLinkComponent<UIScrollView>(7);
            grid = link.GetLinkComponent<UIGrid>(8);
            deactive = link.GetLinkObject(9).transform;
            btn_delete = link.GetLinkObject(10);
            btn_modify = link.GetLinkObject(11);
            btn_back = link.GetLinkObject(12);
            btn_friend_notify = link.GetLinkObject(13);
            // Unlike the other slots, slot 14 is read with GetLinkList. It becomes the prefab that
            // OnCreateNotify instantiates.
            prefab_friend_notify = link.GetLinkList(14);
            btn_delete_nofity = link.GetLinkObject(15);
            go_notice_request = link.GetLinkObject(16);
            go_notice_message = link.GetLinkObject(17);

            UITool.RegistClickFun(btn_close, OnCloseClick);
            UITool.RegistClickFun(btn_myfriend, OnMyFriendClick);
            UITool.RegistClickFun(btn_friend_notify, OnFriendNotifyClick);
            UITool.RegistClickFun(btn_newfrien, OnNewFriendClick);
            UITool.RegistClickFun(btn_agreed, OnAgreedClick);
            UITool.RegistClickFun(btn_repulse, OnRepulseClick);
            UITool.RegistClickFun(btn_repulse, OnRepulseClick);
            UITool.RegistClickFun(btn_delete, OnDeleteClick);
            UITool.RegistClickFun(btn_modify, OnModifyClick);
            UITool.RegistClickFun(btn_back, OnCloseClick);
            UITool.RegistClickFun(btn_delete_nofity, OnDeleteNotifyClick);
            scroll.onDragFinished = onDragFinished;

            // These strings are the title prefixes that SetOnlineLabel puts before the count text
            // for each friend tab.
            myFriend_list = new FriendList(page_zie, "[FDFF91FF]在线好友:[-]");
            newFriend_list = new FriendList(page_zie, "[FDFF91FF]新朋友:[-]");
            friend_notify_list = new FriendNotifyList(page_zie);

            // Each pool receives its own create, activate, deactivate and destroy callbacks,
            // defined below.
            friend_pool = new ObjectPool<FriendRelaion>(3, 20, OnCreate, OnActive, OnDeactive, OnDestroy);
            friend_notify_pool = new ObjectPool<FriendNotifyRelaion>(3, 20, OnCreateNotify, OnActiveNotify, OnDeactiveNotify, OnDestroyNotify);
        }

        /// <summary>
        /// Raises DeleteNotify only when a notification is selected. The row itself is removed
        /// later, when the outer code calls OnDeleteNotify.
        /// </summary>
        private void OnDeleteNotifyClick(GameObject go)
        {
            FriendNotify info =friend_notify_list.GetCurrSelectNotify();
            if (info != null)
            {
                CallEvent(Event.DeleteNotify, info.notice_id);
            }
        }

        /// <summary>
        /// Recycles all rows and clears the notification model, so GetOffset returns 0 and the
        /// request starts from the first notification. friend_type is not changed here. It switches
        /// in UpdateFriendNotify when data arrives.
        /// </summary>
        private void OnFriendNotifyClick(GameObject go)
        {
            friend_pool.RecycleAll();
            friend_notify_pool.RecycleAll();
            UITool.ResetGrid(scroll, grid);
            friend_notify_list.Clear();

            CallEvent(Event.FriendNotify, friend_notify_list.GetOffset(), friend_notify_list.GetPageSize());
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// Runs when a scroll drag ends. More rows are requested only when the constrain offset
        /// computed at bounds.min has no vertical part. Friend tabs re-request page 1 with the
        /// larger count from GetNextPageSize. The notification tab asks for page_size more rows,
        /// starting after the ones already held.
        /// </summary>
        private void onDragFinished()
        {
            Vector3 offset = scroll.panel.CalculateConstrainOffset(scroll.bounds.min, scroll.bounds.min);
            if (offset.y == 0)
            {
                switch (friend_type)
                {
                    case FriendListType.MyFriend:
                        // This returns false once the rows shown equal the server total, which
                        // stops further requests for that tab.
                        if (myFriend_list.UpdateNextPageFriendInfo())
                        {
                            CallEvent(Event.MyFriend, curr_pageNo, myFriend_list.GetNextPageSize());
                            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
                        }
                        break;
                    case FriendListType.NewFriend:
                        if (newFriend_list.UpdateNextPageFriendInfo())
                        {
                            CallEvent(Event.NewFriend, curr_pageNo, newFriend_list.GetNextPageSize());
                            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
                        }
                        break;
                    case FriendListType.FriendNotify:
                        // end is set when a reply is shorter than page_size, so dragging after a
                        // short page sends nothing.
                        if (friend_notify_list.HasNext())
                        {
                            CallEvent(Event.FriendNotify, friend_notify_list.GetOffset(), friend_notify_list.GetPageSize());
                            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Instantiates the friend row prefab, wraps it in FriendRelaion and parks it under
        /// deactive until the pool spawns it.
        /// </summary>
        private FriendRelaion OnCreate()
        {
            RelationLink link = UnityEngine.Object.Instantiate(prefab_friend) as RelationLink;
            FriendRelaion friend = new FriendRelaion(link);
            friend.GetGameObject().transform.parent = deactive;
            return friend;
        }

        private void OnActive(FriendRelaion friend)
        {
            friend.GetGameObject().SetActive(true);
        }

        /// <summary>
        /// Deactivating the row and moving it under deactive drops it from the grid, so the next
        /// grid reset no longer lays it out.
        /// </summary>
        private void OnDeactive(FriendRelaion friend)
        {
            friend.GetGameObject().SetActive(false);
            friend.GetGameObject().transform.parent = deactive;
        }

        /// <summary>
        /// Unity's overloaded == treats an already destroyed GameObject as null, so this check
        /// skips such rows.
        /// </summary>
        private void OnDestroy(FriendRelaion friend)
        {
            GameObject go = friend.GetGameObject();
            if (go != null)
            {
                UnityEngine.Object.Destroy(go);
            }
        }


        /// <summary>
        /// Same lifecycle as the friend row callbacks above, applied to notification rows built
        /// from prefab_friend_notify.
        /// </summary>
        private FriendNotifyRelaion OnCreateNotify()
        {
            RelationLink link = UnityEngine.Object.Instantiate(prefab_friend_notify) as RelationLink;
            FriendNotifyRelaion friend = new FriendNotifyRelaion(link);
            friend.GetGameObject().transform.parent = deactive;
            return friend;
        }

        private void OnActiveNotify(FriendNotifyRelaion friend)
        {
            friend.GetGameObject().SetActive(true);
        }

        private void OnDeactiveNotify(FriendNotifyRelaion friend)
        {
            friend.GetGameObject().SetActive(false);
            friend.GetGameObject().transform.parent = deactive;
        }

        private void OnDestroyNotify(FriendNotifyRelaion friend)
        {
            GameObject go = friend.GetGameObject();
            if (go != null)
            {
                UnityEngine.Object.Destroy(go);
            }
        }


        /// <summary>
        /// The close button and the back button both call this handler.
        /// </summary>
        private void OnCloseClick(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// Clears every row and re-requests page 1 with the current page size, so a reload keeps
        /// the grown size. For example, after a 10-row reply curr_page_size is 20 and 20 rows are
        /// asked for. ShowFriendList and RefreshFriendList also call this with null.
        /// </summary>
        private void OnMyFriendClick(GameObject go)
        {
            friend_pool.RecycleAll();
            friend_notify_pool.RecycleAll();
            UITool.ResetGrid(scroll, grid);
            CallEvent(Event.MyFriend, curr_pageNo, myFriend_list.GetCurrPageSize());
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// Mirrors OnMyFriendClick for the new-request tab, using newFriend_list's page size.
        /// </summary>
        private void OnNewFriendClick(GameObject go)
        {
            friend_pool.RecycleAll();
            friend_notify_pool.RecycleAll();
            UITool.ResetGrid(scroll, grid);

            CallEvent(Event.NewFriend, curr_pageNo, newFriend_list.GetCurrPageSize());
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// Sends the selected request's user id, or an empty string when nothing is selected.
        /// UpdateFriendList shows this button only while a selection exists.
        /// </summary>
        private void OnAgreedClick(GameObject go)
        {
            CallEvent(Event.Agreed, newFriend_list.GetCurrSelectUerId());
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnRepulseClick(GameObject go)
        {
            CallEvent(Event.Repulse, newFriend_list.GetCurrSelectUerId());
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// With a selected friend, it opens a confirmation box that shows the friend's nickname.
        /// Otherwise it shows a hint. The Delete event itself is raised later, in DeleteCallBack.
        /// </summary>
        private void OnDeleteClick(GameObject go)
        {
            if (myFriend_list.GetCurrSelectFriend() != null)
                MessageTool.SelectBox(string.Format("确定从好友中把{0}删除吗？", myFriend_list.GetCurrSelectFriend().nickname), new SelectMessageBoxRelation.Callback(DeleteCallBack), true);
            else MessageTool.Hint("请先选择一名朋友");
        }

        /// <summary>
        /// The box is destroyed whatever the answer. b is true on confirmation, and then the
        /// selected user id is read at that moment and sent with Delete.
        /// </summary>
        private void DeleteCallBack(SelectMessageBoxRelation box, bool b, params object[] objs)
        {
            box.Destroy();
            if (b)
            {
                CallEvent(Event.Delete, myFriend_list.GetCurrSelectUerId());
            }
        }

        /// <summary>
        /// Modify is raised with no arguments.
        /// </summary>
        private void OnModifyClick(GameObject go)
        {
            CallEvent(Event.Modify);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// Read forwards the user id to the outer Read event. Select moves the highlight in the
        /// list of the current tab. Select_Notify first reports an unread notification as read,
        /// then moves the notification highlight and enables the delete-notification button.
        /// </summary>
        private void OnInterEvent(InterEvent evt, params object[] objs)
        {
            switch (evt)
            {

                case InterEvent.Read:
                    CallEvent(Event.Read, objs[0]);
                    break;
                case InterEvent.Select:
                    SetFriendState((string)objs[0], true);
                    break;
                case InterEvent.Select_Notify:
                    FriendNotify info = (FriendNotify)objs[0];
                    if (info.state == FriendNotify.State.Unreaded)
                    {
                        CallEvent(Event.ReadNotify, info.notice_id);
                    }
                    friend_notify_list.SetFriendState(info, true);
                    UITool.SetButtonState(btn_delete_nofity, info != null);
                    break;
            }
        }


        /// <summary>
        /// Applies a reply for a friend tab. All friend rows are recycled first because
        /// UpateFriendList spawns a fresh row for every record. The tab buttons are updated next.
        /// The action buttons are shown only when the list still holds a selection. A FriendNotify
        /// type recycles the rows and updates the tabs, but no list is rebuilt.
        /// </summary>
        internal void UpdateFriendList(FriendInfo[] friend_info, int total, FriendListType type)
        {
            friend_type = type;
            friend_pool.RecycleAll();
            SetTitleButtonActive(friend_type);
            switch (type)
            {
                case FriendListType.MyFriend:
                    myFriend_list.UpateFriendList(friend_info, friend_pool, scroll, grid, total,OnInterEvent);
                    if (!string.IsNullOrEmpty(myFriend_list.GetCurrSelectUerId()))
                       SetButtonActive(true, type);
                    else SetButtonActive(false, type); 
                    break;
                case FriendListType.NewFriend:
                    newFriend_list.UpateFriendList(friend_info, friend_pool, scroll, grid, total, OnInterEvent);
                    if (!string.IsNullOrEmpty(newFriend_list.GetCurrSelectUerId()))
                        SetButtonActive(true, type);
                    else SetButtonActive(false, type); 
                    break;
            }
        }


        /// <summary>
        /// Re-requests the given friend tab from page 1. FriendNotify has no case here, so it does
        /// nothing.
        /// </summary>
        internal void RefreshFriendList(FriendListType type)
        {
            switch (type)
            {
                case FriendListType.MyFriend:
                    OnMyFriendClick(null);
                    break;
                case FriendListType.NewFriend:
                    OnNewFriendClick(null);
                    break;
            }
        }

        /// <summary>
        /// Opens the panel: Show, then reset to the my-friends tab with the action buttons hidden
        /// and the label at "0/0", then request the first page.
        /// </summary>
        internal void ShowFriendList()
        {
            Show();
            InitData();
            OnMyFriendClick(null);
        }

        /// <summary>
        /// Routes the selection to newFriend_list only while the new-request tab is current.
        /// Otherwise, including on the notification tab, it goes to myFriend_list.
        /// </summary>
        internal void SetFriendState(string user_id, bool select)
        {
            FriendList friend_list = myFriend_list;
            if (friend_type == FriendListType.NewFriend)
            {
                friend_list = newFriend_list;
            }
            friend_list.SetFriendState(user_id, select);
        }

        /// <summary>
        /// Each tab owns its own buttons: delete for my friends, agreed and repulse for new
        /// requests, and delete-notification for notifications. active toggles that tab's buttons,
        /// and every other tab's buttons are hidden. The if checks use Unity's bool conversion to
        /// skip missing objects.
        /// </summary>
        internal void SetButtonActive(bool active, FriendListType type)
        {
            switch (type)
            {
                case FriendListType.MyFriend:
                    if (btn_delete)
                        btn_delete.SetActive(active);
                    if (btn_agreed)
                        btn_agreed.SetActive(false);
                    if (btn_repulse)
                        btn_repulse.SetActive(false);
                    if (btn_delete_nofity)
                        btn_delete_nofity.SetActive(false);
                    break;
                case FriendListType.NewFriend:
                    if (btn_delete)
                        btn_delete.SetActive(false);
                    if (btn_agreed)
                        btn_agreed.SetActive(active);
                    if (btn_repulse)
                        btn_repulse.SetActive(active);
                    if (btn_delete_nofity)
                        btn_delete_nofity.SetActive(false);
                    break;
                case FriendListType.FriendNotify:
                    if (btn_delete)
                        btn_delete.SetActive(false);
                    if (btn_agreed)
                        btn_agreed.SetActive(false);
                    if (btn_repulse)
                        btn_repulse.SetActive(false);
                    if (btn_delete_nofity)
                        btn_delete_nofity.SetActive(active);
                    break;
            }
        }

        /// <summary>
        /// Passes false for the current tab's button and true for the others. UserInfoSelect uses
        /// the same inverted flag for selected rows.
        /// </summary>
        private void SetTitleButtonActive(FriendListType type)
        {
            UITool.SetButtonState(btn_myfriend, !(type == FriendListType.MyFriend));
            UITool.SetButtonState(btn_newfrien, !(type == FriendListType.NewFriend));
            UITool.SetButtonState(btn_friend_notify, !(type == FriendListType.FriendNotify));
        }

        /// <summary>
        /// Resets only the view state, not the list models, so their selection and grown page size
        /// carry over into the next open.
        /// </summary>
        private void InitData()
        {
            friend_type = FriendListType.MyFriend;
            SetTitleButtonActive(friend_type);
            SetButtonActive(false, friend_type);
            SetOnlineLabel("0/0");
            friend_pool.RecycleAll();
        }

        internal FriendListType GetCurrFriendType()
        {
            return friend_type;
        }

        /// <summary>
        /// The title comes from myFriend_list on the my-friends tab and from newFriend_list on any
        /// other tab, notification tab included. Empty text hides the label.
        /// </summary>
        internal void SetOnlineLabel(string text)
        {
            if (label_onlinenum && !string.IsNullOrEmpty(text))
            {
                label_onlinenum.gameObject.SetActive(true);
                string title = GetCurrFriendType() == FriendListType.MyFriend ? myFriend_list.GetOnlineNumTitile() : newFriend_list.GetOnlineNumTitile();
                UITool.SetText(label_onlinenum, title + text);
            }
            else
            {
                label_onlinenum.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Reads the "list" entry of the reply and builds one FriendNotify per element. Unlike the
        /// friend tabs, rows are appended: only friend_pool is recycled here, and FriendNotifyList
        /// keeps its earlier rows, so a second page lands after the first. Starting over happens in
        /// OnFriendNotifyClick.
        /// </summary>
        internal void UpdateFriendNotify(IDictionary dic)
        {
            friend_type = FriendListType.FriendNotify;
            friend_pool.RecycleAll();
            SetTitleButtonActive(friend_type);
            IList list = CollectionTool.GetValue<IList>(dic, "list");
            FriendNotify[] info = new FriendNotify[list.Count];
            for (int i = 0; i < info.Length; i++)
            {
                info[i] = new FriendNotify(CollectionTool.GetValue<IDictionary>(list, i));
            }
            friend_notify_list.UpateFriendList(info, friend_notify_pool, scroll, grid, OnInterEvent);
            SetButtonActive(!friend_notify_list.IsEmpty(), friend_type);
        }

        /// <summary>
        /// The reply dictionary is not read. The model drops its selected row, picks a new
        /// selection, and the delete button follows whether any rows remain.
        /// </summary>
        internal void OnDeleteNotify(IDictionary dic)
        {
            friend_notify_list.OnDelete(friend_notify_pool, grid);
            SetButtonActive(!friend_notify_list.IsEmpty(), friend_type);
        }

        /// <summary>
        /// Shows or hides the two badge objects according to the flags in the notice.
        /// </summary>
        internal void ShowNotice(NoticeInfo info)
        {
            go_notice_request.SetActive(info.new_friend_request);
            go_notice_message.SetActive(info.new_friend_notice);
        }

        /// <summary>
        /// One row in either friend tab, bound by link indexes 0 to 6. Its read and select buttons
        /// raise InterEvent through the delegate that FriendList assigns.
        /// </summary>
        public class FriendRelaion : RelationView
        {
            private UITexture tex_icon;
            private UILabel label_name;
            private UISprite online;
            private UILabel label_level;
            private FriendInfo info;
            private GameObject btn_read;
            private UILabel label_channel;
            private GameObject btn_select;
            public FriendRelaion(RelationLink link)
                : base(link)
            {
                btn_read = link.GetLinkObject(0);
                tex_icon = link.GetLinkComponent<UITexture>(1);
                label_name = link.GetLinkComponent<UILabel>(2);
                label_level = link.GetLinkComponent<UILabel>(3);
                online = link.GetLinkComponent<UISprite>(4);
                label_channel = link.GetLinkComponent<UILabel>(5);
                btn_select = link.GetLinkObject(6);
                UITool.RegistClickFun(btn_read, OnReadClick);
                UITool.RegistClickFun(btn_select, OnSelect);
            }

            /// <summary>
            /// Fills the row and clears its highlight, leaving the owning list to highlight a row
            /// afterward. status picks the online or offline sprite by name, and the level label
            /// shows experence.
            /// </summary>
            public void SetFriend(FriendInfo info)
            {
                this.info = info;

                WolfResTool.SetTexture(tex_icon, info.headimg);
                UITool.SetSprite(online, info.status ? "friend_zaixian" : "friend_lixian", false);
                UITool.SetText(label_name, info.nickname);
                UITool.SetText(label_level, info.experence.ToString());
                UITool.SetText(label_channel, info.channel);
                UserInfoSelect(false);
            }

            /// <summary>
            /// Passes the negated flag, so the select button of a selected row is set with false.
            /// </summary>
            public void UserInfoSelect(bool select)
            {
                UITool.SetButtonState(btn_select, !select);
            }

            public FriendInfo GetListInfo()
            {
                return info;
            }

            private void OnSelect(GameObject go)
            {
                CallEvent(InterEvent.Select, info.user_id);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            private void OnReadClick(GameObject go)
            {
                CallEvent(InterEvent.Read, info.user_id);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }
        }

        /// <summary>
        /// Model for one friend tab. It holds the rows of the last reply, the total reported with
        /// it, the current selection and the row counts to request next.
        /// </summary>
        public class FriendList
        {
            /// <summary>
            /// Rows of the last reply, in order. It is null before the first reply and after an
            /// empty one.
            /// </summary>
            FriendRelaion[] friends;
            private int curr_page_size;
            private string title_online_num;
            int total_friend;
            private int page_size;

            /// <summary>
            /// Kept across replies as the data record, so the same user is highlighted again after
            /// a reload.
            /// </summary>
            FriendInfo curr_select_friend;
            public FriendList(int page_size, string title_online_num)
            {
                this.page_size = page_size;
                this.curr_page_size = page_size;
                this.title_online_num = title_online_num;
            }

            /// <summary>
            /// Rebuilds the row array from a reply. Rows are spawned, added to the grid and filled.
            /// The previous selection is highlighted again if its user id is present, and otherwise
            /// the first row is selected. A null or empty reply resets curr_page_size to page_size
            /// and clears the selection.
            /// </summary>
            public void UpateFriendList(FriendInfo[] friend_info, ObjectPool<FriendRelaion> friend_list,
                 UIScrollView scroll, UIGrid grid, int total_friend, EventDelegate<InterEvent> fun)
            {
                // The old array is dropped without recycling because the caller has already
                // recycled the pool.
                friends = null;
                this.total_friend = total_friend;
                if (friend_info != null && friend_info.Length > 0)
                {
                    // Grows the requested page size with the number of rows received. With
                    // page_size 10, the divisor is 10, so 10 rows give 10 + 1 * 10 =
                    // 20 and 3 rows give 10 + 0 * 10 = 10. GetCurrPageSize and GetNextPageSize
                    // then build on this value.
                    curr_page_size = page_size + Mathf.FloorToInt(friend_info.Length / (float)page_size) * page_size;
                    friends = new FriendRelaion[friend_info.Length];
                    string select_id = string.Empty;
                    for (int i = 0; i < friends.Length; i++)
                    {
                        FriendInfo info = friend_info[i];
                        FriendRelaion friend = friend_list.Spawn();
                        friend.SetEventDelegate<InterEvent>(fun);
                        friend.SetFriend(info);
                        friends[i] = friend;
                        Transform tr = friend.GetGameObject().transform;

                        grid.AddChild(tr, i == friends.Length - 1);
                        // Assigning Transform.parent keeps the world scale, which can alter the
                        // local scale, so the row's local scale is set back to one.
                        tr.localScale = Vector3.one;

                        // For example, with no earlier selection, row 0 is selected. With an
                        // earlier selection, the first row whose user id matches is highlighted.
                        // select_id stops a later duplicate id from being highlighted as well.
                        if (curr_select_friend == null)
                        {
                            if (i == 0)
                            {
                                curr_select_friend = info;
                                select_id = info.user_id;
                                friend.UserInfoSelect(true);
                            }
                        }
                        else if (string.IsNullOrEmpty(select_id) && info.user_id.Equals(curr_select_friend.user_id))
                        {
                            select_id = curr_select_friend.user_id;
                            friend.UserInfoSelect(true);
                        }
                    }
                    // The previously selected user is not in this reply, so the selection falls
                    // back to the first row.
                    if (string.IsNullOrEmpty(select_id))
                    {
                        curr_select_friend = friend_info[0];
                        friends[0].UserInfoSelect(true);
                    }
                    UITool.ResetGrid(scroll, grid);
                }
                else
                {
                    curr_page_size = page_size;
                    curr_select_friend = null;
                }
            }

            /// <summary>
            /// Selecting unhighlights the earlier row when it belongs to a different user, then
            /// highlights the new row and stores its record. Deselecting clears only the highlight
            /// and keeps curr_select_friend. An unknown user_id changes nothing.
            /// </summary>
            internal void SetFriendState(string user_id, bool select)
            {
                FriendRelaion friend = GetFriend(user_id);
                if (friend != null)
                {
                    if (select)
                    {
                        if (curr_select_friend == null || !curr_select_friend.user_id.Equals(user_id))
                        {
                            if (curr_select_friend != null)
                            {
                                FriendRelaion curr_selected = GetFriend(curr_select_friend.user_id);
                                if (curr_selected != null)
                                {
                                    curr_selected.UserInfoSelect(false);
                                }
                            }
                        }
                        friend.UserInfoSelect(true);
                        curr_select_friend = friend.GetListInfo();
                    }
                    else
                    {
                        friend.UserInfoSelect(false);
                    }
                }
            }

            /// <summary>
            /// Linear search that returns the first row whose record has this user_id, or null.
            /// </summary>
            public FriendRelaion GetFriend(string user_id)
            {
                if (friends != null && friends.Length > 0)
                {
                    foreach (FriendRelaion friend in friends)
                    {
                        if (friend != null && friend.GetListInfo() != null &&
                        friend.GetListInfo().user_id.Equals(user_id))
                        {
                            return friend;
                        }
                    }
                }
                return null;
            }

            public int GetCurrPageSize()
            {
                return curr_page_size;
            }

            /// <summary>
            /// Asks for one page beyond the current count when the total exceeds one page, and
            /// otherwise for a single page. For example, with a total of 25, a 10-row reply gives
            /// curr_page_size 20, so 30 is requested.
            /// </summary>
            public int GetNextPageSize()
            {
                return total_friend > page_size ? curr_page_size + page_size : page_size;
            }

            public string GetOnlineNumTitile()
            {
                return title_online_num;
            }

            public string GetCurrSelectUerId()
            {
                return curr_select_friend != null ? curr_select_friend.user_id : string.Empty;
            }

            public FriendInfo GetCurrSelectFriend()
            {
                return curr_select_friend;
            }

            /// <summary>
            /// True means more rows can be loaded. It is false only when the shown row count equals
            /// the total, and it is true when no rows have been received.
            /// </summary>
            public bool UpdateNextPageFriendInfo()
            {
                if (friends != null && friends.Length == total_friend)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// One row in the notification tab. Its select button and its unread button both run
        /// OnSelect.
        /// </summary>
        public class FriendNotifyRelaion : RelationView
        {
            private UITexture tex_icon;
            private UILabel label_name;
            private FriendNotify info;
            private GameObject btn_select;
            private UILabel label_content;
            private GameObject btn_un_read;
            private GameObject go_hint;

            public FriendNotifyRelaion(RelationLink link)
                : base(link)
            {
                btn_select = link.GetLinkObject(0);
                btn_un_read = link.GetLinkObject(1);
                label_name = link.GetLinkComponent<UILabel>(2);
                tex_icon = link.GetLinkComponent<UITexture>(3);
                label_content = link.GetLinkComponent<UILabel>(4);
                go_hint = link.GetLinkObject(5);

                UITool.RegistClickFun(btn_un_read, OnSelect);
                UITool.RegistClickFun(btn_select, OnSelect);
            }

            /// <summary>
            /// The hint object is shown only while the notification's state is Unreaded.
            /// </summary>
            public void SetFriend(FriendNotify info)
            {
                this.info = info;

                WolfResTool.SetTexture(tex_icon, info.headimg);
                UITool.SetText(label_name, info.nickname);
                UITool.SetText(label_content, info.content);
                UserInfoSelect(false);
                go_hint.SetActive(info.state == FriendNotify.State.Unreaded);

            }

            public void UserInfoSelect(bool select)
            {
                UITool.SetButtonState(btn_select, !select);
            }

            public FriendNotify GetInfo()
            {
                return info;
            }

            /// <summary>
            /// Select_Notify is raised before the record is marked read, so OnInterEvent still sees
            /// Unreaded and sends ReadNotify. Later clicks find the record already Readed.
            /// </summary>
            private void OnSelect(GameObject go)
            {
                CallEvent(InterEvent.Select_Notify, info);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
                info.state = FriendNotify.State.Readed;
                go_hint.SetActive(false);
            }
        }

        /// <summary>
        /// Model for the notification tab. Rows accumulate across pages in friends. end records
        /// that the last reply was short. The selection is tracked by notice_id.
        /// </summary>
        public class FriendNotifyList
        {
            List<FriendNotifyRelaion> friends;
            private int page_size; 
            FriendNotify curr_select_friend;
            /// <summary>
            /// Example: with page_size 10, a 7-row reply or an empty reply sets this, and HasNext
            /// then returns false.
            /// </summary>
            private bool end;

            public FriendNotifyList(int page_size)
            {
                this.page_size = page_size;
                friends = new List<FriendNotifyRelaion>();
            }

            /// <summary>
            /// Appends rows to those already held. SetDefault then picks the selection, and the
            /// grid is repositioned once at the end.
            /// </summary>
            public void UpateFriendList(FriendNotify[] friend_info, ObjectPool<FriendNotifyRelaion> friend_list,
                 UIScrollView scroll, UIGrid grid, EventDelegate<InterEvent> fun)
            {
                if (friend_info != null && friend_info.Length > 0)
                {
                    end = friend_info.Length < page_size;
                    for (int i = 0; i < friend_info.Length; i++)
                    {
                        FriendNotify info = friend_info[i];
                        FriendNotifyRelaion friend = friend_list.Spawn();
                        friend.SetEventDelegate<InterEvent>(fun);
                        friend.SetFriend(info);
                        Transform tr = friend.GetGameObject().transform;

                        grid.AddChild(tr, i == friends.Count - 1);
                        tr.localScale = Vector3.one;

                        friends.Add(friend);
                    }
                    SetDefault();
                    grid.Reposition();
                   
                }
                else
                {
                    end = true;
                }
            }

            /// <summary>
            /// Selects by raising Select_Notify on a row, so the choice goes through OnInterEvent
            /// just like a click. That call can send ReadNotify and enables the delete button.
            /// Unlike OnSelect, it leaves info.state and the hint object unchanged. If the stored
            /// selection is no longer held, the selection is simply cleared.
            /// </summary>
            private void SetDefault()
            {
                if (curr_select_friend == null)
                {
                        FriendNotifyRelaion friend = CollectionTool.GetValue<FriendNotifyRelaion>(friends, 0);
                        if(friend != null)
                        {
                            friend.CallEvent(InterEvent.Select_Notify, friend.GetInfo());
                        }
                }
                else
                {
                    FriendNotifyRelaion friend = GetNotifyRelation(curr_select_friend.notice_id);
                    if (friend != null)
                    {
                        friend.CallEvent(InterEvent.Select_Notify, friend.GetInfo());
                    }
                    else
                    {
                        curr_select_friend = null;
                    }
                }
            }

            /// <summary>
            /// The notice_id serves as the key here. Otherwise the logic matches
            /// FriendList.SetFriendState: unhighlight the other row, highlight this one and store
            /// its record.
            /// </summary>
            internal void SetFriendState(FriendNotify notify, bool select)
            {
                string user_id = notify.notice_id;
                FriendNotifyRelaion friend = GetNotifyRelation(user_id);
                if (friend != null)
                {
                    if (select)
                    {
                        if (curr_select_friend == null || !curr_select_friend.notice_id.Equals(user_id))
                        {
                            if (curr_select_friend != null)
                            {
                                FriendNotifyRelaion curr_selected = GetNotifyRelation(curr_select_friend.notice_id);
                                if (curr_selected != null)
                                {
                                    curr_selected.UserInfoSelect(false);
                                }
                            }
                        }
                        friend.UserInfoSelect(true);
                        curr_select_friend = friend.GetInfo();
                    }
                    else
                    {
                        friend.UserInfoSelect(false);
                    }
                }
            }

            /// <summary>
            /// Linear search that returns the first row whose record has this notice_id, or null.
            /// </summary>
            public FriendNotifyRelaion GetNotifyRelation(string user_id)
            {
                if (friends != null && friends.Count > 0)
                {
                    foreach (FriendNotifyRelaion friend in friends)
                    {
                        if (friend != null && friend.GetInfo() != null &&
                        friend.GetInfo().notice_id.Equals(user_id))
                        {
                            return friend;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// The next request starts after the rows already held. For example, after one full
            /// page this returns 10.
            /// </summary>
            public int GetOffset()
            {
                return friends.Count;
            }

            public int GetPageSize()
            {
                return page_size;
            }

            public FriendNotify GetCurrSelectNotify()
            {
                return curr_select_friend;
            }
			
			public bool HasNext()
			{
				return !end;
			}

            /// <summary>
            /// Empties only the row list. The caller returns the rows to the pool, and
            /// curr_select_friend and end are left as they are.
            /// </summary>
            internal void Clear()
            {
                friends.Clear();
            }

            /// <summary>
            /// Does nothing without a selection. Otherwise it returns the selected row to the pool,
            /// removes it from the list, repositions the grid and clears the selection. SetDefault
            /// then selects the first remaining row.
            /// </summary>
            internal void OnDelete(ObjectPool<FriendNotifyRelaion> pool, UIGrid grid)
            {
                if (curr_select_friend == null)
                {
                    return;
                }
                FriendNotifyRelaion friend = GetNotifyRelation(curr_select_friend.notice_id);

                pool.Recycle(friend);
                friends.Remove(friend);
                grid.Reposition();
                curr_select_friend = null;
                SetDefault();
            }

            /// <summary>
            /// True when no rows are held. The callers use it to show or hide the
            /// delete-notification button.
            /// </summary>
            internal bool IsEmpty()
            {
                return friends.Count == 0;
            }
        }
    }
}
