/*
 * Cycles through a caller-supplied array in rotation without tracking which items are in use, so
 * release calls have nothing to do.
 */
using UnityEngine;

public class FastPool<T> : Pool<T> where T : class
{
    private T[] _pool;
    
    private int _currentIndex;

    public FastPool(T[] objects)
    {
        _pool = objects;
    }
    
    public override T GetObject()
    {
        int index = _currentIndex;
        // With three items, calls return 0, 1, 2, 0; an empty array makes the modulo throw.
        _currentIndex = (_currentIndex + 1) % _pool.Length;

        T result = _pool[index];

        return result;
    }
    
    public override void ReleaseObject(T pooledObject)
    {
        // since it's the fast pool
        // don't need to care
        // about releasing the item
    }

    public override void ReleaseAllObjects()
    {
        // since we should have never
        // instantiated here
        return;
    }
}
