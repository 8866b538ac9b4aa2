using System.Collections.Generic;

namespace com.brabenor.tool
{
    /// <summary>
    /// One handler per key, with the delay that follows it: registering a key again replaces its
    /// handler, and a null handler removes it. Remote calls the key's handler and returns that
    /// delay, or 0 when none is registered.
    /// </summary>
    public class RespRemote<K, V>
    {
        public delegate void Remote_Delegate(V value);

        private Dictionary<K, Remote_Delegate> dic_fun = new Dictionary<K, Remote_Delegate>();
        private Dictionary<K, float> dic_delay = new Dictionary<K, float>();

        public void RegistDelegate(K key, Remote_Delegate fun, float delay = 0)
        {
            if (fun == null)
            {
                dic_fun.Remove(key);
                dic_delay.Remove(key);
                return;
            }
            dic_fun[key] = fun;
            dic_delay[key] = delay;
        }

        public float Remote(K key, V value)
        {
            Remote_Delegate fun;
            if (dic_fun.TryGetValue(key, out fun))
            {
                fun(value);
                float delay;
                return dic_delay.TryGetValue(key, out delay) ? delay : 0;
            }
            return 0;
        }
    }
}
