/*
 * Base for pooled components: _PoolObjectType selects the pool, and OnSpawn and OnRecycle are
 * overridable hooks.
 */
using UnityEngine;

public class CPoolableObject : MonoBehaviour
{
    public EPooledObjectType        _PoolObjectType;

    public virtual void     OnSpawn() {}
    public virtual void     OnRecycle() {}
}
