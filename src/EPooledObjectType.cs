/// <summary>
/// Pool index of a poolable prefab; DEFAULT marks a prefab whose type was never set.
/// </summary>
public enum EPooledObjectType
{
    DEFAULT,
}
