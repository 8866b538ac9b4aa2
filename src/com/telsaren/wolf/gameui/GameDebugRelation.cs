/*
 * Debug-only view: each frame, pressing the M key raises the Table_Init debug event.
 */
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class GameDebugRelation : RelationView
    {

        public GameDebugRelation(RelationLink list) : base(list)
        {
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (Input.GetKeyDown(KeyCode.M))
            {
                DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.Table_Init);
            }
        }
    }

}
