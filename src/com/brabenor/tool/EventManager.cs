/*
 * Dispatches callbacks keyed by an event value of any type T, holding each handler at most once
 * per event.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.brabenor.tool {
    public class EventManager<T> {
        public delegate void OnEvent(object[] objs);
        Dictionary<T, List<OnEvent>> dic;

        public EventManager() {
            dic = new Dictionary<T, List<OnEvent>>();
        }

        /// <summary>
        /// Creates an empty list on first lookup, so removing or calling an unknown event also adds
        /// a key.
        /// </summary>
        List<OnEvent> GetFunList(T t) {
            if (!dic.ContainsKey(t)) {
                dic.Add(t, new List<OnEvent>());
            }
            return dic[t];
        }

        public void RegistEvent(T evt, OnEvent fun) {
            List<OnEvent> funs = GetFunList(evt);
            if (!funs.Contains(fun)) {
                funs.Add(fun);
            }
        }

        public void RemoveEvent(T evt, OnEvent fun) {
            List<OnEvent> funs = GetFunList(evt);
            if (funs.Contains(fun)) {
                funs.Remove(fun);
            }
        }

        public void CallEvent(T t, params object[] objs) {
            List<OnEvent> funs = GetFunList(t);
            // Iterating a copy lets handlers register or remove others mid-dispatch. The Contains
            // check skips handlers removed meanwhile, and new ones wait for the next call. The
            // last one registered runs first.
            OnEvent[] snapshot = funs.ToArray();
            for (int i = snapshot.Length - 1; i >= 0; i--) {
                if (funs.Contains(snapshot[i])) {
                    snapshot[i](objs);
                }
            }
        }
    }
}
