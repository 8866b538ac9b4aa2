/*
 * Wraps a generic ObjectPool<T> so that each new pooled item is made by instantiating a prefab
 * under a parent transform and passing the new GameObject to a caller-supplied factory, which
 * returns the T. The four private hooks are handed to the inner pool, and three of them forward to
 * one state delegate with a PoolFunctionType and the stored tag. Spawn, Recycle, RecycleAll and
 * DestroyPool simply delegate to the inner pool.
 */
using UnityEngine;
using com.brabenor.tool;
using System;
[Serializable]
public class ObjectPoolExtend<T>
{

    public delegate T PoolOnCreate( int tag , params object[] objs );
    public delegate void PoolState( PoolFunctionType type , int tag , params object[] objs );

    private ObjectPool<T> pool;
    private Transform parent;
    private GameObject prefeb;
    private PoolOnCreate fun_create;
    private PoolState fun_state;
    private int tag;

    public ObjectPoolExtend( int size , int size_max , Transform parent , GameObject prefeb , PoolOnCreate create , PoolState state , int tag = 0 )
    {
        this.parent = parent;
        this.prefeb = prefeb;
        this.fun_create = create;
        this.fun_state = state;
        this.tag = tag;
        pool = new ObjectPool<T>( size , size_max , OnCreate , OnActive , OnDeactive , OnDestroy );
    }

    private T OnCreate()
    {
        // The copy is placed under parent at zero local position and unit scale, then passed as
        // the only element of objs; fun_create is called without a null check, so the create
        // delegate must be supplied.
        GameObject obj = (GameObject)GameObject.Instantiate( prefeb );

        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        return fun_create( tag , new object[] { obj } );
    }

    private void OnDestroy( T obj )
    {
        // A null state delegate or a null item skips the notification; OnActive and OnDeactive
        // follow the same rule.
        if ( fun_state != null && obj != null )
        {
            fun_state( PoolFunctionType.Destroy , tag , new object[] { obj } );
        }
    }

    private void OnActive( T obj )
    {
        if ( fun_state != null && obj != null )
        {
            fun_state( PoolFunctionType.Active , tag , new object[] { obj } );
        }
    }

    private void OnDeactive( T obj )
    {
        if ( fun_state != null && obj != null )
        {
            fun_state( PoolFunctionType.Deactive , tag , new object[] { obj } );
        }
    }

    public void Recycle( T obj )
    {
        pool.Recycle( obj );
    }

    public T Spawn()
    {
        return pool.Spawn();
    }

    public void DestroyPool()
    {
        pool.DestroyPool();
    }

    public void RecycleAll()
    {
        pool.RecycleAll();
    }
}
