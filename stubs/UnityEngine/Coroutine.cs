/*
 * Stands in for the Unity engine's coroutine handle and the things a coroutine can yield: YieldInstruction,
 * WaitForSeconds (scaled time), WaitForEndOfFrame, WaitForFixedUpdate and AsyncOperation (a scene load).
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Stands in for the engine's YieldInstruction: the base of what coroutines wait for.</summary>
	public class YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal int _waitFrame;
		internal float _resumeAt;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			_owner = owner;
			_stack.Push(root);
		}
	}

	/// <summary>Waits the given number of seconds of scaled time (Time.time).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	/// <summary>Waits until the end of the current frame (after LateUpdate).</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Waits until the next FixedUpdate pass.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>Stands in for the engine's AsyncOperation: a scene load that is done once the host has run it (next frame).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;
		/// <summary>Whether the operation has finished.</summary>
		public bool isDone { get { return _isDone; } }
	}
}
