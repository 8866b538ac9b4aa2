/*
 * Dispatches listeners registered under integer event codes, and each registration can be
 * one-shot. Registering the same function twice gives two entries, and Remove drops every entry
 * for that function under the code. After Destory the dictionary is null, so it must be the last
 * call on the instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.brabenor.tool {
    public class LocalEventManager {
        public delegate void EventListener(object[] objs);
        Dictionary<int, MethodList> dic_recieve;

        public LocalEventManager() {
            dic_recieve = new Dictionary<int, MethodList>();
        }

        public void Regist(int cmd, EventListener fun, bool once) {
            if (!dic_recieve.ContainsKey(cmd)) {
                dic_recieve.Add(cmd, new MethodList());
            }
            dic_recieve[cmd].Regist(fun, once);
        }

        public void Remove(int cmd, EventListener fun) {
            if (dic_recieve.ContainsKey(cmd)) {
                dic_recieve[cmd].Remove(fun);
            }
        }

        public void PostEvent(int evt, params object[] ps) {
            if (dic_recieve.ContainsKey(evt)) {
                dic_recieve[evt].Excute(ps);
            }
        }

        public void Destory() {
            dic_recieve.Clear();
            dic_recieve = null;
        }
        /// <summary>
        /// Keeps one event's listeners in registration order; the once flag belongs to each entry,
        /// not to the function.
        /// </summary>
        class MethodList {
            class Method {
                public bool once;
                public EventListener fun;
                public Method(EventListener fun, bool once) {
                    this.fun = fun;
                    this.once = once;
                }
            }

            List<Method> list;

            public MethodList() {
                list = new List<Method>();
            }

            public void Excute(object[] objs) {
                // Runs a copy backwards, so the latest registration fires first. The Contains
                // check skips entries removed by an earlier listener in this pass, and entries
                // added now wait for the next post. One-shot entries are removed after their call
                // returns.
                Method[] snapshot = list.ToArray();
                for (int i = snapshot.Length - 1; i >= 0; i--) {
                    if (!list.Contains(snapshot[i])) {
                        continue;
                    }
                    snapshot[i].fun(objs);
                    if (snapshot[i].once) {
                        list.Remove(snapshot[i]);
                    }
                }
            }

            public void Regist(EventListener fun, bool once) {
                list.Add(new Method(fun, once));
            }

            public void Remove(EventListener fun) {
                for (int i = list.Count - 1; i >= 0; i--) {
                    if (list[i].fun == fun) {
                        list.RemoveAt(i);
                    }
                }
            }
        }
    }
}
