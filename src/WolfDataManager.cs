/*
 * Declares an empty class with no members.
 */
using com.brabenor.tool;
using UnityEngine;
using com.brabenor.ui;
using com.telsaren.wolf;
using com.telsaren.wolf.data;

public class WolfDataManager {
}
