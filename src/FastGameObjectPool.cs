/*
 * Pre-creates a fixed set of prefab instances, all parked inactive, and hands them out in strict
 * rotation whether or not the previous user has finished. Taking one reactivates and resets it, so
 * callers always get restored state, while releasing records nothing.
 */
using UnityEngine;
using System;

public class FastGameObjectPool : GameObjectPool
{
    private PooledGameObject _prefab;

    private PooledGameObject[] _pool;

    private Transform _container;
    
    private int _currentIndex;

    public FastGameObjectPool(PooledGameObject prefab, int capacity) : this(prefab, capacity, null)
    {
    }

    public FastGameObjectPool(PooledGameObject prefab, int capacity, Transform container)
    {
        _container = container;
        _prefab = prefab;
        _pool = new PooledGameObject[capacity];
        
        // prepare
        for(int i = 0; i < _pool.Length; ++i)
        {
            PooledGameObject instance = (PooledGameObject) UnityEngine.Object.Instantiate(_prefab); 

            _pool[i] = instance;

            instance.name = _prefab.name;
            instance.PoolObject = this;

            if(_container != null)
            {
                instance.gameObject.transform.parent = _container;
            }

            // The pool link is set just above, so Release deactivates the instance instead of
            // destroying it.
            instance.Release();
        }
    }

    public override PooledGameObject[] ObjectsInPool
    {
        get
        {
            return _pool;
        }
    }

    public override PooledGameObject GetObject()
    {
        int index = _currentIndex;
        // Round robin: with capacity 3, calls return slots 0, 1, 2, 0; a capacity of 0 makes this
        // modulo throw DivideByZeroException.
        _currentIndex = (_currentIndex + 1) % _pool.Length;

        PooledGameObject result = _pool[index];

        // Unity's null test also fails for a destroyed instance, which is then returned unchanged.
        if(result)
        {
            result.gameObject.SetActive(true);
            result.Reset();

            result.name = _prefab.name;
        }

        return result;
    }
    
    public override void ReleaseObject(PooledGameObject pooledObject)
    {
        // since it's the fast pool
        // don't need to care
        // about releasing the item
    }

    public override void ReleaseAllObjects()
    {
        foreach(var current in _pool)
        {
            current.Release();
        }
    }

    public override PooledGameObject GetPrefab()
    {
        return _prefab;
    }
}
