/*
 * Wraps the clothing store panel's link with no behaviour beyond RelationView.
 */
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.lobbyui
{
    public class StorePayClothingRelation : RelationView
    {
        public StorePayClothingRelation(RelationLink list)
            : base(list)
        {
        }
    }
}
