/*
 * Declares an empty class with no fields, methods or behaviour.
 */
using UnityEngine;
using com.brabenor.tool;
using DG.Tweening;
using com.telsaren.wolf.data;

namespace com.telsaren.wolf {
    public class WolfRenderSetting
    {
        
    }
}
