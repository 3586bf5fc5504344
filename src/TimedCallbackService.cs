/*
 * Runs delayed callbacks on two clocks, scaled game time and real time since startup, each with
 * its own list of entries that hold an absolute due time. Every frame, Update passes both lists to
 * one static routine. That routine re-sorts a list only if entries were added since the last
 * frame, then fires and removes the due entries from the end of the list. The service registers
 * itself with GameManager in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TimedCallbackService : MonoBehaviour
{
    public delegate void TimedCallback();

    private class TimedCallbackEntry
    {
        public float Time;
        public TimedCallback Callback;
        /// <summary>
        /// Entries with this set survive RemoveAllTimedCallback and leave the list only by firing
        /// or through RemoveTimedCallback.
        /// </summary>
        public bool DontClear;

        public TimedCallbackEntry(float time, TimedCallback callback, bool dontClear)
        {
            Time = time;
            Callback = callback;
            DontClear = dontClear;
        }
    }

    /// <summary>
    /// Orders entries by descending due time, so the earliest deadline ends up last in the list,
    /// where the update loop reads and removes it.
    /// </summary>
    private class TimedCallbackEntryComparer : IComparer<TimedCallbackEntry>
    {
        public int Compare(TimedCallbackEntry x, TimedCallbackEntry y)
        {
            return (int)Mathf.Sign(y.Time - x.Time);
        }
    }

    static TimedCallbackEntryComparer _timedCallbackEntryComparer = new TimedCallbackEntryComparer();

    private bool _newCallbackAdded;
    private List<TimedCallbackEntry> _callbackList = new List<TimedCallbackEntry>(16);

    private bool _newRealTimeCallbackAdded;
    private List<TimedCallbackEntry> _realTimeCallbackList = new List<TimedCallbackEntry>(16);

    /// <summary>
    /// Returns false and schedules nothing when seconds is zero or negative. With useTimeScale, the
    /// due time is on Time.time, so a reduced time scale delays it; otherwise it is on
    /// realtimeSinceStartup. Example: Time.time 10 and seconds 2 give a due time of 12.
    /// </summary>
    public bool AddNewTimedCallback(TimedCallback callback, float seconds, bool useTimeScale = true, bool dontClear = false)
    {
        if (seconds > 0)
        {
            if (useTimeScale)
            {
                float time = Time.time + seconds;
                _callbackList.Add(new TimedCallbackEntry(time, callback, dontClear));
                _newCallbackAdded = true;
            }
            else
            {
                float time = Time.realtimeSinceStartup + seconds;
                _realTimeCallbackList.Add(new TimedCallbackEntry(time, callback, dontClear));
                _newRealTimeCallbackAdded = true;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes every pending entry in both lists whose delegate equals the given one, so a callback
    /// scheduled twice is cancelled both times.
    /// </summary>
    public void RemoveTimedCallback(TimedCallback callback)
    {
        for (int i = _callbackList.Count - 1; i >= 0; i--)
        {
            if (_callbackList[i].Callback == callback)
            {
                _callbackList.RemoveAt(i);
            }
        }

        for (int i = _realTimeCallbackList.Count - 1; i >= 0; i--)
        {
            if (_realTimeCallbackList[i].Callback == callback)
            {
                _realTimeCallbackList.RemoveAt(i);
            }
        }
    }

    public void RemoveAllTimedCallback()
    {
        for (int i = _callbackList.Count - 1; i >= 0; i--)
        {
            if (!_callbackList[i].DontClear)
            {
                _callbackList.RemoveAt(i);
            }
        }

        for (int i = _realTimeCallbackList.Count - 1; i >= 0; i--)
        {
            if (!_realTimeCallbackList[i].DontClear)
            {
                _realTimeCallbackList.RemoveAt(i);
            }
        }
    }

    void Start()
    {
        GameManager.Instance.TimedCallbackService = this;
    }

    /// <summary>
    /// Relies on the list being sorted descending, so it walks from the end and stops at the first
    /// entry not yet due. Example: due times 8, 5, 3 at time 6 fire 3, then 5, and break at 8.
    /// </summary>
    static void DoUpdateCallback(List<TimedCallbackEntry> callbackList, bool realTime, bool callbackAdded)
    {
        if (callbackList.Count == 0)
        {
            return;
        }

        if (callbackAdded && callbackList.Count > 1)
        {
            callbackList.Sort(_timedCallbackEntryComparer);
        }

        for (int i = callbackList.Count - 1; i >= 0; i--)
        {
            float time = realTime ? Time.realtimeSinceStartup : Time.time;

            if (callbackList[i].Time <= time)
            {
                // A delegate with no Target is removed without being called.
                if (callbackList[i].Callback.Target != null)
                {
                    callbackList[i].Callback();
                }
                callbackList.RemoveAt(i);
            }
            else
            {
                break;
            }
        }
    }

    void Update()
    {
        bool callbackAdded = _newCallbackAdded;
        _newCallbackAdded = false;
        DoUpdateCallback(_callbackList, false, callbackAdded);

        bool realTimeCallbackAdded = _newRealTimeCallbackAdded;
        _newRealTimeCallbackAdded = false;
        DoUpdateCallback(_realTimeCallbackList, true, realTimeCallbackAdded);
    }
}
