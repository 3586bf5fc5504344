/*
 * Contract shared by the scene-object pools: hand out an instance, take one back, release them
 * all, and expose the prefab and the full set.
 */
using UnityEngine;

public abstract class GameObjectPool
{
    public abstract PooledGameObject[] ObjectsInPool
    {
        get;
    }

    public abstract PooledGameObject GetObject();

    public abstract void ReleaseObject(PooledGameObject pooledObject);

    public abstract void ReleaseAllObjects();

    public abstract PooledGameObject GetPrefab();
}
