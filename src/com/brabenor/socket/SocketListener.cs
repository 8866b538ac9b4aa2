/*
 * Routes each received socket message to the handlers registered for its command number. The
 * constructor subscribes OnListener to the socket. Each byte array is parsed by the process object
 * into a PayloadProtocol, and its command selects a MethodList that invokes the handlers, dropping
 * one-shot ones as they fire. Destory unsubscribes and nulls the table, so the listener cannot be
 * used after it.
 */
using UnityEngine;
using System.Collections.Generic;
using com.brabenor.tool;

namespace com.brabenor.socket
{
    public  class SocketListener
    {
        public delegate void Recieve(PayloadProtocol protocal);
        /// <summary>
        /// Maps a command number to its handler list; a list is created on the first Regist for
        /// that command and is kept even after it becomes empty.
        /// </summary>
        private Dictionary<int, MethodList> dic_recieve;
        private SocketThread socket;
        private ISocketLisenterProcess process;

        public SocketListener(SocketThread socket,ISocketLisenterProcess process)
        {
            dic_recieve = new Dictionary<int, MethodList>();
            TestTool.Log("Socket","SocketListener:" + socket);
            // From here on every message the socket hands to its listeners reaches OnListener,
            // until Destory removes it.
            socket.RegistListener(OnListener);
            this.process = process;
            this.socket = socket;
        }

        /// <summary>
        /// The same delegate can be registered more than once under one command, and it then runs
        /// once per registration.
        /// </summary>
        public void Regist(int cmd,Recieve fun,bool once)
        {
            TestTool.Log(SocketThread.tag_socket, "Regist CMD:" + cmd + "  " + fun + "  " + once);
            if (!dic_recieve.ContainsKey(cmd))
            {
                dic_recieve.Add(cmd, new MethodList());
            }
            dic_recieve[cmd].Regist(fun, once);
        }

        /// <summary>
        /// Removes every registration of fun under cmd, once or repeating alike; an unknown command
        /// is ignored.
        /// </summary>
        public void Remove(int cmd , Recieve fun)
        {
            TestTool.Log(SocketThread.tag_socket, "Remove CMD:" + cmd + "  " + fun + "  ");
            if (dic_recieve.ContainsKey(cmd))
            {
                dic_recieve[cmd].Remove(fun);
            }
        }

        /// <summary>
        /// A null parse result, a negative command or a command with no list drops the message
        /// without notice.
        /// </summary>
        void OnListener(byte[] data)
        {
            PayloadProtocol protocal = process.Parse(data);
            if(protocal != null)
            {
                int cmd = protocal.GetCMD();
                if(cmd >= 0)
                {
                    if (dic_recieve.ContainsKey(cmd))
                    {
                        dic_recieve[cmd].Excute(protocal);
                    }
                }
            }
        }

        public void Destory()
        {
            // Unsubscribing first stops further OnListener calls, which would otherwise reach the
            // nulled process and table.
            socket.RemoveListener(OnListener);
            socket = null;
            process = null;
            dic_recieve.Clear();
            dic_recieve = null;
        }

        private class MethodList
        {
            List<Method> list;
            public MethodList()
            {
                list = new List<Method>();
            }

            /// <summary>
            /// Iterates a copy from the end, so a handler that removes itself or another during
            /// the loop neither skips nor repeats an entry; handlers registered later run first. A
            /// once handler is removed before it is invoked, so it does not fire twice even if the
            /// handler re-enters.
            /// </summary>
            public void Excute(PayloadProtocol objs)
            {
                Method[] methods = list.ToArray();
                for(int i = methods.Length - 1; i>= 0;i --)
                {
                    Method method = methods[i];
                    if(method != null)
                    {
                        if(!list.Contains(method))
                        {
                            continue;
                        }
                        if(method.once)
                        {
                            list.Remove(method);
                        }
                        if(method.fun != null)
                        {
                            method.fun(objs);
                        }
                    }else
                    {
                        list.Remove(null);
                    }
                }    
            }

            public void Regist(Recieve fun ,bool once)
            {
                if(fun != null)
                {
                    list.Add(new Method(fun, once));
                }
            }

            public void Remove(Recieve fun)
            {
                // Walks backwards so RemoveAt does not shift entries not yet visited; null entries
                // are pruned along the way.
                for(int i = list.Count - 1; i >= 0; i --)
                {
                    if(list[i] != null)
                    {
                        if(list[i].fun == fun)
                        {
                            list.RemoveAt(i);
                        }
                    }else
                    {
                        list.RemoveAt(i);
                    }
                }
            }

            /// <summary>
            /// Pairs a handler with its once flag; Excute matches Method instances by reference, so
            /// two registrations of one delegate stay separate entries.
            /// </summary>
            class Method
            {
                public bool once;
                public Recieve fun;
                public Method(Recieve fun,bool once)
                {
                    this.fun = fun;
                    this.once = once;
                }

            }
        }  
    }
}
