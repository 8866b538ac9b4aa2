/*
 * Forwards this GameObject's enable, disable, destroy and per-frame update calls to the single
 * RelationView set through AddHook. It does nothing until a view is set.
 */
using UnityEngine;

namespace com.priroria.relation
{
    public sealed class RelationHook : MonoBehaviour
    {
        RelationView view;

        // Use this for initialization
        void Start()
        {
        }

        void OnEnable()
        {
            if (view != null)
            {
                view.OnEnable();
            }
        }

        void OnDisable()
        {
            if (view != null)
            {
                view.OnDisable();
            }
        }

        void OnDestroy()
        {
            if (view != null)
            {
                view.OnDestroy();
            }
        }

        void Update()
        {
            if (view != null)
            {
                view.OnUpdate();
            }
        }

        /// <summary>
        /// A later call replaces the earlier view.
        /// </summary>
        public void AddHook(RelationView view)
        {
            this.view = view;
        }
    }
}
