/*
 * Hands out items from a stack preloaded with every supplied object, returns null once all are
 * out, and takes items back by pushing them.
 */
using UnityEngine;

public class SmartPool<T> : Pool<T> where T : class
{
    private FixedCapacityList<T> _availableObjects;
    private T[] _allObjects;

    public SmartPool(T[] objects)
    {
        _allObjects = objects;
        _availableObjects = new FixedCapacityList<T>(objects);
    }

    public override T GetObject()
    {
        if(_availableObjects.Count > 0)
        {
            T result = _availableObjects.Pop();
            return result;
        }

        return null;
    }

    public override void ReleaseObject(T pooledObject)
    {
        // Add throws once the stack already holds every capacity slot.
        _availableObjects.Add(pooledObject);
    }

    public override void ReleaseAllObjects()
    {
        while(_availableObjects.Count > 0)
        {
            _availableObjects.Pop();
        }

        foreach(T current in _allObjects)
        {
            ReleaseObject(current);
        }
    }
}
