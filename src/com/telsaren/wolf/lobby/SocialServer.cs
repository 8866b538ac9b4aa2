/*
 * Sends friend, mail and notice requests to the server over HTTP and pushes the replies into the
 * lobby UI. The constructor points the friend, friend-permission and mail-list views' events at
 * handlers here, and subscribes to the shared Resume event and the scene Notice event. Each UI
 * event maps to a Request method, which takes the base argument dictionary from BaseServer, adds
 * its own parameters and calls Connect with a path and a completion callback. Each callback parses
 * the reply with GetPayload, checks it with CheckProtocol at ErrorLevel.Show and updates the UI
 * only when the check passes. A PingServer created in OnPingStart calls RequestNotice repeatedly,
 * advanced by Update and dropped by OntLogout.
 */
namespace com.telsaren.wolf.lobby
{
    using com.telsaren.wolf.lobbyui;
    using com.priroria.relation;
    using com.brabenor.tool;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class SocialServer : BaseServer
    {
        /// <summary>
        /// The Connect calls below pass the same path strings as literals rather than these
        /// constants, so editing a constant on its own does not change any request.
        /// </summary>
        private const string URL_Friend_Delete = "/friend/delete";
        private const string URL_Friend_Apply_List = "/friend/applyPanel";
        private const string URL_Friend_Audit = "/friend/audit";
        private const string URL_Friend_List = "/friend/panel";
        private const string URL_Friend_Permission = "/friend/permission";
        private const string URL_Friend_Apply = "/friend/apply";
        private const string URL_Friend_Permission_Info = "/friend/permissionInfo";
        private const string URL_Mail_List = "/mail/list";
        private const string URL_Mail_Read = "/mail/read";
        private const string URL_Mail_Delete = "/mail/delMail";
        private const string URL_Friend_Notify = "/friend/noticePanel";
        private const string URL_Friend_Notify_Read = "/friend/noticeRead";
        private const string URL_Friend_Notify_Delete = "/friend/delNotice";
        private const string URL_Notice = "/sso/gameinfo";
        /// <summary>
        /// Null until OnPingStart creates it and null again after OntLogout; OnResume, SetPing and
        /// Update do nothing while it is null.
        /// </summary>
        private PingServer ping_notice;

        public SocialServer(WWWServer www_server, LobbyProcesser processer) : base(www_server, processer)
        {
            // Registering here routes view events to this object as soon as it is constructed, so
            // the processer's UI and its friend, permission and mail views must already exist when
            // the constructor runs.
            base.GetProcesser().GetUI().GetFriend().SetEventDelegate<FriendListRelation.Event>(new RelationView.EventDelegate<FriendListRelation.Event>(this.OnFriend));
            base.GetProcesser().GetUI().GetFriendPermission().SetEventDelegate<Friend_PermissionsRelation.Event>(new RelationView.EventDelegate<Friend_PermissionsRelation.Event>(this.OnFriendPermissions));
            base.GetProcesser().GetUI().GetMailList().SetEventDelegate<MailListRelation.Event>(new RelationView.EventDelegate<MailListRelation.Event>(this.OnMailList));
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Resume, new EventManager<ShareEvent>.OnEvent(this.OnResume));
            DataManager.Get<EventManager<SceneEvent>>("event_scene").RegistEvent(SceneEvent.Notice, new EventManager<SceneEvent>.OnEvent(this.OnNoticeEvent));
        }

        /// <summary>
        /// Runs on ShareEvent.Resume and resumes the notice ping; before OnPingStart or after
        /// OntLogout it has no effect.
        /// </summary>
        private void OnResume(object[] objs)
        {
            if (this.ping_notice != null)
            {
                this.ping_notice.Resume();
            }
        }

        /// <summary>
        /// Handles mail-list view events. It shares its name with the web callback further down;
        /// each delegate construction picks the overload whose signature matches.
        /// </summary>
        private void OnMailList(MailListRelation.Event evt, params object[] objs)
        {
            switch (evt)
            {
                case MailListRelation.Event.Mail_Update:
                {
                    // Mail_Update expects objs[0] as the offset and objs[1] as the row count, both
                    // boxed ints; any other boxed type throws InvalidCastException on unboxing.
                    int offset = (int) objs[0];
                    int rows = (int) objs[1];
                    this.RequestMailList(offset, rows);
                    break;
                }
                // Read and Recieve are handled the same way: both send a read request for the
                // mail's id.
                case MailListRelation.Event.Read:
                case MailListRelation.Event.Recieve:
                {
                    Mail mail = (Mail) objs[0];
                    this.RequestMailRead(mail.id);
                    break;
                }
                case MailListRelation.Event.Delete:
                {
                    Mail mail2 = (Mail) objs[0];
                    this.RequestMailDelete(mail2.id);
                    break;
                }
            }
        }

        private void OnFriend(FriendListRelation.Event evt, params object[] objs)
        {
            string friend_id = string.Empty;
            switch (evt)
            {
                case FriendListRelation.Event.Read:
                    // The "as" cast yields null when objs[0] is not a string. For Read the friend
                    // is marked in the view before their user info is requested.
                    friend_id = objs[0] as string;
                    base.GetProcesser().GetUI().GetFriend().SetFriendState(friend_id, true);
                    base.GetProcesser().GetServer().RequestUserInfo(friend_id);
                    break;

                case FriendListRelation.Event.MyFriend:
                case FriendListRelation.Event.NewFriend:
                {
                    // Both paging events carry a page number and a page size; MyFriend requests
                    // the friend list and NewFriend requests the apply list.
                    int page_num = (int) objs[0];
                    int page_size = (int) objs[1];
                    if (evt == FriendListRelation.Event.MyFriend)
                    {
                        this.RequestFriendList(page_num, page_size);
                    }
                    else if (evt == FriendListRelation.Event.NewFriend)
                    {
                        this.RequestFriendApplyList(page_num, page_size);
                    }
                    break;
                }
                case FriendListRelation.Event.FriendNotify:
                    // Notifications are paged by offset and row count rather than by page number.
                    this.RequestFriendNotify((int) objs[0], (int) objs[1]);
                    break;

                case FriendListRelation.Event.Agreed:
                    friend_id = objs[0] as string;
                    // A null or empty id from the "as" cast is handled inside RequestFriendAudit,
                    // which shows a hint and sends nothing.
                    this.RequestFriendAudit(friend_id, true);
                    break;

                case FriendListRelation.Event.Repulse:
                    friend_id = objs[0] as string;
                    this.RequestFriendAudit(friend_id, false);
                    break;

                case FriendListRelation.Event.Delete:
                    friend_id = objs[0] as string;
                    this.RequestFriendDelete(friend_id);
                    break;

                case FriendListRelation.Event.DeleteNotify:
                    // This direct cast throws when objs[0] is a non-string, unlike the "as" casts
                    // above; a null passes through.
                    this.RequestFriendNotifyDelete((string) objs[0]);
                    break;

                case FriendListRelation.Event.Modify:
                    // Modify only fetches the current permission settings; the permission view is
                    // filled and shown from the reply in OnFriendPerssionInfo.
                    this.RequestFriendPerssionInfo();
                    break;

                case FriendListRelation.Event.ReadNotify:
                    this.RequestFriendNotifyRead((string) objs[0]);
                    break;
            }
        }

        internal void OnFriendPermissions(Friend_PermissionsRelation.Event evt, params object[] objs)
        {
            switch (evt)
            {
                case Friend_PermissionsRelation.Event.Sure:
                {
                    // Sure carries permission first and lPermission second, both as boxed ints,
                    // and they are sent to the server in that order.
                    int permission = (int) objs[0];
                    int lPermission = (int) objs[1];
                    this.RequestFriendPerssion(permission, lPermission);
                    break;
                }
                // Info needs no server call and is ignored.
                case Friend_PermissionsRelation.Event.Info:
                    break;
            }
        }

        internal void RequestFriendDelete(string friend_id)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            Dictionary<string, object> arguments = base.GetBaseDic();
            arguments.Add("friend_id", friend_id);
            base.Connect("/friend/delete", arguments, new WWWServer.OnWWWOver(this.OnFriendDelete));
        }

        /// <summary>
        /// On success the MyFriend list is refreshed. Connecting is sent as false here only when
        /// the protocol check fails.
        /// </summary>
        private void OnFriendDelete(WWWServer.Result result, byte[] data)
        {
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                base.GetProcesser().GetUI().GetFriend().RefreshFriendList(FriendListRelation.FriendListType.MyFriend);
            }
            else
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            }
        }

        internal void RequestFriendApplyList(int page_num, int page_size)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            Dictionary<string, object> arguments = base.GetBaseDic();
            // Paging values are sent as strings, for example page 2 with size 20 sends "2" and
            // "20".
            arguments.Add("pageNo", page_num.ToString());
            arguments.Add("pageSize", page_size.ToString());
            base.Connect("/friend/applyPanel", arguments, new WWWServer.OnWWWOver(this.OnFriendApplyList));
        }

        private void OnFriendApplyList(WWWServer.Result result, byte[] data)
        {
            // Connecting is cleared before the check, so the indicator also drops when the reply
            // fails the check.
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                List<FriendInfo> list = new List<FriendInfo>();
                // Each list entry is expected to be a string that FriendInfo is built from;
                // non-string, null and empty entries are skipped. For example ["a", "", 5]
                // produces a single FriendInfo.
                List<object> records = payload["list"] as List<object>;
                if ((records != null) && (records.Count > 0))
                {
                    for (int i = 0; i < records.Count; i++)
                    {
                        string record = records[i] as string;
                        if (!string.IsNullOrEmpty(record))
                        {
                            list.Add(new FriendInfo(record));
                        }
                    }
                }
                // Both counts default to 0 when their key is missing; when present, the value must
                // be a boxed int or the unboxing cast throws.
                int total = 0;
                int online = 0;
                if (payload.Contains("total"))
                {
                    total = (int) payload["total"];
                }
                if (payload.Contains("online"))
                {
                    online = (int) payload["online"];
                }
                base.GetProcesser().GetUI().GetFriend().UpdateFriendList(list.ToArray(), total, FriendListRelation.FriendListType.NewFriend);
                // The label shows the total alone, so a total of 12 shows "12".
                base.GetProcesser().GetUI().GetFriend().SetOnlineLabel(total.ToString());
            }
        }

        internal void RequestFriendList(int page_num, int page_size)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            Dictionary<string, object> arguments = base.GetBaseDic();
            arguments.Add("pageNo", page_num.ToString());
            arguments.Add("pageSize", page_size.ToString());
            base.Connect("/friend/panel", arguments, new WWWServer.OnWWWOver(this.OnFriendList));
        }

        private void OnFriendList(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                List<FriendInfo> list = new List<FriendInfo>();
                List<object> records = payload["list"] as List<object>;
                if ((records != null) && (records.Count > 0))
                {
                    for (int i = 0; i < records.Count; i++)
                    {
                        string record = records[i] as string;
                        if (!string.IsNullOrEmpty(record))
                        {
                            list.Add(new FriendInfo(record));
                        }
                    }
                }
                int total = 0;
                int online = 0;
                if (payload.Contains("total"))
                {
                    total = (int) payload["total"];
                }
                if (payload.Contains("online"))
                {
                    online = (int) payload["online"];
                }
                base.GetProcesser().GetUI().GetFriend().UpdateFriendList(list.ToArray(), total, FriendListRelation.FriendListType.MyFriend);
                // The label shows online over total, so 3 online of 12 shows "3/12".
                base.GetProcesser().GetUI().GetFriend().SetOnlineLabel(online + "/" + total);
            }
        }

        private void RequestFriendNotify(int offset, int rows)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            Dictionary<string, object> arguments = base.GetBaseDic();
            // Notifications are requested by offset and row count, both sent as strings.
            arguments.Add("offset", offset.ToString());
            arguments.Add("rows", rows.ToString());
            base.Connect("/friend/noticePanel", arguments, new WWWServer.OnWWWOver(this.OnFriendNotify));
        }

        private void OnFriendNotify(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                base.GetProcesser().GetUI().GetFriend().UpdateFriendNotify(payload);
                // The online label is cleared while notifications are displayed.
                base.GetProcesser().GetUI().GetFriend().SetOnlineLabel(string.Empty);
            }
        }

        private void RequestFriendNotifyDelete(string p)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            Dictionary<string, object> arguments = base.GetBaseDic();
            // The single string given is sent under "ids".
            arguments.Add("ids", p);
            base.Connect("/friend/delNotice", arguments, new WWWServer.OnWWWOver(this.OnFriendNotifyDelete));
        }

        private void OnFriendNotifyDelete(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                base.GetProcesser().GetUI().GetFriend().OnDeleteNotify(payload);
            }
        }

        internal void RequestFriendAudit(string friend_id, bool audit)
        {
            // A null or empty id shows a hint and returns without raising Connecting or contacting
            // the server.
            if (string.IsNullOrEmpty(friend_id))
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Hint, new object[] { "无效用户ID,如有疑问,请联系客服" });
            }
            else
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
                Dictionary<string, object> arguments = base.GetBaseDic();
                arguments.Add("friend_id", friend_id);
                // An accepted request sends status "1" and a rejected one sends "-1".
                arguments.Add("status", !audit ? "-1" : "1");
                base.Connect("/friend/audit", arguments, new WWWServer.OnWWWOver(this.OnFriendAudit));
            }
        }

        private void OnFriendAudit(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                base.GetProcesser().GetUI().GetFriend().RefreshFriendList(FriendListRelation.FriendListType.NewFriend);
                // After a successful audit the apply list is refreshed and notices are fetched
                // again so the notice display follows the change.
                this.RequestNotice();
            }
        }

        internal void RequestFriendApply(string friend_id)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            Dictionary<string, object> arguments = base.GetBaseDic();
            arguments.Add("friend_id", friend_id);
            base.Connect("/friend/apply", arguments, new WWWServer.OnWWWOver(this.OnFriendApply));
        }

        private void OnFriendApply(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                // The server's "msg" text from the reply is shown to the player as a hint.
                string msg = CollectionTool.GetValue<string>(payload, "msg");
                MessageTool.Hint(msg);
            }
        }

        internal void RequestFriendPerssion(int permission, int lPermission)
        {
            // Connecting is not raised for this request.
            Dictionary<string, object> arguments = base.GetBaseDic();
            arguments.Add("permission", permission.ToString());
            arguments.Add("lPermission", lPermission.ToString());
            base.Connect("/friend/permission", arguments, new WWWServer.OnWWWOver(this.OnFriendPerssion));
        }

        private void OnFriendPerssion(WWWServer.Result result, byte[] data)
        {
        }

        internal void RequestFriendPerssionInfo()
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            // Only the base arguments are sent; the server replies with the current settings.
            Dictionary<string, object> arguments = base.GetBaseDic();
            base.Connect("/friend/permissionInfo", arguments, new WWWServer.OnWWWOver(this.OnFriendPerssionInfo));
        }

        private void OnFriendPerssionInfo(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                int lp = 0;
                int p = 0;
                // Each value defaults to 0 when its key is missing; the view receives permission
                // first, then lPermission, and is shown only after its data is updated.
                if (payload.Contains("lPermission"))
                {
                    lp = (int) payload["lPermission"];
                }
                if (payload.Contains("permission"))
                {
                    p = (int) payload["permission"];
                }
                base.GetProcesser().GetUI().GetFriendPermission().UpdatePermissionData(p, lp);
                base.GetProcesser().GetUI().GetFriendPermission().Show();
            }
        }

        public void RequestMailList(int offset, int rows)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { true });
            Dictionary<string, object> arguments = base.GetBaseDic();
            arguments.Add("offset", offset.ToString());
            arguments.Add("rows", rows.ToString());
            // Here this.OnMailList binds the overload taking a Result and a byte array, matching
            // the OnWWWOver delegate.
            base.Connect("/mail/list", arguments, new WWWServer.OnWWWOver(this.OnMailList));
        }

        private void OnMailList(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, new object[] { false });
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                // The whole payload is handed to the mail view, which reads the fields it needs.
                base.GetProcesser().GetUI().GetMailList().UpdateMailList(payload);
            }
        }

        public void RequestMailRead(string mail_id)
        {
            // Connecting is not raised for mail read or mail delete.
            Dictionary<string, object> arguments = base.GetBaseDic();
            arguments.Add("mail_id", mail_id);
            base.Connect("/mail/read", arguments, new WWWServer.OnWWWOver(this.OnMailRead));
        }

        private void OnMailRead(WWWServer.Result result, byte[] data)
        {
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                base.GetProcesser().GetUI().GetMailList().OnMailRead();
                // After a mail is marked read, notices are fetched again.
                this.RequestNotice();
            }
        }

        public void RequestMailDelete(string mail_id)
        {
            Dictionary<string, object> arguments = base.GetBaseDic();
            // A single mail id is sent under "ids".
            arguments.Add("ids", mail_id);
            base.Connect("/mail/delMail", arguments, new WWWServer.OnWWWOver(this.OnMailDelete));
        }

        private void OnMailDelete(WWWServer.Result result, byte[] data)
        {
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                base.GetProcesser().GetUI().GetMailList().OnDelete();
            }
        }

        private void RequestFriendNotifyRead(string p)
        {
            Dictionary<string, object> arguments = base.GetBaseDic();
            // The notice id is sent under "notice_id".
            arguments.Add("notice_id", p);
            base.Connect("/friend/noticeRead", arguments, new WWWServer.OnWWWOver(this.OnFriendNotifyRead));
        }

        private void OnFriendNotifyRead(WWWServer.Result result, byte[] data)
        {
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                this.RequestNotice();
            }
        }

        /// <summary>
        /// Called from OnPingStart, the ping, the SceneEvent.Notice handler, and after a successful
        /// audit, mail read or notification read.
        /// </summary>
        public void RequestNotice()
        {
            Dictionary<string, object> arguments = base.GetBaseDic();
            base.Connect("/sso/gameinfo", arguments, new WWWServer.OnWWWOver(this.OnNotice));
        }

        private void OnNotice(WWWServer.Result result, byte[] data)
        {
            IDictionary payload = BaseServer.GetPayload(data);
            if (base.CheckProtocol(payload, LobbyProcesser.ErrorLevel.Show))
            {
                // One NoticeInfo is built from the payload and shared by the HUD and the friend
                // view.
                NoticeInfo info = new NoticeInfo(payload);
                base.GetProcesser().GetUI().GetHud().ShowMessageNotify(info);
                base.GetProcesser().GetUI().GetFriend().ShowNotice(info);
            }
        }

        private void OnNoticeEvent(object[] objs)
        {
            this.RequestNotice();
        }

        internal void OnPingStart()
        {
            // A notice request goes out at once and the ping is then enabled. The PingServer is
            // created only on the first call, with RequestNotice as its send callback and 5f and
            // float.MaxValue as its other arguments; later calls reuse it.
            this.RequestNotice();
            if (this.ping_notice == null)
            {
                this.ping_notice = new PingServer(new PingServer.SendPing(this.RequestNotice), new PingServer.OnTimeOut(this.OnNoticeTimeout), 5f, float.MaxValue);
            }
            this.ping_notice.SetPingState(true);
        }

        private void OnNoticeTimeout()
        {
        }

        internal void OntLogout()
        {
            // Dropping the reference stops the ping, since Update advances only the current
            // ping_notice; the next OnPingStart builds a new one.
            this.ping_notice = null;
        }

        internal void SetPing(bool p)
        {
            // Only toggles an existing ping and never creates one, so it has no effect before
            // OnPingStart.
            if (this.ping_notice != null)
            {
                this.ping_notice.SetPingState(p);
            }
        }

        public void Update(float step)
        {
            // The ping is advanced only through this method, so the owner must call it with each
            // frame's elapsed step for periodic notice requests to happen.
            if (this.ping_notice != null)
            {
                this.ping_notice.Update(step);
            }
        }
    }
}
