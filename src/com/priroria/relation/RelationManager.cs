/*
 * A RelationView that also keeps a list of per-frame callbacks. Its Update calls each callback
 * with Time.deltaTime, the most recently added first, and then runs OnUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.priroria.relation
{
    public abstract class RelationManager : RelationView
    {

        List<Action<float>> list_update;

        public RelationManager(RelationLink list)
            : base(list)
        {
            list_update = new List<Action<float>>();
        }

        /// <summary>
        /// A delegate that is already in the list is ignored.
        /// </summary>
        public void Add(Action<float> fun)
        {
            if (!list_update.Contains(fun))
            {
                list_update.Add(fun);
            }
        }

        public void Remove(Action<float> fun)
        {
            if (list_update.Contains(fun))
            {
                list_update.Remove(fun);
            }
        }

        public void Update()
        {
            // Walking backwards lets a callback remove itself without skipping the next one.
            for (int i = list_update.Count - 1; i >= 0; i--)
            {
                list_update[i](Time.deltaTime);
            }

            OnUpdate();
        }
    }

}
