/*
 * Passes the int from animation frame events that call OnEvent to the single callback set by
 * Regist; a later Regist replaces it, and events with no callback are ignored.
 */
using UnityEngine;
using System;

namespace com.brabenor.tool
{
    /// <summary>
    /// 动画播放时，用于抛出停顿 相应特定事件点
    /// 留待个别情况使用
    /// 用法1：做一个prefab，挂上这个组件，再自由添加animation属性，添加帧事件，调用这个component的OnEvent方法。 
    /// 用法2：将本脚本附到任意prefab上，然后regist一下Callback,然后在Prefab上放置一个Animation或者Animator，后者需要添加帧事件
    /// </summary>
    public class AnimEventCallback : MonoBehaviour
    {
        private Action<int> callback;
        public void Regist(Action<int> callback)
        {
            this.callback = callback;
        }

        void OnDestroy()
        {
            callback = null;
        }

        void OnEvent(int p)
        {
            if(callback != null)
            callback(p);
        }
    }
}
