/*
 * Stands in for the Unity engine's MonoBehaviour: the base of the game's scripts. The host calls their messages
 * (Awake, Start, Update, ...) by name; this class adds coroutines.
 */
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		/// <summary>Runs <paramref name="routine"/> as a coroutine: at once up to its first yield, then frame by frame.
		/// Returns null (and logs an error) when the game object is inactive, as the engine does.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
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
	}
}
