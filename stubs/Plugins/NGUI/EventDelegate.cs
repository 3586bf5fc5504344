/*
 * Stands in for NGUI's EventDelegate: a callback kept in a list (button clicks, tween ends, toggle changes). Two
 * delegates are equal when they call the same method on the same object. A delegate whose target object has been
 * destroyed is skipped.
 */
using System.Collections.Generic;

public class EventDelegate
{
	/// <summary>The method signature NGUI calls back.</summary>
	public delegate void Callback();

	private readonly Callback _callback;

	/// <summary>When true, the delegate is removed from its list after it has run once.</summary>
	public bool oneShot;

	public EventDelegate(Callback call) { _callback = call; }

	/// <summary>Whether there is something to call: a callback whose target (if an engine object) still exists.</summary>
	public bool isValid
	{
		get
		{
			object target = _callback != null ? _callback.Target : null;
			return _callback != null && (!(target is UnityEngine.Object o) || o != null);
		}
	}

	/// <summary>Calls the callback when valid; returns whether it was called.</summary>
	public bool Execute()
	{
		if (!isValid) return false;
		_callback();
		return true;
	}

	/// <summary>Runs every delegate of the list in order. A delegate may add to or remove from the list while it
	/// runs (e.g. remove itself); one-shot delegates are removed after running.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	/// <summary>Clears the list and puts <paramref name="callback"/> in it alone.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	/// <summary>Adds <paramref name="callback"/> unless the list already calls it; returns its delegate.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	/// <summary>Adds <paramref name="del"/> unless an equal delegate is already in the list.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null || del == null) return;
		foreach (EventDelegate d in list) if (del.Equals(d)) return;
		list.Add(del);
	}

	/// <summary>Equal to a delegate or a callback that calls the same method on the same object.</summary>
	public override bool Equals(object obj)
	{
		if (obj is Callback c) return _callback != null && _callback.Equals(c);
		if (obj is EventDelegate d) return ReferenceEquals(this, d) || (_callback != null && _callback.Equals(d._callback));
		return false;
	}

	public override int GetHashCode() { return _callback != null ? _callback.GetHashCode() : 0; }
}
