#define SSL

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using com.brabenor.tool;
#if SSL
using System.Net.Security;
#endif

namespace com.brabenor.socket
{
    public class SocketThread : MonoBehaviour
    {
        public delegate void FunListener(byte[] data);
        public delegate void FunConect(SocketEvent evt);

        public const string tag_socket = "Socket";
        public const string tag_socket_lock = "SocketLock";
        const int Max_Size = 32768;
        [SerializeField]
        private float timeout = 5.0f;
        [SerializeField]
        private bool use_ssl = true;

        /// <summary>
        /// 是否禁用Tcp的socket延时功能
        /// </summary>
        public static bool Tcp_Nodelay = true;

        float connect_clock = 0;
        private SocketEvent evt_last = SocketEvent.None;
        Thread thread_read;
        Thread thread_send;

#if SSL
        SslTcpClient client = null;
#endif
        Queue<byte[]> queue_recieve;
        Queue<byte[]> queue_send;
        Queue<SocketEvent> queue_event;
        bool run = true;
        byte[] buffer = new byte[Max_Size];

        byte[] data_head = new byte[4];
        byte[] data_int = new byte[4];
        byte[] data_short = new byte[2];

        byte[] HEAD;
        List<FunListener> evt_listener;
        List<FunConect> evt_connect;

        SocketSender sender;

        void Awake()
        {
            queue_recieve = new Queue<byte[]>();
            queue_event = new Queue<SocketEvent>();
            queue_send = new Queue<byte[]>();

            thread_read = new Thread(RecieveThread);
            thread_send = new Thread(SendThread);
            thread_read.Start();
            thread_send.Start();

            evt_listener = new List<FunListener>();
            evt_connect = new List<FunConect>();
        }

        public void SetPing(Action onping ,float duration_ping,float duration_pong,float duration_disconnect)
        {
            sender = new SocketSender(this ,onping, duration_ping, duration_pong, duration_disconnect);
        }

        public void SetIP(string ip, int port, byte[] HEAD)
        {
            this.HEAD = HEAD;
#if SSL
            client = new SslTcpClient(ip, port, "", use_ssl);
#endif
        }

        public void StartConnect()
        {
            connect_clock = timeout;
            client.StartConnect(OnSocket);
        }

        public void RegistListener(FunListener listener)
        {
            if (!evt_listener.Contains(listener))
            {
                evt_listener.Add(listener);
            }else
            {
                TestTool.Log(tag_socket, "Listener Exsit In Regist");
            }
        }

        public void RemoveListener(FunListener listener)
        {
            if (evt_listener.Contains(listener))
            {
                evt_listener.Remove(listener);
            }else
            {
                TestTool.Log(tag_socket, "Listener Not Exsit In Remove");
            }
        }

        public void RegistConnect(FunConect connect)
        {
            if (!evt_connect.Contains(connect))
            {
                evt_connect.Add(connect);
            }else
            {
                TestTool.Log(tag_socket, "Connect Exsit In Regist");
            }
        }

        public void RemoveConnect(FunConect connect)
        {
            if (evt_connect.Contains(connect))
            {
                evt_connect.Remove(connect);
            }else
            {
                TestTool.Log(tag_socket, "Connect Not Exsit In Remove");
            }
        }

        private void ClearMessage()
        {
            lock(queue_send)
            {
                try
                {
                    queue_send.Clear();
                }catch(Exception e)
                {
                    TestTool.LogWarning(tag_socket_lock, "Clear Message:" + e.Message);
                }
            }
            lock(queue_recieve)
            {
                try
                {
                    queue_recieve.Clear();
                }catch(Exception e)
                {
                    TestTool.LogWarning(tag_socket_lock, "Clear Mesaage:" + e.Message);
                }
            }
        }

        private void OnSocket(SocketEvent evt)
        {
            switch (evt)
            {
                case SocketEvent.Connect_Sucess:
                    ClearMessage();
                    ClearEvent();
                    SendMessage(HEAD);
                    AddEvent(evt);
                    break;
                case SocketEvent.Connect_Interupt:
                case SocketEvent.Ping_Interupt:
#if SSL
                    if (client != null)
                    {
                        client.Disconnect();
                    }
#endif
                    sender = null;
                    if(evt_last == SocketEvent.Connect_Sucess)
                    {
                        AddEvent(evt);
                    }
                    break;
                case SocketEvent.Connect_Fail:
                case SocketEvent.Connect_Timeout:
#if SSL
                    if (client != null)
                    {
                        client.Disconnect();
                    }
#endif
                    sender = null;
                    AddEvent(evt);
                    break;
                case SocketEvent.Disconnect:
                    ClearMessage();
                    sender = null;
                    break;
            }
            TestTool.Log(SocketThread.tag_socket, "OnConnect:" + evt);

            evt_last = evt;
        }

        private void AddEvent(SocketEvent evt)
        {
            lock (queue_event)
            {
                try
                {
                    queue_event.Enqueue(evt);
                } catch (Exception e)
                {
                    TestTool.LogWarning(SocketThread.tag_socket_lock, "On Socket Event:" + e.Message);
                }
            }
        }

        public void ClearEvent()
        {
            lock (queue_event)
            {
                try
                {
                    queue_event.Clear();
                } catch (Exception e)
                {
                    TestTool.LogWarning(SocketThread.tag_socket_lock, "Clear Event:" + e.Message);
                }
            }
        }

        void RecieveThread()
        {
            while (run)
            {
                try
                {
                    if (evt_last == SocketEvent.Connect_Sucess)
                    {
                        byte[] message = ReadMessage();
                        if (message != null)
                        {
                            TestTool.Log(SocketThread.tag_socket, "Read Data:" + message.Length);
                            if (message.Length > 0)
                            {
                                lock (queue_recieve)
                                {
                                    try
                                    {
                                        queue_recieve.Enqueue(message);

                                    }catch(System.Exception e)
                                    {
                                        OnSocket(SocketEvent.Connect_Interupt);
                                        TestTool.LogWarning(SocketThread.tag_socket_lock, "Recieve On Thread:" + e.Message);
                                    }
                                }
                            }
                        }
                    }
                }catch(System.Exception e)
                {
                    TestTool.Log(SocketThread.tag_socket, "RecieveThread Exception:" + e.Message +"  "+ e.StackTrace);
                    OnSocket(SocketEvent.Connect_Interupt);
                }
                Thread.Sleep(1);
            }
        }

        void Reset(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0;
            }
        }

        public byte[] ReadMessage()
        {
#if SSL
            if (client == null)
            {
                return null;
            }

            if (!client.IsConnected() )
            {
                OnSocket(SocketEvent.Connect_Interupt);
                return null;
            }

            Stream ssl = client.GetSteam();
            if (ssl == null || !ssl.CanRead)
            {
                return null;
            }

            ushort total_size = ReadUint16(ssl);
            TestTool.Log(SocketThread.tag_socket, "total_size:" + total_size);
            if (total_size > 0 && total_size <= Max_Size)
            {
                byte[] bt = new byte[total_size];
                ReadBlock(bt, 0, total_size, ssl);
                return bt;
            }else
            {
                OnSocket(SocketEvent.Connect_Interupt);
                return null;
            }
#else

            return null;
#endif
        }

        private ushort ReadUint16(Stream sslStream)
        {
            Reset(data_short);
            ReadBlock(data_short, 0, 2, sslStream);
            ushort value = (ushort)System.Net.IPAddress.NetworkToHostOrder((short)BitConverter.ToInt16(data_short, 0));
            return value;
        }

        private int ReadInt(Stream sslStream)
        {
            Reset(data_int);
            ReadBlock(data_int, 0, 4, sslStream);
            int value = System.Net.IPAddress.NetworkToHostOrder((int)BitConverter.ToInt32(data_int, 0));
            return value;
        }

        public byte[] ReadMessageOld()
        {
#if SSL
            if(!client.IsConnected())
            {
                OnSocket(SocketEvent.Connect_Interupt);
                return null;
            }

            Stream ssl = client.GetSteam();
            Reset(data_head);
            int count = ReadBlock(data_head, 0, 4, ssl);
            TestTool.Log(SocketThread.tag_socket, "Read Message b:" + count+"  "+ data_head[0] + "  " + data_head[1]+ "  " + data_head[2]+ "  " + data_head[3]);
            if (data_head[0] == HEAD[0] && data_head[1] == HEAD[1] && data_head[2] == HEAD[2] && data_head[3] == HEAD[3])
            {
                Reset(data_int);
                ReadBlock(data_int, 0, 4, ssl);

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(data_int);
                }

                int size = BitConverter.ToInt32(data_int, 0);
                if (size > 0 && size <= Max_Size)
                {
                    TestTool.Log(SocketThread.tag_socket, "Read Message size:" + size + "  " + data_int[0] + "  " + data_int[1] + "  " + data_int[1] + "  " + data_int[2]);
                    byte[] bt = new byte[size];
                    ReadBlock(bt, 0, size, ssl);
                    return bt;
                }
            }else
            {
                OnSocket(SocketEvent.Connect_Interupt);
                TestTool.Log(SocketThread.tag_socket, "Invalid Data");
            }
            return null;
#else
            return null;
#endif

        }

        /// <summary>
        /// 一直读取到index 到count
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public int ReadBlock(byte[] buffer, int index , int count, Stream ssl)
        {
            int total = 0;
            int num = 0;
            do
            {
                total += num = ssl.Read(buffer, index + total, count - total);
            } while (num > 0 && total < count);
            return total;
        }

        public SocketEvent GetLastEvent()
        {
            return evt_last;
        }

        void SendThread()
        {
            while (run)
            {
                try
                {
                    if (evt_last == SocketEvent.Connect_Sucess)
                    {
                        if (queue_send.Count > 0)
                        {
                            byte[] message = queue_send.Peek();
                            if (message.Length >= 4)
                                TestTool.Log(SocketThread.tag_socket, "Send On Thread:" + message.Length + "  " + message[0] + "  " + message[1] + "  " + message[2] + "  " + message[3]);
                            if (SendMessage(message))
                            {
                                lock (queue_send)
                                {
                                    try
                                    {
                                        queue_send.Dequeue();
                                    }
                                    catch (System.Exception e)
                                    {
                                        TestTool.LogWarning(SocketThread.tag_socket_lock, "Send On Thread:" + e.Message);
                                    }
                                }
                            }
                        }
                    }
                }catch(Exception e)
                {

                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// 发送一个消息
        /// </summary>
        /// <param name="messsage"></param>
        bool SendMessage(byte[] messsage)
        {
#if SSL
            if (!client.IsConnected())
            {
                return false;
            }
            Stream sslStream = client.GetSteam();
            try
            {
                sslStream.Write(messsage, 0, messsage.Length);
                sslStream.Flush();
                return true;
            }catch(Exception e)
            {
                TestTool.Log(SocketThread.tag_socket, "Send Exception:" + e.Message);
            }

            return false;
#else
            return false;
#endif
        }

        public void SendData(byte[] data)
        {
            if (sender != null)
            {
                sender.SendData();
            }
            lock (queue_send)
            {
                try
                {
                    queue_send.Enqueue(data);
                } catch (Exception e)
                {
                    TestTool.LogWarning(SocketThread.tag_socket_lock, "SendData Event:" + e.Message);
                }
            }
        }

        public void Update()
        {
            CheckEvent();
            ProcessRecieve();
            ProcessEvent();
        }

        void ProcessEvent()
        {
            while (queue_event.Count > 0)
            {
                SocketEvent evt = SocketEvent.None;
                lock (queue_event)
                {
                    try
                    {
                        evt = queue_event.Dequeue();
                    } catch (Exception e)
                    {
                        TestTool.LogWarning(SocketThread.tag_socket_lock,"Pop queue_event:" + e.Message);
                    }
                }
                if (evt != SocketEvent.None && evt_connect != null)
                {
                    TestTool.LogWarning(SocketThread.tag_socket, "Process_event:" + evt);

                    for (int i = evt_connect.Count - 1; i >= 0; i--)
                    {
                        evt_connect[i](evt);
                    }
                }
            }
        }

        void ProcessRecieve()
        {
            while (queue_recieve.Count > 0)
            {
                if (sender != null)
                {
                    sender.OnPong();
                }
                byte[] bt = null;
                lock (queue_recieve)
                {
                    try
                    {
                        bt = queue_recieve.Dequeue();
                    } catch (Exception e)
                    {
                        TestTool.LogWarning(SocketThread.tag_socket_lock,"Pop queue_revievet:" + e.Message);
                    }
                }
                if (bt != null && evt_listener != null)
                {
                    for (int i = evt_listener.Count - 1; i >= 0; i--)
                    {
                        evt_listener[i](bt);
                    }
                }

            }
        }

        void CheckEvent()
        {
#if SSL
            if (client != null && client.is_connecting)
            {
                connect_clock -= Time.unscaledDeltaTime;
                if (connect_clock < 0)
                {
                    TestTool.Log(SocketThread.tag_socket, "SocketUpdate_1");
                    client.SetTimeOut();
                    OnSocket(SocketEvent.Connect_Timeout);
                }
            }
#endif
            if (evt_last == SocketEvent.Connect_Sucess)
            {
                if (sender != null)
                {
                    sender.Update(Time.unscaledDeltaTime);
                }
            }
        }

        public void OnDestroy()
        {
            TestTool.Log(SocketThread.tag_socket, "Socket Close");
            run = false;
#if SSL
            if (client != null)
            {
                client.Disconnect();
            }
#endif
        }

        public void DisConnect()
        {
            OnSocket(SocketEvent.Disconnect);
#if SSL
            if (client != null)
            {
                client.Disconnect();
            }
#endif
        }

        public bool IsConnect()
        {
#if SSL
            return client != null && client.IsConnected();
#else
            return false;
#endif
        }

        /// <summary>
        /// 只用于 ping pong 监听
        /// </summary>
        class SocketSender
        {
            float time_last_message = 0f;
            Action on_ping;
            float duration_ping;
            float duration_pong;
            float time_ping;
            bool wait_for_pong;
            float duration_disconnect;
            float time_last_send = 0;
            float time_last_recieve = 0;
            SocketThread socket;
            public SocketSender(SocketThread socket ,Action ping ,float duration_ping,float duration_pong, float duration_disconnect)
            {
                time_last_message = Time.realtimeSinceStartup;
                time_last_send = time_last_message;
                time_last_recieve = time_last_message;
                this.on_ping = ping;
                this.socket = socket;
                this.duration_ping = duration_ping;
                this.duration_pong = duration_pong;
                this.duration_disconnect = duration_disconnect;
            }

            public void Update(float step)
            {
                float time = Time.realtimeSinceStartup;
                if(wait_for_pong)
                {
                    if(time - time_last_message > duration_disconnect)
                    {
                        //断开提示
                        socket.OnSocket(SocketEvent.Ping_Interupt);
                    }
                    if(time - time_ping > duration_pong)
                    {
                        //ping 心跳包
                        on_ping();
                        time_ping = time;
                    }
                }else{
                    if(time - time_last_send > duration_ping)
                    {
                        on_ping();
                        time_last_send = time;
                        wait_for_pong = true;
                        time_ping = time;
                        //ping 消息发送
                    }
                }
            }
            /// <summary>
            /// 发送消息之后 清除 ping 的检测
            /// </summary>
            public void SendData()
            {
                time_last_message = Time.realtimeSinceStartup;
                time_last_send = time_last_message;
            }

            public void OnPong()
            {
                wait_for_pong = false;
                time_last_message = Time.realtimeSinceStartup;
                time_last_recieve = time_last_message;
            }

        }
    }



    public class SslTcpClient
    {
        static Hashtable certificateErrors = new Hashtable();
        private TcpClient tcp;
        private Stream sslStream;
        private string serverName = null;
        private string machineName = null;
        private int port = -1;
        private bool use_ssl = false;
        private Action<SocketEvent> on_connect;
        public bool is_connecting = false;
        public bool is_timeout = false;

        /// <summary>
        /// 验证服务器证书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        public static bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                TestTool.Log("Socket", "ValidateServerCertificate Sucess:"  );
                return true;
            }
            TestTool.Log("Socket", "ValidateServerCertificate False:"  );
            return false;
        }

        public SslTcpClient(string machineName, int port, string serverName, bool use_ssl)
        {
            this.machineName = machineName;
            this.port = port;
            this.serverName = serverName;
            this.use_ssl = use_ssl;
        }

        /// <summary>
        /// 连接
        /// </summary>
        public void StartConnect(Action<SocketEvent> on_connect)
        {
            TestTool.Log("Socket", "StartConnect:");
            this.on_connect = on_connect;
            if (!IsConnected()&&!is_connecting)
            {
                try
                {
                    is_timeout = false;
                    TestTool.Log("Socket", "New TcpClient:" );
                    Disconnect();

                    is_connecting = true;

                    IPAddress[] addrs = Dns.GetHostAddresses(machineName);
                    if (addrs[0].AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        tcp = new TcpClient(AddressFamily.InterNetworkV6);
                    }
                    else if (addrs[0].AddressFamily == AddressFamily.InterNetwork)
                    {
                        tcp = new TcpClient(AddressFamily.InterNetwork);
                    }
                    else
                    {
                        tcp = new TcpClient();
                    }
                    tcp.SendBufferSize = 32768;
                    tcp.ReceiveBufferSize = 32768;
                    tcp.NoDelay = SocketThread.Tcp_Nodelay;
                    tcp.BeginConnect(addrs, port, new AsyncCallback(ConnectCallback), tcp);
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// ssl 认证
        /// </summary>
        /// <param name="sslStream"></param>
        public void AuthenticateSSL(SslStream sslStream)
        {
            try
            {
                TestTool.Log("Socket", "Authenticate Start: " );
                sslStream.BeginAuthenticateAsClient(machineName, new AsyncCallback(AuthenticateCallback), sslStream);

                TestTool.Log("Socket", "Authenticate Over: " );
            }
            catch (AuthenticationException e)
            {
                TestTool.Log("Socket", "Exception: " + e.Message);
            }
        }
        /// <summary>
        /// ssl 认证
        /// </summary>
        /// <param name="sslStream"></param>
        public void Authenticate(SslStream sslStream)
        {
            try
            {
                TestTool.Log("Socket", "Authenticate Start: " );
                sslStream.BeginAuthenticateAsClient(machineName, new AsyncCallback(AuthenticateCallback), sslStream);
                TestTool.Log("Socket", "Authenticate Over: " );
            }
            catch (AuthenticationException e)
            {
                TestTool.Log("Socket", "Exception: " + e.Message);
            }
        }

        void AuthenticateCallback(IAsyncResult ar)
        {
            if (is_timeout)
            {
                return;
            }
            SslStream stream = (SslStream)ar.AsyncState;
            if (stream.IsAuthenticated)
            {
                TestTool.Log("Socket", "AuthenticateCallbackSucess :"  );
                on_connect(SocketEvent.Connect_Sucess);
            }
            else
            {
                TestTool.Log("Socket", "AuthenticateCallbackError :");
                on_connect(SocketEvent.Connect_Fail);
            }

        }

        void ConnectCallback(IAsyncResult ar)
        {
            TcpClient client = (TcpClient)ar.AsyncState;
            if (client != tcp)
            {
                TestTool.Log("Socket","ConnectCallback Old Tcp");
                return;
            }
            if(is_timeout)
            {
                TestTool.Log("Socket", "ConnectCallback Timeout Tcp");
                return;
            }
            is_connecting = false;
            TestTool.Log("Socket", "Client connected.");
            try
            {
                if (client.Connected)
                {
                    if (use_ssl)
                    {
                        // Create an SSL stream that will close the client's stream.
                        sslStream = new SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(ValidateServerCertificate), null);
                        // The server name must match the name on the server certificate.
                        AuthenticateSSL(sslStream as SslStream);
                    }
                    else
                    {
                        sslStream = client.GetStream();
                        on_connect(SocketEvent.Connect_Sucess);
                    }
                    client.EndConnect(ar);
                }else
                {
                    TestTool.Log("Socket", "Connect Fail:" );
                    on_connect(SocketEvent.Connect_Fail);
                }
            }
            catch (SocketException se)
            {
                TestTool.Log("Socket", "Socker Error:" + se.Message );
            }
        }

        public Stream GetSteam()
        {
            return sslStream;
        }

        public void Disconnect()
        {
            try
            {
                if(tcp != null)
                {
                    if (tcp.Connected)
                    {
                        try
                        {
                            NetworkStream stream = tcp.GetStream();
                            if (stream != null)
                            {
                                stream.Close();
                            }
                        }
                        catch (Exception e) { }
                    }
                    tcp.Close();
                    tcp = null;
                    sslStream = null;
                    is_connecting = false;
                    TestTool.Log("Socket","Client closed.");
                }
            }catch(Exception e)
            {

            }
        }

        public bool IsConnected()
        {
            if(tcp == null || !tcp.Connected)
            {
                return false;
            }
            return true;
        }

        private static void DisplayUsage()
        {
            Environment.Exit(1);
        }

        internal void SetTimeOut()
        {
            is_connecting = false;
            is_timeout = true;
            Disconnect();
        }
    }
}
