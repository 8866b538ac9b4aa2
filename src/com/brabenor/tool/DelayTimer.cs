/*
 * Runs queued callbacks once their delay has run down, using elapsed time the owner passes to
 * Update; without Update calls nothing fires.
 */
using UnityEngine;
using System.Collections;

namespace com.brabenor.tool {
    public class DelayTimer {
        public delegate void Function(params object[] objs);
        class DelayFunction {
            public Function fun;
            public float clock;
            public object[] objs;

            public DelayFunction(Function fun, float clock, object[] objs) {
                this.fun = fun;
                this.clock = clock;
                this.objs = objs;
            }
        }
        private ArrayList list;

        public DelayTimer() {
            list = new ArrayList();
        }

        public void Add(Function fun, float clock, params object[] objs) {
            list.Add(new DelayFunction(fun, clock, objs));
        }

        public void Update(float time) {
            // Walking backwards keeps RemoveAt from shifting entries not yet visited. Entries a
            // callback adds land past i, so they wait for the next Update. A clock of 1.0 with
            // steps of 0.4 goes 0.6, 0.2, -0.2 and fires on the third call.
            for (int i = list.Count - 1; i >= 0; i--) {
                DelayFunction delay = list[i] as DelayFunction;
                delay.clock -= time;
                if (delay.clock < 0) {
                    list.RemoveAt(i);
                    delay.fun(delay.objs);
                }
            }
        }
    }
}
