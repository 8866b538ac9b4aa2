/*
 * Connects to a game server through a SocketThread, sends commands as dictionaries and hands
 * server responses to subscribers through two RespRemote tables: one keyed by Resp codes that
 * carries payload dictionaries, and one keyed by connection-level Event values. Responses in
 * resp_imp are published as soon as they arrive. Responses in resp_queue, plus Game_Result, are
 * queued and released one at a time by UpdateProtocol, and each release sets the delay before the
 * next. Update must run every frame: it counts down the reconnect window, advances the ping/pong
 * keepalive while the socket's last event is Connected, and drains the queue. A connect path sets
 * the address, OnConnect sends the handshake, a successful handshake reply turns pinging on, and
 * Dispose unhooks everything and disconnects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using com.brabenor.tool;
using com.brabenor.socket;
using com.brabenor.tool.encrypt;
using static com.telsaren.wolf.WolfGame;
using com.brabenor;
using spine.unity.starter;
using spine.unity;
using com.brabenor.ui;

namespace com.telsaren.wolf
{
    /// <summary>
    /// Hands itself to its own SocketListener as the ISocketLisenterProcess. One instance owns one
    /// listener, one PingServer and one protocol queue. After Dispose the listener is null, so
    /// later RegistFun and RemoveFun calls do nothing.
    /// </summary>
    public class WolfServer : ISocketLisenterProcess
    {
        /// <summary>
        /// Connection-level notices published through eventremote and read via GetEventRemote.
        /// Error_Code carries {ErrorFun, code string, message}, Reconnect carries {ReconnectState},
        /// and PingTimeOut and LogError carry null.
        /// </summary>
        public enum Event
        {
            PingTimeOut,
            LogError,
            Error_Code,
            Reconnect
        }
        /// <summary>
        /// Codes sent straight to OnProtocol on arrival, so they reach subscribers even while
        /// queued game steps are still waiting; Dispose walks the same array to unregister them.
        /// </summary>
        private Resp[] resp_imp=new Resp[]{
            Resp.Another_Login,
            Resp.Error_Invalid_Operation,
            Resp.Error_Hint,
            Resp.Error_Table_Not_Exsit,
            Resp.Brocast,
            Resp.User_State_Notify,
        Resp.Quit_Game_CB,
            Resp.Use_Item,
        Resp.Use_Item_Result,
            Resp.Send_Gift,
        Resp.Send_Gift_Result,
        Resp.SyncDiamond,
        };
        /// <summary>
        /// Game-flow codes routed to OnPushMessage and replayed in arrival order by UpdateProtocol,
        /// one per release, so each step can hold back the next one. Reconnect_Notify and
        /// ReconnectingStart empty this queue.
        /// </summary>
        private Resp[] resp_queue=new Resp[]{
            Resp.GOD_DO_NOW,
            Resp.Pick_Police_Result,
            Resp.Show_Death,
            Resp.State_Change,
            Resp.Table_Init,
            Resp.Talk_Notify,
            Resp.Wolf_Kill_Notify,
            Resp.Apply_Police_CB,
            Resp.Apply_Talk_Pass_CB,
            Resp.GOD_DO_CB,
            Resp.Pick_Police_CB,
            Resp.Talk_Pass_CB,
            Resp.Vote_Wolf_CB,
            Resp.Wolf_Kill_CB,
            Resp.Wolf_DO_Now,
            Resp.Police_Change,
            Resp.Apply_Police_Talk,
            Resp.Give_Police_Notify,
            Resp.Vote_Result,
            Resp.Hunter_Do,
            Resp.Hunter_Skill_CB,
            Resp.Hunter_Do_Result,
            Resp.Last_Words_Notify,
            Resp.Sper_Order_Notify,
            Resp.No_Vote_Police,
            Resp.Posioned,
            Resp.Police_Waiver,
            Resp.Wolf_Suicide_Notify_Start,
            Resp.Wolf_Suicide_Notify_End,
            Resp.Wolf_Suicide_Result,
            Resp.Police_Exit,
            Resp.Item_Use_State,
            Resp.Operator_End,
        };
        /// <summary>
        /// Seconds that ReconnectingStart allows before Update gives up and raises Event.Reconnect
        /// with ReconnectState.Fail.
        /// </summary>
        public const float Duration_Reconnecting = 10;
        public const string Tag_MJ_Server = "GameServer";
        /// <summary>
        /// Handshake bytes given to SocketThread.SetIP on every connect and reconnect path.
        /// </summary>
        public static byte[] Byte_Game_Handshake = new byte[4] { 76, 82, 83, 49 };
        static Encoding encoding = Encoding.UTF8;
        private SocketThread socket;
        private SocketListener listner;
        private const float Duratin_Ping = 4;
        private const float Duratin_Pong = 10;
        private ushort game_id;
        /// <summary>
        /// True from ReconnectingStart until a handshake reply, a Reconnect_Notify, the Update
        /// timeout or Dispose. While it is true, another ReconnectingStart returns at once.
        /// </summary>
        private bool in_reconnect;
        private float clock_reconnecting;
        private PingServer ping_server;
        private LoginInfo login_data;
        private RespRemote<Event,object[]> eventremote;
        private RespRemote<Resp, IDictionary> respremote;
        private MatchResult match_result;
        /// <summary>
        /// Counts Unity error and exception logs; only the first three raise Event.LogError, and
        /// later ones only raise the count.
        /// </summary>
        private int error_count;
        public WolfServer(SocketThread socket , MatchResult match_result)
        {
            this.respremote = new RespRemote<Resp,IDictionary>();
            this.eventremote = new RespRemote<Event,object[]>();
            this.match_result = match_result;
            this.socket = socket;
            // Must be created before the RegistFun calls below, because RegistFun skips
            // registration while listner is null.
            this.listner = new SocketListener(socket, (ISocketLisenterProcess)this);
            this.queue_protocol = new Queue<PayloadProtocol>();
            TestTool.Log("Wolf", "WolfGameServer----------------------:" + GetHashCode());
            //注册基础响应
            foreach (Resp resp in resp_imp)
            {
                RegistFun(resp, OnProtocol, false);
            }
            foreach (Resp resp in resp_queue)
            {
                RegistFun(resp, this.OnPushMessage, false);
            }
            // Game_Result disposes the connection in OnPushMessageEnd but is still queued, so it
            // reaches subscribers after the steps already waiting.
            RegistFun(Resp.Game_Result, this.OnPushMessageEnd, false);
            RegistFun(Resp.Reconnect_Notify, this.OnReconnetcing, false);
            RegistFun(Resp.Pong, this.OnPong, false);
            // Both shared-event handlers are removed again in Dispose; BroadcastReq forwards a
            // caller's dictionary to the server as Req.Brocast.
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.Resume, OnResume);
            DataManager.Get<EventManager<ShareEvent>>("event_share").RegistEvent(ShareEvent.BroadcastReq, OnBroadcastRequest);
            // Hooks Unity's global log stream, so errors anywhere in the app reach OnLogReceived
            // until Dispose unhooks it.
            Application.logMessageReceived += OnLogReceived;
            LoginConfig login_config = DataManager.Get<LoginConfig>("login_config");
            // Interval and timeout come from login_config. OnPing sends Req.Ping with no payload,
            // and OnTimeout raises Event.PingTimeOut. Pinging is switched on by SetPingState(true)
            // after a successful handshake or reconnect reply.
            ping_server = new PingServer(this.OnPing, this.OnTimeout, login_config.game_ping_time, login_config.game_time_out);
        }

        private void OnTimeout()
        {
            eventremote.Remote(Event.PingTimeOut, null);
        }

        private void OnPing()
        {
            SendData(Req.Ping, null);
        }

        /// <summary>
        /// Expects "host:port", e.g. "host:9000" gives port 9000; a missing or non-numeric port
        /// throws from the index or int.Parse. login_data is stored first because OnConnect reads
        /// user_id from it to build the handshake.
        /// </summary>
        internal void StartConnect(string server,LoginInfo login_data)
        {
            this.login_data = login_data;
            string[] servers=server.Split(':');
            socket.SetIP(servers[0], int.Parse(servers[1]), Byte_Game_Handshake);
            socket.StartConnect();
            socket.RegistConnect(OnConnect);
        }

        void OnLogReceived(string condition, string stackTrace, LogType type) 
        {
            // Warnings, asserts and plain logs are ignored.
            if (type == LogType.Error || type == LogType.Exception) 
            {
                if (error_count < 3) 
                {
                    eventremote.Remote(Event.LogError, null);
                }
                error_count++;
            }
        }
        Queue<PayloadProtocol> queue_protocol;
        /// <summary>
        /// Only enqueues; nothing reaches respremote until UpdateProtocol dequeues it.
        /// </summary>
        public void OnPushMessage(PayloadProtocol protocol)
        {
            this.queue_protocol.Enqueue(protocol);
        }

        public void OnPushMessageEnd(PayloadProtocol protocol)
        {
            // Dispose runs before the enqueue and does not clear the queue, so Update keeps
            // draining it and Game_Result is still delivered after the connection is closed.
            Dispose();
            this.queue_protocol.Enqueue(protocol);
        }
        /// <summary>
        /// Delay left before the next queued protocol may go out. It is set from the value
        /// respremote.Remote returns or from SetPortocolDuration, and reset to 0 by
        /// Reconnect_Notify.
        /// </summary>
        private float clock_protocol;
        /// <summary>
        /// Subtracts t on every call and releases at most one protocol once the clock is below
        /// zero. E.g. with the clock at 0.5 and t at 0.2, the third call (−0.1) releases the next
        /// item. The clock keeps falling while the queue is empty, so a later burst goes out one
        /// per call with no wait.
        /// </summary>
        public void UpdateProtocol(float t)
        {
            this.clock_protocol -=t;
            if (this.queue_protocol.Count > 0 && clock_protocol < -0.00f)
            {
                PayloadProtocol protocol = this.queue_protocol.Dequeue();
                // A protocol whose code is not "0" is dropped after raising Error_Code, and the
                // clock stays negative, so the next item goes out on the following call.
                if (CheckProtocol(protocol))
                {
                     // Subscribers get the inner "payload" entry, or null when that entry is not a
                     // Dictionary<string, object>, because of the as cast.
                     this.clock_protocol = this.respremote.Remote((Resp)protocol.GetCMD(), protocol.GetPayload<IDictionary>()["payload"] as Dictionary<string, object>);
                }
            }
        }
        private void OnBroadcastRequest(params object[] objs) 
        {
            // objs[0] must be a Dictionary<string, object>, or the cast throws.
            Dictionary<string, object> req = (Dictionary<string, object>)objs[0];
            this.SendData(Req.Brocast, req);
        }
        private void OnBroadCastResp(PayloadProtocol protocal) 
        {
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.BroadcastResp, protocal.GetPayload<IDictionary>());
        }
        /// <summary>
        /// Callback registered by every connect path. Error and handshake error raise Error_Code
        /// "2", connect failure raises "3", and each of these stops pinging. Reconnecting does
        /// nothing, and any other event only stops pinging.
        /// </summary>
        private void OnConnect(SocketEvent evt)
        {
            TestTool.Log("Wolf", "OnConnect:" + evt);

            if (evt == SocketEvent.Connected)
            {
                IDictionary payload;
                payload = new Dictionary<string, object>();
                // Handshake identity: user id as a string, the matched room and the displayed
                // client version, plus debug data only when DebugMode returns some.
                payload.Add("user_id", login_data.user_id.ToString());
                payload.Add("room_id", match_result.room_id);
                payload.Add("version", DataManager.Get<string>("display_version"));

                var debug = DebugMode.GetDebug();
                if (debug != null) {
                    payload.Add("debug", debug);
                }

                // Registered with once=true before sending, so only the next reply is handled;
                // each later connect registers it again.
                RegistFun(Resp.HandShake_CB, OnHandShake, true);
                this.SendData(Req.HandShake, payload);
            }
            else if (evt == SocketEvent.Error || evt==SocketEvent.HanderShakeError)
            {
                //断线了，注意。
                if (ping_server != null)
                {
                    ping_server.SetPingState(false);
                }
                eventremote.Remote(Event.Error_Code, new object[] { ErrorFun.Reconnect, "2", "与服务器断开连接，请重新连接" });
            }
            else if (evt == SocketEvent.Connect_Fail)
            {
                //断线了，注意。
                if (ping_server != null)
                {
                    ping_server.SetPingState(false);
                }

                eventremote.Remote(Event.Error_Code, new object[] { ErrorFun.Reconnect, "3", "无法连接到服务器" });
            }
            else if (evt == SocketEvent.Reconnecting)
            {
                //断线了，注意。
            }
            else {
                if (ping_server != null)
                {
                    ping_server.SetPingState(false);
                }
            }
        }

        /// <summary>
        /// 延迟处理，免得底层出现循环调用 
        /// </summary>
        /// <param name="objs"></param>
        private void OnDelayHandshake(params object[] objs)
        {
            IDictionary payload;
            payload = new Dictionary<string, object>();
            payload.Add("user_id", login_data.user_id.ToString());
            payload.Add("room_id", match_result.room_id);
            payload.Add("version", DataManager.Get<string>("display_version"));

            var debug = DebugMode.GetDebug();
            if (debug != null) {
                payload.Add("debug", debug);
            }

            RegistFun(Resp.HandShake_CB, OnHandShake, true);
            this.SendData(Req.HandShake, payload);
        }


        /// <summary>
        /// in_reconnect is cleared even when the reply carries an error code, so the Update timeout
        /// stops either way. Pinging starts only on code "0", and the reply is then published like
        /// any other response.
        /// </summary>
        private void OnHandShake(PayloadProtocol protocal)
        {
            this.in_reconnect = false;
            if (CheckProtocol(protocal))
            {
                this.ping_server.SetPingState(true);
                this.respremote.Remote((Resp)protocal.GetCMD(), protocal.GetPayload<IDictionary>()["payload"] as Dictionary<string, object>);
            }
        }
        /// <summary>
        /// 注意，如果协议已经处理过了不脱离这个
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="fun"></param>
        private void RegistFun(Resp cmd, SocketListener.Recieve fun, bool once)
        {
            // With once=true the listener is asked to drop the handler after its first call.
            if (this.listner != null)
            {
                this.listner.Regist((int)cmd, fun, once);
            }
        }

        /// <summary>
        /// Reads the string field "msgcode" as the Resp number, e.g. "2008" becomes Show_Death.
        /// Numbers not defined in Resp return null; a missing or non-numeric msgcode throws from
        /// the cast or int.Parse.
        /// </summary>
        public PayloadProtocol Parse(byte[] data)
        {
            IDictionary payload = ProtocolEx.ParsePayload2<IDictionary>(data, 0);
            int msg_code = int.Parse((string)payload["msgcode"]);
            if (Enum.IsDefined(typeof(Resp), msg_code))
            {
                PayloadMahjong protocal = new PayloadMahjong(payload, msg_code);
                return protocal;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The string "code" decides the result: "0" passes. Any other value is cast to ErrorFun
        /// and published as Error_Code with the raw code and "msg", e.g. "5002" gives
        /// (ErrorFun)5002 even when ErrorFun names no such value. A non-numeric code throws.
        /// </summary>
        public bool CheckProtocol(PayloadProtocol protocal, bool tryconnect = true)
        {
            IDictionary payload = protocal.GetPayload<IDictionary>();
            string ret = (string)payload["code"];
            if (ret == "0")
            {
                return true;
            }
            else
            {
                ErrorFun error = (ErrorFun)int.Parse(ret);
                eventremote.Remote(Event.Error_Code, new object[] { error, ret, (string)payload["msg"] });
                return false;
            }
        }

        /// <summary>
        /// Wraps the request as {"cmd": Req number as a string, "payload": payload}, e.g.
        /// Req.Vote_Kill sends "cmd":"14". With a null payload the "payload" key is left out, as
        /// for Ping; empty dictionaries still send an empty "payload".
        /// </summary>
        private void SendData(Req req, IDictionary payload)
        {
            LoginInfo mahjong = this.login_data;
            IDictionary protocal = new Dictionary<string, object>();
            protocal.Add("cmd", ((ushort)req).ToString());
            if (payload != null)
            {
                protocal.Add("payload", payload);
            }
            socket.SendData(ProtocolEx.GetData(protocal));
        }

        /// <summary>
        /// 重连请求
        /// </summary>
        public void RequestReconnecting()
        {
        }

        /// <summary>
        /// Server-pushed reconnect: empties the queue and zeroes the clock, so steps queued before
        /// the reconnect are not replayed after it. Pinging resumes only after subscribers have
        /// handled a successful reply.
        /// </summary>
        private void OnReconnetcing(PayloadProtocol protocal)
        {

            this.queue_protocol.Clear();
            this.clock_protocol=0;
            this.in_reconnect = false;
            if (CheckProtocol(protocal, false))
            {
                this.respremote.Remote((Resp)protocal.GetCMD(), protocal.GetPayload<IDictionary>()["payload"] as Dictionary<string, object>);
                this.ping_server.SetPingState(true);
            }
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLogReceived;
            TestTool.Log("Wolf","-----------------------------------------------------On Server Dispose:" + GetHashCode());
            //主要的销毁内容
            this.in_reconnect = false;
            // ping_server is used without a null check; the constructor always creates it.
            this.ping_server.SetPingState(false);
            foreach (Resp resp in this.resp_imp)
            {
                RemoveFun(resp, OnProtocol);
            }
            foreach (Resp resp in this.resp_queue)
            {
                RemoveFun(resp, OnPushMessage);
            }
            this.RemoveFun(Resp.Game_Result, this.OnPushMessageEnd);
            // After the first Dispose the listener is null, so in a repeated call the RemoveFun
            // loops above do nothing.
            if (this.listner != null)
            {
                this.listner.Destory();
                this.listner = null;
            }
            // Disconnect also removes OnConnect from the socket, so no late connect event reaches
            // this instance.
            Disconnect();

            DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.Resume, OnResume);
            DataManager.Get<EventManager<ShareEvent>>("event_share").RemoveEvent(ShareEvent.BroadcastReq, OnBroadcastRequest);
        }

        private void RemoveFun(Resp resp, SocketListener.Recieve fun)
        {
            if (this.listner != null)
            {
                this.listner.Remove((int)resp, fun);
            }
        }
        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="protocal"></param>
        private void OnProtocol(PayloadProtocol protocal)
        {
            if(CheckProtocol(protocal))
            {
                this.respremote.Remote((Resp)protocal.GetCMD(), protocal.GetPayload<IDictionary>()["payload"] as Dictionary<string, object>);
            }
        }
        /// <summary>
        /// 更新方法
        /// </summary>
        /// <param name="step"></param>
        public void Update(float step)
        {
            if (this.in_reconnect)
            {
                this.clock_reconnecting -= step;
                // With the 10-second window and a step of 0.5, the 20th call reaches exactly 0,
                // which does not trigger; the 21st call (−0.5) disconnects and reports Fail.
                if (this.clock_reconnecting < 0)
                {
                    //重连超时。退出重连
                    this.in_reconnect = false;
                    Disconnect();
                    eventremote.Remote(Event.Reconnect, new object[] { ReconnectState.Fail });
                }
            }
            if (this.socket.GetLastEvent()==SocketEvent.Connected)
            {
                ping_server.Update(step);
            }
            UpdateProtocol(step);
        }
        private void OnResume(params object[] objs)
        {
            //应用程序从后台返回
            TestTool.Log("Wolf","OnResume:");
            // Leaves resync of ping timing after a return from background to PingServer.Resume.
            ping_server.Resume();
        }
        private void OnPong(PayloadProtocol protocal)
        {
            ping_server.OnPong();
        }

        /// <summary>
        /// Returns at once while a reconnect is already running. Otherwise it stops pinging, drops
        /// queued steps and opens the reconnect window before connecting again.
        /// </summary>
        public void ReconnectingStart(string server_ip)
        {
            if (in_reconnect)
            {
                return;
            }
            TestTool.Log("Wolf","ReconnectingStart:" + server_ip);
            this.ping_server.SetPingState(false);
            this.queue_protocol.Clear();
            in_reconnect = true;
            this.clock_reconnecting = Duration_Reconnecting;
            // A socket still reporting Connected is closed first, and the new connect is scheduled
            // on the shared delay_timer, which passes server_ip to OnReconnectingDelay. Otherwise
            // it connects straight away.
            if (IsConnected())
            {
                Disconnect();
                //请求重连
                DataManager.Get<DelayTimer>("delay_timer").Add(OnReconnectingDelay, 1, server_ip);
            }
            else
            {
                //不会再次断开连接
                string[] servers = server_ip.Split(':');
                socket.SetIP(servers[0], int.Parse(servers[1]), Byte_Game_Handshake);
                socket.StartConnect();
                socket.RegistConnect(OnConnect);
            }
        }

        private void OnReconnectDialog(SelectMessageBoxRelation box, bool b, object[] objs)
        {
            box.Destroy();
            if (b)
            {
                //点击确认按钮。则连接
                string ip =(string) objs[0];
                string[] servers = ip.Split(':');
                socket.SetIP(servers[0], int.Parse(servers[1]), Byte_Game_Handshake);
                socket.StartConnect();
                socket.RegistConnect(OnConnect);
            }
        }
        /// <summary>
        /// server_ip arrives as objs[0]; repeats the StartConnect steps but keeps the login_data
        /// stored earlier.
        /// </summary>
        private void OnReconnectingDelay(params object[] objs)
        {
            string ip = (string)objs[0];
            string[] servers = ip.Split(':');
            socket.SetIP(servers[0], int.Parse(servers[1]), Byte_Game_Handshake);
            socket.StartConnect();
            socket.RegistConnect(OnConnect);
        }

        /// <summary>
        /// 发送投票的请求
        /// </summary>
        /// <param name="index"></param>
        public void RequestVotePolice(int index)
        {
            // Seat index is sent as a string under "pick_who", as in the other index-based
            // requests.
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("pick_who", index.ToString());
            SendData(Req.Pick_Police, playload);
        }

        public void RequestCampation(bool p)
        {
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("apply", p ? "1":"0");//申请警长
            SendData(Req.Apply_Police, playload);
        }

        /// <summary>
        /// Sends the same message as RequestProphet: GOD_DO with the index as "oprt".
        /// </summary>
        public void RequestGuard(int index)
        {
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("oprt", index.ToString());
            SendData(Req.GOD_DO, playload);
        }

        public void RequestProphet(int index)
        {
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("oprt", index .ToString());
            SendData(Req.GOD_DO, playload);
        }

        public void RequestKill(int index)
        {
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("kill_who", index.ToString());
            SendData(Req.Wolf_Kill, playload);
        }

        public void RequestDragNone()
        {
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("oprt", "BYY");
            SendData(Req.GOD_DO, playload);
        }

        public void RequestDrag()
        {
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("oprt", "JY");
            SendData(Req.GOD_DO, playload);
        }
        /// <summary>
        /// "oprt" is the literal prefix followed by the index, e.g. index 3 gives "DY|3".
        /// </summary>
        public void RequestPosion(int index_posion)
        {
            IDictionary playload = new Dictionary<string, object>();
            playload.Add("oprt", "DY|" + index_posion);
            SendData(Req.GOD_DO, playload);
        }
        public void RequestVoteWolf(int index)
        {
            IDictionary playload = new Dictionary<string, object>();
           
            playload.Add("vote_who", index .ToString());
            // Sent as Req.Vote_Kill; the server's reply code is Vote_Wolf_CB (1014).
            SendData(Req.Vote_Kill, playload);
        }

        public void RequestShot(int index)
        {
            IDictionary playload = new Dictionary<string, object>();

            playload.Add("kill_who", index.ToString());
            // Shares the "kill_who" key with RequestKill but goes out as Req.Hunter_Skill.
            SendData(Req.Hunter_Skill, playload);
        }

        public void RequestPoliceTransfer(int index)
        {
            IDictionary payload = new Dictionary<string, object>();
            payload.Add("give_to", index.ToString());
            SendData(Req.Give_Police, payload);

        }

        public void RequestTalkPass()
        {
            IDictionary payload = new Dictionary<string, object>();
            // The empty dictionary still adds an empty "payload" entry, unlike a null payload.
            SendData(Req.Talk_Pass, payload);

        }
        public void RequestPoliceWordsPass()
        {
            //警长发言pass
            IDictionary payload = new Dictionary<string, object>();
            SendData(Req.Apply_Talk_Pass, payload);
        }
        /// <summary>
        /// 警长退水
        /// </summary>
        public void RequestPoliceExit()
        {
            IDictionary payload = new Dictionary<string, object>();
            SendData(Req.Police_Exit, payload);
        }

        public void RequestLastWordsPass()
        {
            IDictionary payload = new Dictionary<string, object>();
            SendData(Req.Last_Words_Pass, payload);
        }

        public void RequestTalkOrder(int p)
        {
            IDictionary payload = new Dictionary<string, object>();
            payload.Add("order_way", p.ToString());
            SendData(Req.Spec_Order, payload);
        }

        /// <summary>
        /// Replaces the current delay, e.g. setting 2 holds the next queued step until the steps
        /// passed to Update add up to more than 2.
        /// </summary>
        public void SetPortocolDuration(float p)
        {
            this.clock_protocol = p;
        }

        /// <summary>
        /// Subscribers register on this table for Resp codes and receive the inner payload
        /// dictionaries.
        /// </summary>
        public RespRemote<Resp, IDictionary> GetRemote()
        {
            return respremote;
        }

        public void RequestSuicide()
        {
            IDictionary payload = new Dictionary<string, object>();
            SendData(Req.Wolf_Suicide, payload);
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            if (this.socket != null)
            {
                if (this.socket.IsConnect())
                {
                    this.socket.DisConnect();
                }
                this.socket.RemoveConnect(OnConnect);
            }
            if (this.ping_server != null)
            {
                this.ping_server.SetPingState(false);
            }
        }

        public bool IsConnected()
        {
            // Based on the last socket event, not a live probe.
            return this.socket.GetLastEvent() == SocketEvent.Connected;
        }

        /// <summary>
        /// Command numbers sent as the "cmd" string. A response numbered 1000 higher pairs with
        /// some of them, e.g. Vote_Kill 14 with Vote_Wolf_CB 1014 and Ping 27 with Pong 1027.
        /// </summary>
        private enum Req
        {
            HandShake=1,
            GOD_DO=11,
            Pick_Police=12,
            Talk_Pass=13,
            Vote_Kill=14,
            Apply_Police=15,
            Apply_Talk_Pass=16,
            Give_Police=17,
            Hunter_Skill=18,
            Spec_Order=19,
            Last_Words_Pass = 21,
            Wolf_Kill=10,
            Wolf_Suicide=23,
            Police_Exit=24,
            Ping=27,
            Brocast = 20,
            Use_Item = 25,
            Send_Gift = 26,
            Quit_Game = 28,
            SyncDiamond = 29
        }
        //服务器通知
        public enum Resp
        {
            /// <summary>
            /// Values are matched against the numeric "msgcode" in Parse. Each value in the 1000s
            /// is a Req value plus 1000; values in the 2000s and 5000s have no request counterpart.
            /// </summary>
            Pong = 1027,
            //广播服务器
            Brocast = 1020,
            //握手响应
            HandShake_CB = 1001,
            //神操作响应
            GOD_DO_CB = 1011,
            //电警长响应
            Pick_Police_CB = 1012,
            //发言结束表示结束
            Talk_Pass_CB = 1013,
            //投票狼的响应
            Vote_Wolf_CB = 1014,
            //狼杀人响应
            Wolf_Kill_CB = 1010,
            //申请发言服务器响应
            Apply_Police_CB = 1015,
            Apply_Talk_Pass_CB = 1016,
            Hunter_Skill_CB = 1018,
            //退出游戏服务器通知客户端
            Quit_Game_CB = 1028,
            //特殊响应列表
            SyncDiamond = 1029,

            //未定义响应列表
            Another_Login = 2001,
            //警长讲话响应2011
            Apply_Police_Talk = 2011,
            //狼人动作未知可以使用。用于发送使用的技能
            GOD_DO_NOW = 2005,
            //电警长的结果
            Pick_Police_Result = 2006,
            //警长变更，明确当前的警长
            Police_Change = 2007,
            //死亡你告知客户端谁死亡
            Show_Death = 2008,
            //改变状态，用于通知客户端状态改变
            State_Change = 2002,
            //初始化
            Table_Init = 2003,
            //允许那个人发言
            Talk_Notify = 2009,
            //狼人2004
            Wolf_Kill_Notify = 2004,
            //告知客户端投票的结果
            Vote_Result = 2010,
            //狼人现在可以杀人了
            Wolf_DO_Now = 2012,
            //告知警长移交
            Give_Police_Notify = 2013,
            //游戏结果
            Game_Result=2014,
            //告知猎人开枪，方便客户端显示确定按钮
            Hunter_Do = 2015,
            Hunter_Do_Result = 2017,
            Last_Words_Notify=2018,
            //特殊发言通知
            Sper_Order_Notify = 2016,
            No_Vote_Police = 2019,
            Posioned = 2021,
            Police_Waiver = 2022,
            //狼人自爆通知
            Wolf_Suicide_Notify_Start = 2023,
            Wolf_Suicide_Result = 2024,
            Police_Exit=2025,
            Wolf_Suicide_Notify_End = 2026,
            User_State_Notify = 2020,

            //服务器主动下发请求重连接
            Reconnect_Notify=2027,
            //合并游戏的最后一条消息通知
            Operator_End=2031,
            //错误信息
            Error_Hint = 5003,
            Error_Invalid_Operation = 5002,
            Error_Table_Not_Exsit = 5001,
            // 使用道具
            Use_Item = 1025,
            // 发送魔法表情
            Send_Gift = 1026,
            // 道具使用状态
            Item_Use_State = 2028,
            // 使用道具响应
            Use_Item_Result = 2029,
            // 发送魔法表情响应
            Send_Gift_Result = 2030,
        }


        /// <summary>
        /// Connection events (ping timeout, log error, error code, reconnect result) are subscribed
        /// through this table.
        /// </summary>
        internal RespRemote<Event, object[]> GetEventRemote()
        {
            return eventremote;
        }


        internal void RequestSyncDiamond()
        {
            IDictionary payload = new Dictionary<string, object>();
            SendData(Req.SyncDiamond, payload);
        }


        public void RequestItem(string p)
        {
            IDictionary payload = new Dictionary<string, object>();
            // The caller's string goes out unchanged as "oprt".
            payload.Add("oprt", p);
            SendData(Req.Use_Item, payload);
        }

        public void RequestSendGift(string p, int player)
        {
            IDictionary payload = new Dictionary<string, object>();
            // "oprt" joins the two arguments with "|", e.g. "x" and player 2 give "x|2".
            payload.Add("oprt", p + "|" + player);
            SendData(Req.Send_Gift, payload);
        }

        public void RemoteLogin()
        {
            // Full teardown through Dispose; the queue is not cleared, so steps already queued
            // still dispatch while Update keeps running.
            Dispose();
        }

        public void RequestExitGame()
        {
            IDictionary payload = new Dictionary<string, object>();
            SendData(Req.Quit_Game, payload);
        }

        public float GetPingMS()
        {
            // Delegates to the PingServer created in the constructor.
            return this.ping_server.GetPingMS();
        }
    }


    //测试模块
    public class WolfServerTest
    {
        private WolfGame game;

        public WolfServerTest(WolfGame game)
        { }

        public void Update(float p)
        { }

        public void RequestVotePolice(int index)
        { }

        public void RequestCampation(bool p)
        { }

        public void RequestGuard(int index)
        { }

        public void RequestProphet(int index)
        { }

        public void RequestKill(int index)
        { }

        public void RequestDragNone()
        { }

        public void RequestDrag()
        { }

        public void RequestPosion(int index_posion)
        { }

        public void RequestVoteWolf(int index)
        { }
    }
}
