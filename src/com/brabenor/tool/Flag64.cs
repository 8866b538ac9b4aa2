/*
 * Gives the same bit-flag operations as Flag32 but holds them in a long, which starts at zero
 * because there is no constructor. GetFlag returns the masked bits as T rather than a new wrapper,
 * and HasFlag needs single passed explicitly.
 */
using UnityEngine;
using System;

namespace com.brabenor.tool {
    public class Flag64<T> where T : struct { // 建议自定义枚举类，避免flag溢出1<<64
        private long value = 0;

        public bool HasFlag(T t, bool single) {
            long v = (long)Convert.ChangeType(t, typeof(long));
            if (single) {
                return (value & v) != 0;
            }
            return (value & v) == v;
        }

        public void AddFlag(T t) {
            long v = (long)Convert.ChangeType(t, typeof(long));
            value = value | v;
        }

        public void RemoveFlag(T t) {
            long v = (long)Convert.ChangeType(t, typeof(long));
            value = value & ~v;
        }

        public void SetFlag(T t) {
            long v = (long)Convert.ChangeType(t, typeof(long));
            value = v;
        }

        public T GetValue() {
            return (T)Enum.ToObject(typeof(T), value);
        }

        public T GetFlag(T t) {
            long v = (long)Convert.ChangeType(t, typeof(long));
            // For value 1100 and t 0110, the result is the enum value for 0100.
            return (T)Enum.ToObject(typeof(T), value & v);
        }
    }
}
