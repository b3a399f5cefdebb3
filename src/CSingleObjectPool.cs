/*
 * Holds reusable instances of one prefab on a stack. GetObject pops the most recently returned
 * instance, or instantiates a new copy when the stack is empty. ReturnObject pushes an instance
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSingleObjectPool
{
    public CPoolableObject                  _Prefab;

    public Stack<CPoolableObject>           _Pool = new Stack<CPoolableObject>();

    public CSingleObjectPool( CPoolableObject prefab )
    {
        _Prefab = prefab;
    }

    public CPoolableObject       GetObject()
    {
        if( _Pool.Count > 0 )
            return _Pool.Pop();

        // New instances are not pushed here; they enter the stack only through ReturnObject, so
        // the pool grows to the peak number in use.
        GameObject NewObject = GameObject.Instantiate( _Prefab.gameObject );
        CPoolableObject NewPoolableObject = NewObject.GetComponent<CPoolableObject>();

        return NewPoolableObject;
    }

    public T        GetObject<T>() where T : CPoolableObject
    {
        if( _Pool.Count > 0 )
            return _Pool.Pop().GetComponent<T>();
        
        GameObject NewObject = GameObject.Instantiate( _Prefab.gameObject );
        T NewPoolableObject = NewObject.GetComponent<T>();
        
        return NewPoolableObject;        
    }

    public void              ReturnObject( CPoolableObject poolableObject )
    {
        _Pool.Push( poolableObject );
    }
}
