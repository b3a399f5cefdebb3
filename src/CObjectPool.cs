/*
 * Keeps one CSingleObjectPool per EPooledObjectType, indexed by the enum's integer value. Init
 * builds these pools from _Prefabs and has to run before any Spawn. Spawn takes an instance from
 * the matching pool and calls its OnSpawn hook. Recycle calls OnRecycle, reparents the object
 * under this pool object and pushes it back for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CObjectPool : MonoBehaviour
{
    public List<CPoolableObject>    _Prefabs;

    /// <summary>
    /// Slot i holds the pool for the type whose integer value is i; a type with no prefab leaves
    /// its slot null.
    /// </summary>
    CSingleObjectPool[]            _AllPools = new CSingleObjectPool[8];

    public void Init()
    {
        // With the pool object inactive, recycled objects parented under it are inactive in the
        // hierarchy.
        gameObject.SetActive( false );

        // Create single object pool per prefab
        foreach(CPoolableObject prefab in _Prefabs)
        {
            // DEFAULT means no type was set, so the prefab is logged and gets no pool.
            if(prefab._PoolObjectType == EPooledObjectType.DEFAULT)
            {
                Debug.LogError( string.Format( "Object Pool - Missing type for prefab \"{0}\"!", prefab.name ) );
                continue;
            }

            // A later prefab with the same type replaces the earlier pool.
            _AllPools[(int)prefab._PoolObjectType] = new CSingleObjectPool( prefab );
        }
    }

    public CPoolableObject      Spawn( EPooledObjectType poolObject )
    {
        CPoolableObject Obj = _AllPools[(int)poolObject].GetObject();

        Obj.OnSpawn();

        return Obj;
    }

    public T        Spawn<T>( EPooledObjectType poolObject, Transform spawnedObjectParent = null ) where T : CPoolableObject
    {
        T Obj = _AllPools[(int)poolObject].GetObject<T>();

        Obj.transform.parent = spawnedObjectParent;

        Obj.OnSpawn();

        return Obj;
    }

    public CPoolableObject      Spawn( GameObject prefab )
    {
        return Spawn( prefab.GetComponent<CPoolableObject>()._PoolObjectType);
    }

    public void Recycle( CPoolableObject poolableObject )
    {
        // Call poolable object
        poolableObject.OnRecycle();

        // Parent under object pool
        poolableObject.transform.parent = transform;

        // Put in pool for later use
        _AllPools[(int)poolableObject._PoolObjectType].ReturnObject( poolableObject );
    }

}
