using UnityEngine;

/// <summary>
/// A settable holder of a <see cref="Poolable.Reference{T}"/>: Get gives null once the pooled copy
/// was released.
/// </summary>
public class PoolableReference<T> where T : Component
{
    private Poolable.Reference<T> reference;

    public T Get()
    {
        return reference;
    }

    public void Set(T component)
    {
        reference = component;
    }
}
