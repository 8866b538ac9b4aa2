/*
 * Connects to a match server over a socket, sends match-queue and ready requests, and passes the
 * server's replies on as Resp events through the RespRemote returned by GetRemote. Call
 * SetLoginData and SetMode before MatchQueueEnter, because OnConnect reads both to build the match
 * request. Parse turns raw bytes into payloads for defined Resp codes, and the listener hands them
 * to OnMessage or OnPong by command code. A PingServer pings while Update sees a connected socket;
 * its timeout callback closes the connection and raises PingTimeout.
 */
namespace com.telsaren.wolf.lobby
{
    using com.brabenor.socket;
    using com.brabenor.tool;
    using com.brabenor.ui;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class MatchServer : ISocketLisenterProcess
    {
        private const string tag_lobby = "Lobby";
        /// <summary>
        /// Passed to SetIP in DoConnect as the handshake bytes for the match connection.
        /// </summary>
        public static byte[] Byte_Match_Handshake = new byte[] { byte.Parse("77"), byte.Parse("84"), byte.Parse("72"), byte.Parse("49") };

        private SocketThread socket;
        private IProcesser processer;
        private SocketListener listener;
        private RespRemote<Resp, IDictionary> respremote;
        private PingServer ping_server;

        public LoginInfo login_data;
        string match_mode;
        /// <summary>
        /// Set when MatchQueueEnter schedules a reconnect; Disconnect and DoConnect clear it, so a
        /// Disconnect during the delay cancels the scheduled connect.
        /// </summary>
        private bool connect_pending;

        private enum Req
        {
            Match = 8000,
            Ping = 8008,
            Join_Game = 101,
            Join_Room = 105,
            Create_Game = 100,
            Ready = 8001,
        }
        public enum Resp
        {
            /// <summary>
            /// Interupt and PingTimeout are raised locally by this class with a null payload, from
            /// OnConnect and OnPingTimeOut.
            /// </summary>
            Interupt = -1,
            PingTimeout = -2,
            Match = 8100,
            Pong = 8108,
            Another_Login = 8801, // 同一用户多终端登录=>强制退出本地
            Match_Prepare = 8802, // 匹配完成随机等待
            Ready = 8803,// 准备完毕
            Match_Result = 8804, // 匹配完成结果
            Match_Player = 8004,
        }

        public MatchServer(SocketThread socket, IProcesser processer, LoginConfig login_config)
        {
            this.socket = socket;
            respremote = new RespRemote<Resp, IDictionary>();
            this.processer = processer;
            listener = new SocketListener(socket, this);

            // Handlers are registered with once set to false, so they stay active across repeated
            // connections.
            RegistFun(Resp.Match, OnMessage, false);
            RegistFun(Resp.Another_Login, OnMessage, false);
            RegistFun(Resp.Match_Prepare, OnMessage, false);
            RegistFun(Resp.Ready, OnMessage, false);
            RegistFun(Resp.Match_Result, OnMessage, false);
            RegistFun(Resp.Match_Player, OnMessage, false);
            RegistFun(Resp.Pong, OnPong, false);

            ping_server = new PingServer(OnPing, OnPingTimeOut, login_config.match_ping_time, login_config.match_time_out);
        }

        private void OnPingTimeOut()
        {
            // Listeners receive PingTimeout only after the socket has already been closed.
            SetPing(false);
            Disconnect();
            respremote.Remote(Resp.PingTimeout, null);
        }

        private void OnPing()
        {
            SendData(Req.Ping, null);
        }

        void OnPong(PayloadProtocol protocal)
        {
            ping_server.OnPong();
        }

        private void OnMessage(PayloadProtocol protocal)
        {
            if (CheckProtocol(protocal.GetPayload<IDictionary>()))
            {
                Resp resp = (Resp)protocal.GetCMD();
                // Replies with a non-zero code never reach listeners, and the inner "payload" goes
                // through an as-cast, so listeners get null when it is not a Dictionary<string,
                // object>.
                respremote.Remote(resp, protocal.GetPayload<IDictionary>()["payload"] as Dictionary<string, object>);
            }
        }

        public void Dispose()
        {
            Disconnect();
            TestTool.Log(tag_lobby, "OnDispose listener");
            if (listener != null)
            {
                // Nulling the listener makes a second Dispose skip this block.
                listener.Destory();
                listener = null;
            }
        }

        public RespRemote<Resp, IDictionary> GetRemote()
        {
            return respremote;
        }

        void OnConnect(SocketEvent evt)
        {
            TestTool.Log(tag_lobby, "OnConnect:" + evt);
            // Any event other than Connect is reported as Interupt. The match request carries the
            // user id as a string, the token and the mode from SetMode.
            if (evt == SocketEvent.Connect)
            {
                IDictionary dic = new Dictionary<string, object>();
                dic.Add("user_id", login_data.user_id.ToString());
                dic.Add("token", login_data.user_token);
                dic.Add("mode", match_mode);
                SendData(Req.Match, dic);
            }
            else
            {
                respremote.Remote(Resp.Interupt, null);
            }
        }

        void OnReconnecting(MessageBoxRelation box, params object[] objs)
        {
            box.Destroy();
        }

        private void RegistFun(Resp resp, SocketListener.Recieve fun, bool once)
        {
            listener.Regist((int)resp, fun, once);
        }

        void SendData(Req req, IDictionary payload)
        {
            IDictionary dic = new Dictionary<string, object>();

            // The command travels as its decimal string, e.g. Req.Ready becomes "8001"; a null
            // payload, as for Ping, leaves out the "payload" key.
            dic.Add("cmd", ((ushort)req).ToString());
            if (payload != null)
            {
                dic.Add("payload", payload);
            }
            socket.SendData(ProtocolEx.GetData(dic));
        }

        public PayloadProtocol Parse(byte[] data)
        {
            IDictionary dic = ProtocolEx.ParsePayload2<IDictionary>(data, 0);
            // msgcode must be a numeric string or int.Parse throws; codes not defined in Resp
            // yield null instead of a payload.
            int msgcode = int.Parse((string)dic["msgcode"]);

            if (Enum.IsDefined(typeof(Resp), msgcode))
            {
                PayloadMahjong p = new PayloadMahjong(dic, msgcode);
                return p;
            }

            return null;
        }

        public bool CheckProtocol(IDictionary payload, bool tryconnect = true)
        {
            string code = (string)payload["code"];
            // Only "0" counts as success; any other code goes to the processer's error handler
            // together with "msg".
            if (code == "0")
            {
                return true;
            }
            else
            {
                processer.OnErrcode(code, (string)payload["msg"]);
                return false;
            }
        }

        internal void EndScene()
        {
            Dispose();
        }

        internal void SetMode(string mode)
        {
            match_mode = mode;
        }

        internal void MatchQueueEnter()
        {
            // An open connection is closed first, and the new one starts after a 1.0 delay on the
            // shared delay timer instead of at once.
            if (socket.IsConnect())
            {
                Disconnect();
                connect_pending = true;
                DataManager.Get<DelayTimer>("delay_timer").Add(DoDelayedConnect, 1.0f);
            }
            else
            {
                DoConnect();
            }

        }

        private void DoDelayedConnect(params object[] objs)
        {
            if (connect_pending)
            {
                DoConnect(objs);
            }
        }

        private void DoConnect(params object[] objs)
        {
            connect_pending = false;
            // match_server is read as host and port separated by a colon; a value without a colon
            // throws on sp[1].
            LoginConfig config = DataManager.Get<LoginConfig>("login_config");
            string match_server = config.match_server;
            string[] sp = match_server.Split(':');
            socket.SetIP(sp[0], int.Parse(sp[1]), Byte_Match_Handshake);
            socket.StartConnect();
            // OnConnect is registered after StartConnect and removed again in Disconnect.
            socket.RegistConnect(OnConnect);
        }

        internal void MatchQueueExit()
        {
            Disconnect();
        }

        internal void MatchReady(string p, bool result)
        {
            IDictionary payload = new Dictionary<string, object>();
            payload.Add("prepare_id", p);
            // ready goes out as "1" or "0" along with the given prepare id.
            payload.Add("ready", result ? "1" : "0");
            SendData(Req.Ready, payload);
        }

        internal void Disconnect()
        {
            TestTool.Log(tag_lobby, "Diconnect Match:");
            connect_pending = false;
            socket.RemoveConnect(OnConnect);
            // DisConnect runs only on a live socket, but handler removal and the ping shutdown
            // happen either way.
            if (socket.IsConnect())
            {
                socket.DisConnect();
            }
            SetPing(false);
        }

        public void SetPing(bool enable)
        {
            ping_server.SetPingState(enable);
        }

        public void Update(float step)//lobby  update
        {
            // Pings and the timeout clock only advance while the socket's last event is Connect.
            if (socket.GetLastEvent() == SocketEvent.Connect)
            {
                ping_server.Update(step);
            }
        }

        internal void SetLoginData(LoginInfo login_data)
        {
            this.login_data = login_data;
        }
    }
}
