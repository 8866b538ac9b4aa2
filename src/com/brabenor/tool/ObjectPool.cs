using System;
using System.Collections.Generic;

namespace com.brabenor.tool
{
    /// <summary>
    /// Reuses objects: Spawn takes an idle one, or creates one, and activates it; Recycle
    /// deactivates it and keeps it idle, up to size_max idle objects, destroying the rest.
    /// DestroyPool destroys every object. size is the number the pool expects to hold.
    /// </summary>
    public class ObjectPool<T>
    {
        private List<T> idle;
        private List<T> used;
        private int size_max;
        private Func<T> create;
        private Action<T> active;
        private Action<T> deactive;
        private Action<T> destroy;

        public ObjectPool(int size, int size_max, Func<T> create, Action<T> active, Action<T> deactive, Action<T> destroy)
        {
            this.idle = new List<T>(size);
            this.used = new List<T>(size);
            this.size_max = size_max;
            this.create = create;
            this.active = active;
            this.deactive = deactive;
            this.destroy = destroy;
        }

        public T Spawn()
        {
            T obj;
            if (idle.Count > 0)
            {
                obj = idle[idle.Count - 1];
                idle.RemoveAt(idle.Count - 1);
            }
            else
            {
                obj = create();
            }
            used.Add(obj);
            active(obj);
            return obj;
        }

        /// <summary>
        /// An object the pool did not hand out is left alone.
        /// </summary>
        public void Recycle(T obj)
        {
            if (!used.Remove(obj))
            {
                return;
            }
            deactive(obj);
            if (idle.Count < size_max)
            {
                idle.Add(obj);
            }
            else
            {
                destroy(obj);
            }
        }

        public void RecycleAll()
        {
            for (int i = used.Count - 1; i >= 0; i--)
            {
                Recycle(used[i]);
            }
        }

        public void DestroyPool()
        {
            foreach (T obj in used)
            {
                destroy(obj);
            }
            foreach (T obj in idle)
            {
                destroy(obj);
            }
            used.Clear();
            idle.Clear();
        }
    }
}
