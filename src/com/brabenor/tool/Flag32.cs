/*
 * Stores a set of enum bit flags of type T in one int. T is converted through Convert.ChangeType,
 * and bits are turned back with Enum.ToObject, so T must be an enum type.
 */
using UnityEngine;
using System;

namespace com.brabenor.tool {
    public class Flag32<T> where T : struct { // 建议自定义枚举类，避免flag溢出1<<32
        private int value = 0;

        public Flag32(T t) {
            SetFlag(t);
        }

        /// <summary>
        /// With single true, any shared bit counts; otherwise all of t's bits must be set. For
        /// value 0101 and t 0110, the first gives true and the second false.
        /// </summary>
        public bool HasFlag(T t, bool single = true) {
            int v = (int)Convert.ChangeType(t, typeof(int));
            if (single) {
                return (value & v) != 0;
            }
            return (value & v) == v;
        }

        public void AddFlag(T t) {
            int v = (int)Convert.ChangeType(t, typeof(int));
            value = value | v;
        }

        public void RemoveFlag(T t) {
            int v = (int)Convert.ChangeType(t, typeof(int));
            value = value & ~v;
        }

        public void SetFlag(T t) {
            int v = (int)Convert.ChangeType(t, typeof(int));
            value = v;
        }

        public T GetValue() {
            return (T)Enum.ToObject(typeof(T), value);
        }

        public Flag32<T> GetFlag(T t) {
            int v = (int)Convert.ChangeType(t, typeof(int));
            // Returns a new wrapper holding only the bits common to both.
            Flag32<T> flag = new Flag32<T>((T)Enum.ToObject(typeof(T), value & v));
            return flag;
        }
    }
}
