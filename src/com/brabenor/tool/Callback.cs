/*
 * Keeps a delegate and its construction arguments, passing the same array on every Call; a null
 * delegate makes Call do nothing.
 */
using UnityEngine;

namespace com.brabenor.tool
{
    public class Callback
    {
        public delegate void Fun(object[] objs);

        Fun fun;
        object[] ps;
        public Callback(Fun fun , params object[] objs)
        {
            this.fun = fun;
            ps = objs;
        }
        public void Call()
        {
            if(fun != null)
            {
                fun(ps);
            }
        }
    }
}
