/*
 * A list over a fixed array that never grows: items are appended at Count, removals shift later
 * items left and clear the freed slot to default, and Pop takes from the end, so it also works as
 * a stack. Overflow throws, while the Try methods turn any exception into false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FixedCapacityList<T> : IEnumerable
{
    #region Enumerator
    public class Enumerator : IEnumerator
    {
        private FixedCapacityList<T> _list;

        /// <summary>
        /// Starts before the first item; MoveNext must be called before Current is read.
        /// </summary>
        private int position = -1;

        public Enumerator(FixedCapacityList<T> list)
        {
            _list = list;
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public bool MoveNext()
        {
            position = position + 1;
            return position < _list.Count;
        }

        public void Reset()
        {
            position = -1;
        }

        public T Current
        {
            get
            {
                return _list[position];
            }
        }
    }
    #endregion

    private T[] _fixedCapacityArray;

    public FixedCapacityList(int capacity)
    {
        _fixedCapacityArray = new T[capacity];
        Count = 0;
    }

    public FixedCapacityList(System.Collections.Generic.IEnumerable<T> enumerable)
    {
        List<T> tempList = new List<T>(enumerable);

        // The array is exactly as long as the input, so a list built this way starts full and Add
        // throws until something is removed.
        tempList.Capacity = tempList.Count;
        _fixedCapacityArray = tempList.ToArray();
        Count = Capacity;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return (IEnumerator)GetEnumerator();
    }

    #region Methods
    public int Count
    {
        get; 
        protected set;
    }

    public int Capacity
    {
        get
        {
            return _fixedCapacityArray.Length;
        }
    }
    
    public void Add(T add)
    {
        if(Count < Capacity)
        {
            _fixedCapacityArray[Count] = add;
            Count++;
        }
        else
        {
            // Thrown only when Count already equals Capacity.
            throw new System.IndexOutOfRangeException("Over exceed maximum capacity.");
        }
    }

    public bool TryAdd(T add)
    {
        bool successfully = true;

        // Catches every exception from Add, so a full list returns false instead of throwing.
        try
        {
            Add(add);
        }
        catch
        {
            successfully = false;
        }

        return successfully;
    }

    public void AddRange(System.Collections.Generic.IEnumerable<T> collection)
    {
        int dirtyIndex = Count;

        foreach(T item in collection)
        {
            if(Count < Capacity)
            {
                Add(item);
            }
            else
            {
                // Rolls back the whole call. For example, with capacity 4, Count 2 and three
                // items: two are added, the third overflows, slots 2 and 3 are cleared and Count
                // returns to 2 before the throw.
                for(int i = dirtyIndex; i < Capacity; i++)
                {
                    _fixedCapacityArray[i] = default(T);
                    Count--;
                }

                throw new System.InvalidOperationException("Over exceed maximum capacity.");
            }
        }
    }

    public bool TryAddRange(System.Collections.Generic.IEnumerable<T> collection)
    {
        bool successfully = true;

        try
        {
            AddRange(collection);
        }
        catch
        {
            successfully = false;
        }

        return successfully;
    }

    public T Pop()
    {
        T result;

        if(Count > 0)
        {
            // Decrements first so Count indexes the last item, then clears that slot so the array
            // keeps no stale reference.
            Count--;
            result = _fixedCapacityArray[Count];
            _fixedCapacityArray[Count] = default(T);
        }
        else
        {
            throw new System.InvalidOperationException("Cannot pop an empty list.");
        }

        return result;
    }

    public bool Remove(T remove)
    {
        bool result = false;

        for(int i = 0; i < Count; i++)
        {
            // Removes only the first match, calling Equals on the stored item.
            if(_fixedCapacityArray[i].Equals(remove))
            {
                Count--;

                // Shifts later items left by one; for example, removing b from [a, b, c] gives [a,
                // c] with slot 2 cleared.
                for(int j = i; j < Count; j++)
                {
                    _fixedCapacityArray[j] = _fixedCapacityArray[j + 1];
                }

                _fixedCapacityArray[Count] = default(T);

                result = true;
                break;
            }
        }

        return result;
    }

    public void RemoveAt(int index)
    {
        if(index < Count)
        {
            Count--;

            for(int i = index; i < Count; i++)
            {
                _fixedCapacityArray[i] = _fixedCapacityArray[i + 1];
            }
            _fixedCapacityArray[Count] = default(T);
        }
        else
        {
            throw new System.ArgumentOutOfRangeException("Index is out of bound.");
        }
    }

    public T Find(Predicate<T> match)
    {
        return Array.Find(_fixedCapacityArray, match);
    }

    public T this[int index] 
    {
        get 
        {
            return _fixedCapacityArray[index];
        }
    }

    public IEnumerator GetEnumerator()
    {
        return new Enumerator(this);
    }
    #endregion
}
