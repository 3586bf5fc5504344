/*
 * Keeps released instances on a fixed-capacity stack and reuses the most recently released one
 * first. The constructor creates capacity instances through GetObject and releases them all, which
 * fills the stack. When the stack is empty, GetObject makes a fresh instance; once the pool has
 * created capacity linked instances, extras get no pool link, so their Release destroys them.
 */
using UnityEngine;
using System;

public class SmartGameObjectPool : GameObjectPool
{
    private FixedCapacityList<PooledGameObject> _pool;
    private PooledGameObject _prefab;

    private PooledGameObject[] _allObjects;

    private int instanceCreated = 0;

    private Transform _container;

    public SmartGameObjectPool(PooledGameObject prefab, int capacity) : this(prefab, capacity, null)
    {
    }

    public SmartGameObjectPool(PooledGameObject prefab, int capacity, Transform container)
    {
        _container = container;
        _prefab = prefab;
        _pool = new FixedCapacityList<PooledGameObject>(capacity);
        _allObjects = new PooledGameObject[capacity];

        for(int i = 0; i < capacity; ++i)
        {
            _allObjects[i] = GetObject();
        }

        for(int i = 0; i < capacity; ++i)
        {
            _allObjects[i].Release();
        }
    }

    public override PooledGameObject[] ObjectsInPool
    {
        get
        {
            return _allObjects;
        }
    }

    public override PooledGameObject GetObject()
    {
        if(_pool.Count > 0)
        {
            PooledGameObject result = _pool.Pop();
            result.gameObject.SetActive(true);
            // Reactivation comes before Reset, so the restore and the callback run on an active
            // object.
            result.Reset();
            return result;
        }
        
        PooledGameObject data = (PooledGameObject)UnityEngine.Object.Instantiate(_prefab);

        // increment the instance created
        if(instanceCreated < _pool.Capacity)
        {
            instanceCreated++;
            
            // add the name 
            data.name = _prefab.name;

            // sign as pool element
            // that may be saved
            // by our game object pool manager
            data.PoolObject = this;
        }

        if(_container != null)
        {
            data.gameObject.transform.parent = _container;
        }

        return data;
    }
    
    public override void ReleaseObject(PooledGameObject pooledObject)
    {
        // Add throws when the stack already holds capacity items.
        _pool.Add(pooledObject);
    }

    public override void ReleaseAllObjects()
    {
        while(_pool.Count > 0)
        {
            _pool.Pop();
        }

        foreach(var current in _allObjects)
        {
            current.Release();
        }
    }

    public override PooledGameObject GetPrefab()
    {
        return _prefab;
    }
}
