/*
 * Stands in for the Unity engine's MonoBehaviour: the base of the game's scripts. The host calls their messages
 * (Awake, Start, Update, ...) by name; this class adds coroutines and delayed calls (Invoke).
 */
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		/// <summary>Runs <paramref name="routine"/> as a coroutine: at once up to its first yield, then frame by frame.
		/// Returns null (and logs an error) when the game object is inactive, as the engine does.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

		/// <summary>Starts the coroutine method of that name (with an optional argument).</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Host.StartCoroutine(this, routine, methodName);
		}

		/// <summary>The same as StartCoroutine(IEnumerator).</summary>
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		/// <summary>Stops the coroutines started with that method name.</summary>
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c._methodName == methodName); }
		/// <summary>Stops the coroutine running that enumerator.</summary>
		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, c => c._root == routine); }
		/// <summary>Stops that coroutine.</summary>
		public void StopCoroutine(Coroutine routine) { Host.StopCoroutines(this, c => c == routine); }
		/// <summary>Stops every coroutine of this behaviour.</summary>
		public void StopAllCoroutines() { Host.StopCoroutines(this, c => true); }

		/// <summary>Calls the method of that name after <paramref name="time"/> seconds (scaled time).</summary>
		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
		/// <summary>Calls the method after <paramref name="time"/> seconds, then every <paramref name="repeatRate"/> seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		/// <summary>Cancels every pending Invoke of this behaviour.</summary>
		public void CancelInvoke() { Host.CancelInvokes(this, null); }
		/// <summary>Cancels the pending Invokes of that method.</summary>
		public void CancelInvoke(string methodName) { Host.CancelInvokes(this, methodName); }
		/// <summary>Whether an Invoke of that method is pending.</summary>
		public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }
		/// <summary>Whether any Invoke of this behaviour is pending.</summary>
		public bool IsInvoking() { return Host.IsInvoking(this, null); }

		/// <summary>Logs a message (Debug.Log).</summary>
		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>Stands in for the engine's ScriptableObject: a data asset with no game object.</summary>
	public class ScriptableObject : Object
	{
		/// <summary>Makes an instance of the ScriptableObject type (non-public constructors too); Awake and OnEnable run.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Host.SendLifecycle(so, "Awake");
			Host.SendLifecycle(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = Host.FindType(className);
			return t == null ? null : CreateInstance(t);
		}
	}
}
