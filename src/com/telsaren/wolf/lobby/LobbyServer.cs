/*
 * Runs every HTTP exchange the lobby makes, on top of BaseServer. Each Request method builds
 * arguments from GetBaseDic and calls Connect with a path and a callback. The callback decodes the
 * reply with GetPayload and checks it with CheckProtocol at a chosen error level. Only after that
 * check passes does it update DataManager or the lobby UI. The shared Connecting event is raised
 * with true to show a busy state and false to clear it. Some flows are chained: own user detail,
 * then one bag category after another, then the processer's OnUserLoadOver. The same goes for
 * payment prepare, the platform payment, and then PayQuery polling driven by Update. The same
 * Update also ticks two PingServer instances (session ping and system notice) that OnPingStart
 * creates and logout discards.
 */
using System.Collections.Generic;
using CollectionTool = com.brabenor.tool.CollectionTool;
using LobbyUI = com.telsaren.wolf.lobbyui.LobbyRelationManager;
using ShareUI = com.telsaren.wolf.shareui.ShareRelationManager;
using com.telsaren.wolf.lobbyui;
using System;
using com.brabenor.platform;
using System.Collections;
using MiniJSON;
using com.brabenor.tool;
using UnityEngine;
using System.IO;
namespace com.telsaren.wolf.lobby
{
    public class LobbyServer : BaseServer
    {
        /// <summary>
        /// This path serves both the player's own detail and other players' profiles; the callback
        /// tells them apart.
        /// </summary>
        private const string URL_User_Info = "/user/getUserInfo/";
        private const string URL_Modify_Title = "/user/updateTitle/";
        private const string URL_Modify_Freind = "/user/updateMkInfo";
        private const string URL_Help = "/help/";
        private const string URL_Shop = "/user/getshop/";
        private const string URL_PayPrepare = "/user/weixin_sdk/";
        private const string URL_PayResult = "/user/getorder/";
        private const string URL_Client = "/getclient/";
        private const string URL_Agree = "/html/agreement.html";
        private const string URL_Spread = "/user/invitecode/";
        private const string URL_Ping = "/live/ping";
        /// <summary>
        /// The {0} and {1} placeholders are meant for string.Format with the user id and token.
        /// </summary>
        private const string URL_User_Histroy = "/user/play_his/?user_id={0}&token={1}";
        private const string URL_User_Diamond = "/user/diamond?user_id={0}&token={1}";
        private const string URL_Create_Charactor = "/char/create";
        private const string URL_RecordList = "/user/findGamesByUserId";
        private const string URL_RecordDetail = "/user/findHistoryGameByGameId";
        private const string URL_Charm = "/user/charm";
        private const string URL_Album = "/user/updateHeadImg";
        private const string URL_Sys_Notice = "/sys/notice";
        private const string tag_lobby = "Lobby";

        private const float Duration_Notice = 5f;

        PingServer ping_sso;
        PingServer ping_sys_notice;
        RollSpeaker speaker;
        /// <summary>
        /// Holds the user id of the most recent user-info request, because the reply callback needs
        /// it to build WolfPlayerDetail. A later request overwrites it before an earlier reply
        /// arrives.
        /// </summary>
        string user_info_id;
        /// <summary>
        /// Index into bag_load of the category whose request is in flight. It is reset to 0 each
        /// time a user-detail load succeeds.
        /// </summary>
        int bag_load_index;

        /// <summary>
        /// Categories are loaded one after another in this order; OnLoadBag moves to the next when
        /// the current one succeeds.
        /// </summary>
        private Backpack.Category[] bag_load = new Backpack.Category[] {
            Backpack.Category.Prop,
            Backpack.Category.Gift
        };

        /// <summary>
        /// Polling state for the current payment order; it is null when no order is pending.
        /// </summary>
        PayQuery pay_query;
        string order_id;
        float clock_notice;
        #region member methods
        public LobbyServer(WWWServer www_server, LobbyProcesser processer)
            : base(www_server, processer)
        {
            speaker = new RollSpeaker();
            // Registered for the object's whole lifetime so both pings resume after a share Resume
            // event.
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Resume, OnResume);
        }

        void OnResume(object[] objs)
        {
            if (ping_sso != null)
            {
                ping_sso.Resume();
            }
            if (ping_sys_notice != null)
            {
                ping_sys_notice.Resume();
            }
        }

        /// <summary>
        /// Called by ping_sso on timeout. It stops the session ping first so no further pings go
        /// out while the processer handles the loss.
        /// </summary>
        void OnPingTimeOut()
        {
            ping_sso.SetPingState(false);
            GetProcesser().OnPingTimeOut();
        }

        private void SendPing()
        {
            Dictionary<string, object> args = GetBaseDic();
            Connect(URL_Ping, args, OnPong);
        }

        /// <summary>
        /// Replies that arrive after logout set ping_sso to null are ignored. A valid reply counts
        /// as a pong, and any non-empty "msg" is shown as a hint. An invalid reply stops the
        /// session ping.
        /// </summary>
        void OnPong(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            if (ping_sso != null)
            {
                if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
                {
                    ping_sso.OnPong();
                    string msg = CollectionTool.GetValue<string>(obj_ret, "msg");
                    if (!string.IsNullOrEmpty(msg))
                    {
                        MessageTool.Hint(msg);
                    }
                }
                else
                {
                    if (ping_sso != null)
                    {
                        ping_sso.SetPingState(false);
                    }
                }
            }
        }

        internal void RequestShop()
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
        }

        internal void RequestCreate(WolfPlayerInfo info)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> args = GetBaseDic();
            args.Add("avater", info.avater);
            args.Add("head", info.head);
            args.Add("nickname", info.nickname);
            // The server expects sex as a string code, "1" for male and "2" otherwise.
            args.Add("sex", info.male ? "1" : "2");
            Connect(URL_Create_Charactor, args, OnCreateOver);
        }

        /// <summary>
        /// An err_code of "0" is success. In that case the busy state stays on because the flow
        /// continues into RequestLoadUserDetail and the bag loads. On any other code the busy state
        /// ends and the server's msg is shown.
        /// </summary>
        void OnCreateOver(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                string msg = (string)(obj_ret["msg"]);
                if ((string)obj_ret["err_code"] == "0")
                {
                    LobbyUI ui = GetProcesser().GetUI();
                    // The login record is updated from the create screen's info before the screen
                    // is hidden.
                    DataManager.Get<LoginInfo>("login_data").CreateCharactor(ui.GetCreateCharactor().GetCreateInfo());
                    ui.GetCreateCharactor().Hide();
                    DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
                    RequestLoadUserDetail();
                }
                else
                {
                    DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
                    MessageTool.Hint(msg);
                }
            }
            else
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            }
        }

        public void RequestLoadUserDetail()
        {
            Dictionary<string, object> args = GetBaseDic();
            string user_id = DataManager.Get<LoginInfo>("login_data").user_id;
            // The player's own detail is fetched by passing their own id as otherUserId.
            args.Add("otherUserId", user_id);
            user_info_id = user_id;
            Connect(URL_User_Info, args, OnLoadUserDetail);
        }

        void OnLoadUserDetail(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            // The ShowAccount error level applies throughout the user-load chain, including
            // OnLoadBag.
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.ShowAccount))
            {
                WolfPlayerDetail detail = new WolfPlayerDetail(obj_ret, user_info_id);
                DataManager.Set("detail_player", detail);
                // A new empty Backpack replaces any earlier one, so items from a previous load are
                // not merged into this one.
                DataManager.Set("backpack", new Backpack());
                bag_load_index = 0;
                RequestLoadBag(bag_load[bag_load_index]);
            }
        }

        internal void RequestPayPrepare(string item_id)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> args = GetBaseDic();
            // The payment type comes from the "game" entry of the account config.
            args.Add("type", DataManager.Get<Config>("config_account").GetValue("game"));
            args.Add("item_id", item_id);
            Connect(URL_PayPrepare, args, OnPayPrepare);
        }

        void OnPayPrepare(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                // This local shadows the field. Both the field and the new PayQuery are assigned
                // from it.
                string order_id = (string)obj_ret["order_id"];
                pay_query = new PayQuery(order_id);
                this.order_id = order_id;
                // The whole server reply is serialised back to JSON and passed to the platform
                // payment call together with the order id.
                DataManager.Get<PlatformProcess>("platform").Pay(order_id, Json.Serialize(obj_ret));
            }
            else
            {
            }
        }

        /// <summary>
        /// Expects objs[0] to be a dictionary whose "res" entry is a ResultPay. On success the
        /// query enters WaitForResult and the first result request goes out at once. Otherwise the
        /// busy state ends.
        /// </summary>
        void OnPayOver(object[] objs)
        {
            IDictionary obj = (IDictionary)objs[0];
            ResultPay result = (ResultPay)obj["res"];
            if (result.code == ResultPay.Code.RES_CODE_NO_ERROR)
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
                pay_query.StartQuery();
                RequestPayResult(pay_query.order_id);
            }
            else
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            }
        }

        void OnDiamondOver(byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                // The cast unboxes, so "diamond" must be stored as a boxed int; a long or double
                // would throw.
                int diamond = (int)obj_ret["diamond"];
                DataManager.Get<WolfPlayerDetail>("detail_player").diamond = diamond;
                LobbyUI ui = GetProcesser().GetUI();
                ui.UpdateDiamond(diamond);
            }
            else
            {
                RquestDiamond();
            }
        }

        /// <summary>
        /// Status 1 means the order is not settled yet. While IsEnd is false, NextLoop arms another
        /// wait. Status 0 means success: the new diamond count is stored and shown. Polling stops
        /// when the loop count reaches max_loop; a hint is shown and the query is dropped.
        /// </summary>
        void OnPayResult(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                int status = (int)obj_ret["status"];
                if (status == 1)
                {
                    if (pay_query.IsEnd())
                    {
                        MessageTool.Hint("未查询到充值结果，请联系客服");
                        pay_query = null;
                        DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
                    }
                    else
                    {
                        // NextLoop sets Query state with a 2-second clock, and Update sends the
                        // next request once it runs out. With max_loop 15 this gives at most about
                        // 15 follow-up checks spaced 2 seconds apart, plus request time.
                        pay_query.NextLoop();
                    }
                }
                else if (status == 0)
                {
                    int diamond = (int)obj_ret["diamond"];
                    DataManager.Get<WolfPlayerDetail>("detail_player").diamond = diamond;
                    GetProcesser().GetUI().UpdateDiamond(diamond);
                    MessageTool.Hint("充值成功");
                    DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
                }
            }
            else
            {
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            }
        }

        internal void RequestPayResult(string order_id)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> args = GetBaseDic();
            args.Add("order_id", order_id);
            Connect(URL_PayResult, args, OnPayResult);
        }

        internal void RequestUserInfo(string otherUserId)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> args = GetBaseDic();
            args.Add("otherUserId", otherUserId);
            // Remembered so OnUserInfo can build the detail for this id.
            user_info_id = otherUserId;
            Connect(URL_User_Info, args, OnUserInfo);
        }

        void OnUserInfo(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                LobbyUI ui = GetProcesser().GetUI();
                WolfPlayerDetail detail = new WolfPlayerDetail(obj_ret, user_info_id);
                bool is_friend = false;
                // "mf_status" equal to 1 marks a friend. When the key is missing, the friend
                // button is left unchanged and the profile is shown as a stranger.
                if (obj_ret.Contains("mf_status"))
                {
                    is_friend = (int)obj_ret["mf_status"] == 1;
                    ui.GetUserDetialOther().SetFriendButton(is_friend);
                }

                ui.GetUserDetialOther().ShowUserInfo(detail, is_friend ? UserDetailRelation.State.Friend : UserDetailRelation.State.Stranger);
            }
        }

        internal void RequestModifyTitle(int title)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> args = GetBaseDic();
            args.Add("playertiltle", title.ToString());
            Connect(URL_Modify_Title, args, OnModifyTitle);
        }

        internal void RequestModifyFriend(MakeFriendInfo friend)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> args = GetBaseDic();
            // Paired fields are sent as comma-joined strings. For example, area_1 "A" and area_2
            // "B" become "A,B".
            args.Add("mftype", friend.find.ToString());
            args.Add("address", friend.area_1 + "," + friend.area_2);
            args.Add("onlinetime", friend.time.ToString());
            args.Add("idcard", friend.role_1 + "," + friend.role_2);
            args.Add("owntag", friend.tags);
            args.Add("ownsign", friend.desc);
            Connect(URL_Modify_Freind, args, OnModifyFriend);
        }

        /// <summary>
        /// Asks for the replay in two ways. It loads the named file from the streaming-assets
        /// "replay" folder, and it also fetches a remote file. Both results go to OnLoadReplayOver.
        /// </summary>
        internal void RequestReplayFile()
        {
            DataManager.Get<StreamAssetsLoader>("stream_loader").RequestSource("replay" + Path.DirectorySeparatorChar + DataManager.Get<string>("pc_replay_file"),
                                                                                OnLoadReplayOver2);
            string test_url = "http://download.example/sc/records/108711_1_1487561603623.csv";
            Connect(test_url, OnLoadReplayOver);
        }

        void OnLoadReplayOver2(byte[] data)
        {
            // Local loads return no result code, so they are passed on as a success.
            OnLoadReplayOver(WWWServer.Result.Sucess, data);
        }

        internal static void OnLoadReplayOver(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            // When data is null, a message box is shown instead.
            if (data != null && data.Length >= 0)
            {
            }
            else
            {
                MessageTool.MessageBox("系统正在处理中，请稍后再试");
            }
        }

        void OnModifyTitle(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                MessageTool.Hint("修改成功");
                LobbyUI lby_ui = GetProcesser().GetUI();
                ModifyInfoRelation ui = lby_ui.GetModifyInfo();
                // The self-profile is updated with the title value taken from the modify screen,
                // and then that screen is notified.
                lby_ui.GetUserDetialSelf().OnModifyTitle(ui.GetTitleModify());
                lby_ui.GetModifyInfo().OnModifyTitle();
            }
        }

        void OnModifyFriend(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                MessageTool.Hint("修改成功");
                LobbyUI lby_ui = GetProcesser().GetUI();
                ModifyInfoRelation ui = lby_ui.GetModifyInfo();
                lby_ui.GetUserDetialSelf().OnModifyFriend(ui.GetFriendModify());
                ui.OnModifyFriend();
            }
        }
        #endregion

        /// <summary>
        /// Must be called every frame with the elapsed time. It advances the notice speaker, the
        /// payment poll and both pings.
        /// </summary>
        internal void Update(float step)
        {
            if (speaker != null)
            {
                speaker.Update(step);
            }
            // Only the Query state counts down. In WaitForResult a request is already out, so no
            // second one is sent until OnPayResult calls NextLoop.
            if (pay_query != null && pay_query.state == PayQuery.State.Query && pay_query.Update(step))
            {
                pay_query.StartQuery();
                RequestPayResult(pay_query.order_id);
            }
            if (ping_sso != null)
            {
                ping_sso.Update(step);
            }
            if (ping_sys_notice != null)
            {
                ping_sys_notice.Update(step);
            }
        }

        /// <summary>
        /// Polls one order. The states used here are Wait when created, WaitForResult while a
        /// request is out, and Query while counting down to the next request.
        /// </summary>
        class PayQuery
        {
            public enum State
            {
                Wait,
                Query,
                End,
                WaitForResult
            }
            public const int max_loop = 15;
            public const float Duration = 2f;
            public string order_id;
            public int curr_loop;
            float clock;
            public State state;
            public PayQuery(string id)
            {
                order_id = id;
                state = State.Wait;
            }
            internal bool Update(float step)
            {
                // Returns true once the clock falls below zero. The clock is set to Duration by
                // NextLoop before Query state lets Update reach this.
                clock -= step;
                if (clock < 0f)
                {
                    return true;
                }
                return false;
            }

            public void StartQuery()
            {
                state = State.WaitForResult;
            }

            internal void NextLoop()
            {
                state = State.Query;
                clock = Duration;
                curr_loop++;
            }

            /// <summary>
            /// True once curr_loop, which NextLoop increments, reaches max_loop.
            /// </summary>
            public bool IsEnd()
            {
                return curr_loop >= max_loop;
            }
        }

        internal void RquestDiamond()
        {
        }

        internal void RequestSpread(string code)
        {
        }

        /// <summary>
        /// Creates each PingServer only once and reuses it across calls. The session ping uses the
        /// login config's interval and timeout. The notice ping uses 60 and passes float.MaxValue
        /// where the session ping passes its timeout. One notice request is sent at once rather
        /// than after the first interval.
        /// </summary>
        internal void OnPingStart()
        {
            if (ping_sso == null)
            {
                LoginConfig config = DataManager.Get<LoginConfig>("login_config");
                ping_sso = new PingServer(SendPing, OnPingTimeOut, config.web_ping_time, config.web_time_out);
            }
            if (ping_sys_notice == null)
            {
                ping_sys_notice = new PingServer(SendSysNotice, OnSysNoticeTimeout, 60, float.MaxValue);
            }
            ping_sso.SetPingState(true);
            ping_sys_notice.SetPingState(true);
            SendSysNotice();
        }

        private void OnSysNoticeTimeout()
        {
        }

        /// <summary>
        /// A valid reply counts as a pong for the notice ping. A non-empty notice is split on '|'
        /// into separate lines for the speaker, so "A|B" becomes two entries.
        /// </summary>
        void OnSysNotice(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = BaseServer.GetPayload(data);
            if (ping_sys_notice != null && CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                ping_sys_notice.OnPong();
                string info = CollectionTool.GetValue<string>(obj_ret, "sysNotice");
                if (!string.IsNullOrEmpty(info))
                {
                    speaker.SetText(info.Split('|'));
                }
            }
        }

        private void SendSysNotice()
        {
            Dictionary<string, object> args = GetBaseDic();
            Connect(URL_Sys_Notice, args, OnSysNotice);
        }

        internal void RequestRecord(string game_id)
        {
            Dictionary<string, object> args = GetBaseDic();
            args.Add("game_id", game_id);
            Connect(URL_RecordDetail, args, OnRecordOver);
        }

        void OnRecordOver(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                ShareUI ui_share = DataManager.Get<ShareUI>("share_ui");
                RecordDetail detail = new RecordDetail(obj_ret);
                ui_share.GetGameResult().ShowResult(detail.result, false);
            }
        }


        private void RequestLoadBag(Backpack.Category category)
        {
            Dictionary<string, object> args = GetBaseDic();
            // The category is sent as its integer enum value.
            args.Add("category", (int)category);
            Connect("/bag/numbers", args, OnLoadBag);
        }

        /// <summary>
        /// Example: index 0 parses Prop, moves to 1 and requests Gift. Parsing Gift moves to 2,
        /// which equals the array length, so the processer's OnUserLoadOver is called. A failed
        /// check stops the chain, so OnUserLoadOver is not called.
        /// </summary>
        void OnLoadBag(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.ShowAccount))
            {
                Backpack bag = DataManager.Get<Backpack>("backpack");
                bag.ParseItems(obj_ret, bag_load[bag_load_index]);
                bag_load_index++;
                if (bag_load_index < bag_load.Length)
                {
                    RequestLoadBag(bag_load[bag_load_index]);
                }
                else
                {
                    GetProcesser().OnUserLoadOver();
                }
            }
        }

        internal void RequestRecordList(int page_no, string otherUserId)
        {
            Dictionary<string, object> args = GetBaseDic();
            args.Add("page_no", page_no.ToString());
            // Record lists are requested 20 per page; page_no is sent as a string and page_size as
            // an int.
            args.Add("page_size", 20);
            args.Add("otherUserId", otherUserId);
            Connect(URL_RecordList, args, OnRecoredList);
        }

        void OnRecoredList(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                LobbyUI ui = GetProcesser().GetUI();
                ui.GetRecord().ShowRecordList(obj_ret);
            }
        }

        internal void RequestCharm(string otherUserId, int page_no)
        {
            Dictionary<string, object> args = GetBaseDic();
            args.Add("page_no", page_no.ToString());
            args.Add("page_size", 30);
            args.Add("otherUserId", otherUserId);
            Connect(URL_Charm, args, OnCharm);
        }

        void OnCharm(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                LobbyUI ui = GetProcesser().GetUI();
                // The profile shown with the charm summary is read from "charm_player", which must
                // already be stored in DataManager.
                WolfPlayerDetail detail = DataManager.Get<WolfPlayerDetail>("charm_player");
                CharmSummary summary = new CharmSummary(obj_ret);
                ui.GetCharm().ShowCharm(detail, summary);
            }
        }

        /// <summary>
        /// Pauses or resumes both pings together; either one may not exist yet.
        /// </summary>
        internal void SetPing(bool p)
        {
            if (ping_sso != null)
            {
                ping_sso.SetPingState(p);
            }
            if (ping_sys_notice != null)
            {
                ping_sys_notice.SetPingState(p);
            }
        }

        internal void RequestAlbum(string icon)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, true);
            Dictionary<string, object> args = GetBaseDic();
            args.Add("headimg", icon);
            Connect(URL_Album, args, OnAlbum);
        }

        internal void OnAlbum(WWWServer.Result result, byte[] data)
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting, false);
            IDictionary obj_ret = GetPayload(data);
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.Show))
            {
                ShareUI share_ui = DataManager.Get<ShareUI>("share_ui");
                WolfPlayerDetail detail = DataManager.Get<WolfPlayerDetail>("detail_player");
                // The icon is applied only when the album has a current selection, and then on the
                // stored detail, the self-profile and the HUD. The album is hidden either way.
                if (share_ui.GetAlbum().GetCurrAlbumInfo() != null)
                {
                    string icon = share_ui.GetAlbum().GetCurrAlbumInfo();
                    detail.player_info.head = icon;
                    share_ui.GetUserDetialSelf().SetUserIcon(icon);
                    GetProcesser().GetUI().GetHud().SetUserIcon(icon);
                }
                share_ui.GetAlbum().Hide();
            }
        }

        /// <summary>
        /// Dropping both pings makes replies that arrive later skip their handlers. The login
        /// record is cleared before the Logout event carries the id, token and OnLogout callback to
        /// the account scene. With no login record, nothing is sent.
        /// </summary>
        internal void RequestLogout()
        {
            ping_sso = null;
            ping_sys_notice = null;
            LoginInfo info = DataManager.Get<LoginInfo>("login_data");
            if (info != null)
            {
                DataManager.Set("login_data", null);
                object[] args = new object[] 
                        {
                             info.user_id,
                            info.user_token,
                           new WWWServer.OnWWWOver(OnLogout),
                        };
                AccountScene.event_accont.CallEvent(AccountSceneEvent.Logout, args);
            }
        }

        void OnLogout(WWWServer.Result result, byte[] data)
        {
            IDictionary obj_ret = GetPayload(data);
            // The None error level is used for the logout reply.
            if (CheckProtocol(obj_ret, LobbyProcesser.ErrorLevel.None))
            {

            }
        }

        /// <summary>
        /// Clears the same local session state as RequestLogout without raising the account-scene
        /// Logout event.
        /// </summary>
        internal void OnLogout()
        {
            ping_sso = null;
            ping_sys_notice = null;
            DataManager.Set("login_data", null);
        }
    }
}
