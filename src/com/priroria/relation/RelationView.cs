/*
 * Base for views that wrap a RelationLink's GameObject. The constructor adds a RelationHook to
 * that object, so Unity's lifecycle calls reach the virtual OnEnable, OnDisable, OnDestroy and
 * OnUpdate. Show and Hide switch the object on and off. One event delegate can be stored and later
 * fired through CallEvent.
 */
using UnityEngine;
using com.brabenor.tool;

namespace com.priroria.relation
{
    public class RelationView
    {
        public const string Tag_Relation = "Relation";

        RelationLink list;

        /// <summary>
        /// Stored as object so one field can hold an EventDelegate of any T. CallEvent must use the
        /// same T that was passed to SetEventDelegate, or the cast throws.
        /// </summary>
        object on_event;

        public RelationView(RelationLink list)
        {
            this.list = list;
            GameObject go = list.gameObject;
            // Each constructed view adds its own hook, so two views built on one object give that
            // object two hooks.
            RelationHook hook = go.AddComponent<RelationHook>();
            hook.AddHook(this);
        }

        public RelationLink GetObjectList()
        {
            return list;
        }

        public GameObject GetGameObject()
        {
            return list.gameObject;
        }

        public void Show()
        {
            GetGameObject().SetActive(true);
        }

        public void Hide()
        {
            GetGameObject().SetActive(false);
        }

        public void SetEventDelegate<T>(EventDelegate<T> on_event)
        {
            this.on_event = on_event;
        }

        public void CallEvent<T>(T evt, params object[] objs)
        {
            EventDelegate<T> proxy = (EventDelegate<T>)on_event;
            TestTool.Log(Tag_Relation, "Call Relation Event:" + evt + "   " + proxy);
            if (proxy != null)
            {
                proxy(evt, objs);
            }
        }

        public virtual void OnUpdate()
        {
            
        }

        public virtual void OnEnable()
        {

        }

        public virtual void OnDisable()
        {

        }

        public virtual void OnDestroy()
        {

        }

        public delegate void EventDelegate<T>(T evt, params object[] objs);
    }

}
