/*
 * Simulates random clicks on registered UI objects while debug touch is enabled. Debug events add
 * or remove objects in one of nine probability buckets. Once per second, Update rolls separately
 * for each object in each bucket and sends a click message to those that pass and are touchable.
 */
using UnityEngine;
using System.Collections.Generic;
using com.brabenor.tool;

public class RobotTouch  {

    const float Duration=1.0f;

    /// <summary>
    /// The rand touch_100.
    /// </summary>
    public const int Rand_Touch_100 = 0;
    /// <summary>
    /// The rand touch_50.
    /// </summary>
    public const int Rand_Touch_50 = 1;
    /// <summary>
    /// The rand touch_40.
    /// </summary>
    public const int Rand_Touch_40 = 2;

    /// <summary>
    /// The rand touch_30.
    /// </summary>
    public const int Rand_Touch_30 = 3;

    /// <summary>
    /// The rand touch_20.
    /// </summary>
    public const int Rand_Touch_20 = 4;
    /// <summary>
    /// The rand touch_10.
    /// </summary>
    public const int Rand_Touch_10 = 5;

    /// <summary>
    /// The rand touch_8.
    /// </summary>
    public const int Rand_Touch_8 = 6;

    /// <summary>
    /// The rand touch_5.
    /// </summary>
    public const int Rand_Touch_5 = 7;
    /// <summary>
    /// The rand touch_2.
    /// </summary>
    public const int Rand_Touch_2 = 8;//2%

    /// <summary>
    /// The rand touch_max.
    /// </summary>
    public const int Rand_Touch_Max = 9;

    /// <summary>
    /// One list per bucket constant, indexed by those constants; Rand_Touch_Max is the bucket
    /// count.
    /// </summary>
    private List<List<GameObject>> list_touch;

    private float clock;

    private bool enable;

    public RobotTouch()
    {
        list_touch = new List<List<GameObject>>();
        for( int i=0;i<Rand_Touch_Max;i++ )
        {
            list_touch.Add(new List<GameObject>());
        }
        DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.RobotTouchAdd, OnRobotRouchAdd);
        DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.RobotTouchRemove, OnRobotRouchRemove);
    }

    private void OnRobotRouchRemove(object[] objs)
    {
        GameObject go = (GameObject)objs[0];
        // objs carries the GameObject and then its bucket index, which must be below
        // Rand_Touch_Max.
        int index = (int)objs[1];
        List<GameObject> list = list_touch[index];
        if( list.Contains(go) )
        {
            list.Remove(go);
        }
    }

    private void OnRobotRouchAdd(object[] objs)
    {
        GameObject go = (GameObject)objs[0];
        int index = (int)objs[1];
        List<GameObject> list = list_touch[index];
        // Duplicate adds are ignored, so each object gets at most one roll per bucket per tick.
        if( !list.Contains(go) )
        {
            list.Add(go);
        }
    }

    public void Update( float t )
    {
        if( !enable)
        {
            return;
        }

        clock-=t;
        // enable starts false and clock starts at 0, so the first tick after SetEnable(true) fires
        // immediately.
        if( clock>0.0f )
        {
            return;
        }

        clock = Duration;
        TouchUni(list_touch[Rand_Touch_100], 100);
        TouchUni(list_touch[Rand_Touch_50], 50);
        TouchUni(list_touch[Rand_Touch_40], 40);
        TouchUni(list_touch[Rand_Touch_30], 30);
        TouchUni(list_touch[Rand_Touch_20], 20);
        TouchUni(list_touch[Rand_Touch_10], 10);
        TouchUni(list_touch[Rand_Touch_8], 8);
        TouchUni(list_touch[Rand_Touch_5], 5);
        TouchUni(list_touch[Rand_Touch_2], 2);

    }

    private void TouchRandom(List<GameObject> list_touch_random,int rand )
    {
        if( list_touch_random.Count==0 )
        {
            return;
        }
        int index = -1;
        // The outer loop runs once; the inner loop picks the first touchable object, which then
        // gets a single rand percent roll.
        for( int i=1;index==-1&&i>0;i-- )
        {
            for( int j=0;j<list_touch_random.Count;j++ )
            {
                if (IsTouchable(list_touch_random[j]))
                {
                    index = j;
                    break;  
                }
            }
        }

        if(index!=-1)
        {
            if (Random.Range(0, 100) < rand)
            {
                list_touch_random[index].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void TouchUni(List<GameObject> list_touch_uni,int rand )
    {
        for( int i=0;i<list_touch_uni.Count;i++ )
        {
            // Each object rolls on its own: Range(0, 100) gives 0 to 99, so rand 50 clicks about
            // half the time, and rand 100 clicks every touchable object each second.
            int rc = Random.Range(0, 100);
            if (rc < rand)
            {
                if (IsTouchable(list_touch_uni[i]))
                {
                    list_touch_uni[i].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
            }
            
        }
   
    }

    private bool IsTouchable(GameObject obj)
    {
        if (!obj.activeInHierarchy)
        {
            return false;
        }

        Collider2D col = obj.GetComponent<Collider2D>();
        // An object counts as touchable only while it is active in the hierarchy and has an
        // enabled Collider2D.
        if (col == null || !col.enabled)
        {
            return false;
        }

        return true;
    }

    internal void SetEnable(bool p)
    {
        enable = p;
    }
}
