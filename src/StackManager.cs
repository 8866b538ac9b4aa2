/*
 * Recycles GameObjects by type. StackManager keeps one static list of parked instances per
 * StackObject.TYPE. CreateObject reuses an inactive instance whose StackObject records the same
 * source prefab; otherwise it instantiates a copy and tags each of its StackObjects with the
 * prefab and the new root. StackObject.Deactive hides its object and calls AddToStack, which lists
 * it and parents it under the manager. Awake must run first: it builds the lists and sets OBJ, and
 * until then AddToStack does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StackManager : MonoBehaviour
{
    static Dictionary<StackObject.TYPE, List<GameObject>> List;
    static int newCount = 0;
    static int stackCount = 0;
    static int allCount = 0;

    void Awake()
    {
        transform.position = Vector3.zero;

        InitStack();
        OBJ = this;
    }

    public static GameObject CreateObject(GameObject prefab)
    {
        if (prefab == null) return null;

        StackObject[] arrStackObject = prefab.GetComponentsInChildren<StackObject>(true);
        GameObject newObject = null;

        // allCount counts every non-null request, stackCount counts reuses and newCount counts
        // fresh copies of stackable prefabs; prefabs without a StackObject are instantiated
        // directly and counted only in allCount.
        allCount++;
        if (arrStackObject != null && arrStackObject.Length > 0)
        {
            newObject = GetStackObj(prefab, arrStackObject);
            if (newObject != null)
            {
                stackCount++;
                return newObject;
            }
            else
            {
                newCount++;
                newObject = CreateNewObject(prefab);
                return newObject;
            }
        }
        else
        {
            newObject = GameObject.Instantiate(prefab) as GameObject;
            return newObject;
        }
    }

    static GameObject GetStackObj(GameObject prefab, StackObject[] sts)
    {
        GameObject obj = null;
        StackObject[] arr = null;
        for (int i = 0; i < sts.Length; i++)
        {
            StackObject st = sts[i];
            StackObject.TYPE type = st.GetStackType();
            List<GameObject> l = List[type];
            foreach (GameObject go in l)
            {
                if (!go.gameObject.active)
                {
                    arr = go.GetComponentsInChildren<StackObject>(true);
                    if (arr.Length > 0 && arr[0].GetStackObject() == prefab)
                    {
                        obj = go;
                        break;
                    }
                }
            }
            if (obj != null)
            {
                break;
            }
        }
        // The reused object's components are paired by index with the prefab's, which line up
        // because the object was instantiated from that prefab. Each component copies the prefab's
        // data and is activated, and the object is removed from that component's type list.
        if (obj != null)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                StackObject.TYPE type = arr[i].GetStackType();
                List<GameObject> l = List[type];
                arr[i].SetData(sts[i]);
                arr[i].Active();
                l.Remove( obj );
            }
            // Detached from the manager so the reused object returns to the scene root.
            obj.transform.parent = null;
        }
        return obj;
    }

    static GameObject CreateNewObject(GameObject prefab)
    {
        GameObject newObject = GameObject.Instantiate(prefab) as GameObject;

        StackObject[] arr = newObject.GetComponentsInChildren<StackObject>(true);
        foreach (StackObject st in arr)
        {
            st.SetStackObject(prefab);
            st.SetCurrObject(newObject);
        }

        return newObject;
    }

    public static void InitStack()
    {
        List = new Dictionary<StackObject.TYPE, List<GameObject>>();
        // Creates one list per type from ENEMY up to but not including MAX, which only marks the
        // end of the enum.
        for (StackObject.TYPE type = StackObject.TYPE.ENEMY; type < StackObject.TYPE.MAX; type++)
        {
            List.Add(type, new List<GameObject>());
        }
    }

    public static void AddToStack(StackObject obj)
    {
        // Before Awake, deactivated objects are hidden but not parked for reuse.
        if (OBJ == null) return;

        StackObject.TYPE type = obj.GetStackType();
        GameObject currObject = obj.GetCurrObject();

        List[type].Add( currObject );

        // Parenting under the manager keeps parked objects grouped until GetStackObj detaches them
        // again.
        currObject.transform.parent = OBJ.transform;
    }

    public static void RemoveFromStack(StackObject obj)
    {
        StackObject.TYPE type = obj.GetStackType();
        List[type].Remove(obj.GetCurrObject());
    }

    private static StackManager OBJ;
}

public abstract class StackObject : MonoBehaviour
{
    public enum TYPE
    {
        ENEMY,
        BULLET,
        EXPLOSION,
        AUDIO,
        MAX
    }
    /// <summary>
    /// Chooses which StackManager list this object is parked in.
    /// </summary>
    public abstract StackObject.TYPE GetStackType();
    
    /// <summary>
    /// Called on a reused instance with the matching prefab component, so subclasses can copy the
    /// prefab's settings.
    /// </summary>
    public abstract void SetData(StackObject obj);
    private GameObject stackObject;
    private GameObject currObject;
    public void SetStackObject(GameObject obj)
    {
        stackObject = obj;
    }
    public GameObject GetStackObject()
    {
        return stackObject;
    }
    public void SetCurrObject(GameObject obj)
    {
        currObject = obj;
    }

    public GameObject GetCurrObject()
    {
        return currObject;
    }
    public virtual void Active()
    {
        currObject.SetActiveRecursively(true);
    }
    /// <summary>
    /// Hides the object and detaches it before AddToStack lists it and reparents it under the
    /// manager.
    /// </summary>
    public virtual void Deactive()
    {
        currObject.SetActiveRecursively(false);
        currObject.transform.parent = null;
        StackManager.AddToStack(this);
    }
}
