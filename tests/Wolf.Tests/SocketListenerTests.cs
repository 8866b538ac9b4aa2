/*
 * Tests SocketListener's dispatch without a network connection. Receive puts a frame straight into
 * SocketThread's private receive queue through reflection. It then calls Update, which dispatches
 * on the test thread. FirstByte turns a frame into a Message whose command is the first byte read
 * as signed, and an empty frame into null. Each test gets a fresh instance, so the constructor and
 * Dispose reset the engine around every test.
 */
using System.Collections.Generic;
using System.Reflection;
using com.brabenor.socket;
using UnityEngine;
using Xunit;

namespace Wolf.Tests
{
    /// <summary>SocketListener's dispatch of received frames, as SocketThread.Update hands them on.</summary>
    public class SocketListenerTests : System.IDisposable
    {
        /// <summary>
        /// The payload is the command itself, boxed, so GetPayload only works for a T that the
        /// boxed int can be cast to.
        /// </summary>
        class Message : PayloadProtocol
        {
            public int cmd;
            public override int GetCMD() { return cmd; }
            public override T GetPayload<T>() { return (T)(object)cmd; }
        }

        class FirstByte : ISocketLisenterProcess
        {
            public PayloadProtocol Parse(byte[] data)
            {
                // The sbyte cast makes 0xFF arrive as command -1. An empty frame gives null and so
                // stands for a frame that failed to parse.
                return data.Length == 0 ? null : new Message { cmd = (sbyte)data[0] };
            }
        }

        readonly SocketThread socket;
        readonly SocketListener listener;

        public SocketListenerTests()
        {
            Engine.Reset();
            socket = new GameObject("Socket").AddComponent<SocketThread>();
            listener = new SocketListener(socket, new FirstByte());
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>What the read thread does with a frame it read.</summary>
        void Receive(params byte[] frame)
        {
            // Reads the private field "queue_recieve" by name and enqueues under the queue's own
            // lock.
            Queue<byte[]> queue = (Queue<byte[]>)typeof(SocketThread).GetField("queue_recieve", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(socket);
            lock (queue)
            {
                queue.Enqueue(frame);
            }
            socket.Update();
        }

        [Fact]
        public void HandlersOfTheCommandRunNewestFirst()
        {
            List<string> calls = new List<string>();
            // Two handlers on command 5 and one on command 6. A frame for 5 runs only the first
            // two, with the later registration first.
            listener.Regist(5, p => calls.Add("old"), false);
            listener.Regist(5, p => calls.Add("new"), false);
            listener.Regist(6, p => calls.Add("other"), false);
            Receive(5);
            Assert.Equal(new[] { "new", "old" }, calls);
        }

        [Fact]
        public void AOnceHandlerRunsOnlyForTheFirstMessage()
        {
            int once = 0, always = 0;
            listener.Regist(1, p => always++, false);
            // The once flag drops this handler after its first call. The plain handler keeps
            // running, so after two frames the counts are 1 and 2.
            listener.Regist(1, p => once++, true);
            Receive(1);
            Receive(1);
            Assert.Equal(1, once);
            Assert.Equal(2, always);
        }

        [Fact]
        public void NegativeAndUnparsedMessagesAndRemovedHandlersAreDropped()
        {
            int calls = 0;
            SocketListener.Recieve handler = p => calls++;
            listener.Regist(2, handler, false);
            // The same delegate is registered twice. The single Remove below still leaves nothing
            // that runs.
            listener.Regist(2, handler, false);
            // 0xFF parses as command -1 and the empty frame parses to null; neither reaches a
            // handler.
            Receive(0xFF);
            Receive();
            listener.Remove(2, handler);
            Receive(2);
            Assert.Equal(0, calls);
        }
    }
}
