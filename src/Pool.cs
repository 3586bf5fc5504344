/*
 * Contract for generic pools: take an item, return one, or return them all.
 */
using UnityEngine;

public abstract class Pool<T> where T : class
{
    public abstract T GetObject();

    public abstract void ReleaseObject(T pooledObject);

    public abstract void ReleaseAllObjects();
}
