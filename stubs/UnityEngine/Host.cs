/*
 * Not part of the Unity engine: the host that does the engine's part for the console player and the tests.
 * It keeps the scene (every game object, every behaviour), registers scene builders, loads scenes, runs frames
 * (Start, FixedUpdate and the rigidbodies' step, Update, coroutines, LateUpdate, end-of-frame
 * coroutines, destroys, then pending scene loads), calls the messages by name on public or private methods, feeds
 * Input and network reachability, and fills the serialized references of the objects a scene builder makes.
 * Exceptions thrown by game code inside a message are logged (Debug.LogException), as the engine does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static partial class Host
	{
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _pendingDestroys = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> _timedDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<PendingLoad> _pendingLoads = new List<PendingLoad>();
		private static readonly List<Component> _deferred = new List<Component>();
		private static readonly HashSet<GameObject> _dirty = new HashSet<GameObject>();
		private static readonly Dictionary<string, Type> _typeCache = new Dictionary<string, Type>();
		private static readonly Dictionary<(Type, string), MethodInfo[]> _methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		private static int _deferDepth, _loadDepth;
		private static bool _inFrame;
		[ThreadStatic] internal static GameObject _constructingFor;

		static Host()
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		}

		private sealed class PendingLoad { public string Name; public bool Additive; public AsyncOperation Op; }

		// ------------------------------------------------------------------ public API

		/// <summary>Set by Application.Quit: the player ends.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Network reachability as Application.internetReachability reports it (true: reachable).</summary>
		public static bool Reachable { get; set; } = true;

		/// <summary>The log lines written through Debug ("[Log] ...", "[Warning] ...", "[Error] ...", "[Exception] ..."); the oldest
		/// half is dropped past 20000 lines.</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Where Debug's messages go besides <see cref="Log"/>; by default standard error. Null: nowhere.</summary>
		public static Action<LogType, string> LogHandler = (type, text) => Console.Error.WriteLine("[" + type + "] " + text);

		/// <summary>Registers (or replaces) the builder of a scene; the first registered is level 0. While the builder runs,
		/// Awake/OnEnable of the components it adds wait until it has returned and the serialized references of the new
		/// roots are filled, so a builder must not call game code that needs an awake object.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			int i = SceneIndex(name);
			if (i >= 0) _scenes[i] = new KeyValuePair<string, Action>(name, builder);
			else _scenes.Add(new KeyValuePair<string, Action>(name, builder));
		}

		/// <summary>The registered scene names in registration order.</summary>
		public static IEnumerable<string> SceneNames { get { return _scenes.Select(s => s.Key).ToList(); } }

		/// <summary>Loads a scene at once, as Application.LoadLevel does between frames: destroys every root not kept by
		/// DontDestroyOnLoad, runs the builder, fills the new objects' serialized references, then runs Awake/OnEnable.</summary>
		public static void LoadScene(string name) { LoadSceneCore(name, false); }

		/// <summary>Runs one frame of <paramref name="dt"/> seconds (before Time.timeScale).</summary>
		public static void Frame(float dt = 1f / 30f)
		{
			if (_inFrame) throw new InvalidOperationException("Host.Frame called inside a frame");
			_inFrame = true;
			try
			{
				Time.Advance(dt);
				Input.BeginFrame();
				RunStarts();
				RunMessage("FixedUpdate");
				Rigidbody.StepAll(Time.deltaTime);
				ResumeCoroutines(Phase.Fixed);
				RunMessage("Update");
				ResumeCoroutines(Phase.Normal);
				RunMessage("LateUpdate");
				ResumeCoroutines(Phase.EndOfFrame);
				RunDestroys();
				RunPendingLoads();
				Input.EndFrame();
				_behaviours.RemoveAll(b => b._destroyed);
			}
			finally { _inFrame = false; }
		}

		/// <summary>Runs <paramref name="n"/> frames of 1/30 s.</summary>
		public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

		/// <summary>Destroys everything (with OnDisable/OnDestroy) and clears the engine's state: time, input, pending
		/// loads, coroutines, caches, the log, PlayerPrefs (read again from the current folder). Scene builders and NoFill stay.</summary>
		public static void Reset()
		{
			foreach (GameObject root in Roots) DestroyNow(root);
			foreach (GameObject go in _objects.ToList()) DestroyNow(go);
			_objects.Clear(); _behaviours.Clear(); _coroutines.Clear();
			_pendingDestroys.Clear(); _timedDestroys.Clear(); _pendingLoads.Clear(); _deferred.Clear(); _dirty.Clear();
			_deferDepth = _loadDepth = 0;
			QuitRequested = false;
			Reachable = true;
			Log.Clear();
			Time.ResetState();
			Input.ResetState();
			Application.ResetState();
			Resources.ClearCache();
			PlayerPrefs.ResetState();
		}

		/// <summary>The scene's root objects (not prefabs), in creation order.</summary>
		public static IEnumerable<GameObject> Roots { get { return _objects.Where(g => !g._destroyed && !g._isAsset && g.transform.parent == null).ToList(); } }

		/// <summary>Holds a key down (GetKeyDown true for the next frame) or releases it (GetKeyUp true for the next frame).</summary>
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

		/// <summary>Sets an input axis (Input.GetAxis) until changed.</summary>
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }

		// ------------------------------------------------------------------ scenes

		internal static int SceneIndex(string name) { return _scenes.FindIndex(s => s.Key == name); }
		internal static bool IsLoading { get { return _pendingLoads.Count > 0 || _loadDepth > 0; } }

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			if (SceneIndex(name) < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			_pendingLoads.Add(new PendingLoad { Name = name, Additive = additive, Op = op });
			return op;
		}

		private static void RunPendingLoads()
		{
			var loads = _pendingLoads.ToList();
			foreach (PendingLoad l in loads)
			{
				try { LoadSceneCore(l.Name, l.Additive); }
				finally { _pendingLoads.Remove(l); l.Op._isDone = true; }
			}
		}

		private static void LoadSceneCore(string name, bool additive)
		{
			int index = SceneIndex(name);
			if (index < 0) throw new ArgumentException("Unknown scene: " + name);
			_loadDepth++;
			try
			{
				if (!additive)
					foreach (GameObject root in Roots)
						if (!root.Descendants(true).Any(g => g._dontDestroyOnLoad)) DestroyNow(root);
				int firstId = Object._nextId;
				BeginDefer();
				try
				{
					_scenes[index].Value();
					foreach (GameObject go in _objects.ToList())
						if (go._instanceId > firstId && !go._destroyed && !go._isAsset && go.transform.parent == null) FillSerializedFields(go);
				}
				finally { EndDefer(); }
				if (!additive)
				{
					Time._timeSinceLevelLoad = 0f;
					foreach (GameObject root in Roots) root.BroadcastMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
				}
			}
			finally { _loadDepth--; }
		}

		// ------------------------------------------------------------------ object registry and lifecycle

		internal static IEnumerable<GameObject> SceneObjects() { return _objects.Where(g => !g._destroyed && !g._isAsset).ToList(); }

		internal static Component Construct(Type type, GameObject go)
		{
			GameObject prev = _constructingFor;
			_constructingFor = go;
			try
			{
				var c = (Component)Activator.CreateInstance(type, true);
				c._gameObject = go;
				return c;
			}
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			finally { _constructingFor = prev; }
		}

		internal static void BeginDefer() { _deferDepth++; }

		/// <summary>Ends a deferred section (scene build, Instantiate): Awake/OnEnable of the new components in creation order.</summary>
		internal static void EndDefer()
		{
			if (--_deferDepth > 0) return;
			List<Component> comps = _deferred.ToList();
			List<GameObject> dirty = _dirty.OrderBy(g => g._instanceId).ToList();
			_deferred.Clear();
			_dirty.Clear();
			foreach (Component c in comps)
			{
				GameObject go = c._gameObject;
				if (c._destroyed || go == null || !go.activeInHierarchy || go._hierActive) continue;
				go._hierActive = true;
				foreach (Component other in go._components.ToList())
					if (!other._destroyed && go.activeInHierarchy) Activate(other);
			}
			foreach (GameObject go in dirty) if (!go._destroyed) Refresh(go);
		}

		internal static void GameObjectCreated(GameObject go)
		{
			_objects.Add(go);
			if (_deferDepth > 0) _dirty.Add(go);
			else go._hierActive = go.activeInHierarchy;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) _behaviours.Add(mb);
			if (_deferDepth > 0) { _deferred.Add(c); _dirty.Add(c._gameObject); }
			else if (c._gameObject._hierActive && c._gameObject.activeInHierarchy) Activate(c);
		}

		internal static void HierarchyChanged(GameObject go)
		{
			if (_deferDepth > 0) _dirty.Add(go);
			else Refresh(go);
		}

		internal static void BehaviourEnabledChanged(Behaviour b)
		{
			if (!b._awoken || b._destroyed || !b._gameObject._hierActive) return;
			if (b._enabled && !b._onEnableCalled) { b._onEnableCalled = true; SendLifecycle(b, "OnEnable"); }
			else if (!b._enabled && b._onEnableCalled) { b._onEnableCalled = false; SendLifecycle(b, "OnDisable"); }
		}

		/// <summary>Brings the components of <paramref name="go"/> and its descendants in line with their active state.</summary>
		private static void Refresh(GameObject go)
		{
			if (go._destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go._hierActive)
			{
				go._hierActive = now;
				if (now)
				{
					foreach (Component c in go._components.ToList())
						if (!c._destroyed && go.activeInHierarchy) Activate(c);
				}
				else Deactivate(go);
			}
			foreach (Transform child in go.transform._children.ToList()) Refresh(child.gameObject);
		}

		private static void Activate(Component c)
		{
			if (!c._awoken) { c._awoken = true; SendLifecycle(c, "Awake"); }
			if (c is Behaviour b && b._enabled && !b._onEnableCalled && !b._destroyed && b._gameObject._hierActive && b._gameObject.activeInHierarchy)
			{
				b._onEnableCalled = true;
				SendLifecycle(b, "OnEnable");
			}
		}

		private static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToList())
			{
				if (c is Behaviour b && b._onEnableCalled) { b._onEnableCalled = false; SendLifecycle(b, "OnDisable"); }
				if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
			}
		}

		// ------------------------------------------------------------------ destroy

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!Object.IsAlive(obj)) return;
			if (t > 0f) _timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!_pendingDestroys.Contains(obj)) _pendingDestroys.Add(obj);
		}

		private static void RunDestroys()
		{
			foreach (var d in _timedDestroys.Where(d => Time.time >= d.Value).ToList())
			{
				_timedDestroys.Remove(d);
				_pendingDestroys.Add(d.Key);
			}
			while (_pendingDestroys.Count > 0)
			{
				Object o = _pendingDestroys[0];
				_pendingDestroys.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject go)
			{
				List<GameObject> nodes = go.Descendants(true).ToList();
				foreach (GameObject n in nodes) { if (n._hierActive) { n._hierActive = false; Deactivate(n); } }
				foreach (GameObject n in nodes)
					foreach (Component c in n._components.ToList())
						if (c._awoken && !(c is Transform)) SendLifecycle(c, "OnDestroy");
				foreach (GameObject n in nodes)
				{
					n._destroyed = true;
					foreach (Component c in n._components) { c._destroyed = true; if (c is MonoBehaviour mb) ForgetBehaviour(mb); }
					_objects.Remove(n);
				}
				go.transform.Detach();
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
			else if (obj is Component c)
			{
				if (c is Behaviour b && b._onEnableCalled) { b._onEnableCalled = false; SendLifecycle(b, "OnDisable"); }
				if (c._awoken) SendLifecycle(c, "OnDestroy");
				c._destroyed = true;
				c._gameObject?._components.Remove(c);
				if (c is MonoBehaviour mb) ForgetBehaviour(mb);
			}
			else
			{
				SendLifecycle(obj, "OnDisable");
				SendLifecycle(obj, "OnDestroy");
				obj._destroyed = true;
			}
		}

		private static void ForgetBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb, co => true);
		}

		// ------------------------------------------------------------------ frame passes

		private static bool Runs(MonoBehaviour b) { return !b._destroyed && b._enabled && b._gameObject._hierActive && b._gameObject.activeInHierarchy; }

		private static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				List<MonoBehaviour> todo = _behaviours.Where(b => !b._started && b._awoken && Runs(b)).ToList();
				if (todo.Count == 0) return;
				foreach (MonoBehaviour b in todo)
					if (!b._started && Runs(b)) { b._started = true; SendLifecycle(b, "Start"); }
			}
		}

		private static void RunMessage(string message)
		{
			foreach (MonoBehaviour b in _behaviours.ToList())
			{
				if (!b._started || !Runs(b)) continue;
				MethodInfo m = Methods(b.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m != null) Call(b, m, null);
			}
		}

		// ------------------------------------------------------------------ coroutines

		private enum Phase { Fixed, Normal, EndOfFrame }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in _coroutines.ToList())
				if (co._owner == (object)owner && which(co)) { co._done = true; _coroutines.Remove(co); }
		}

		private static void Step(Coroutine co)
		{
			while (!co._done)
			{
				if (co._stack.Count == 0) { co._done = true; break; }
				IEnumerator top = co._stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, co._owner); co._done = true; break; }
				if (co._done) break;
				if (!moved) { co._stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
				co._wait = y;
				co._waitFrame = Time.frameCount;
				co._resumeAt = y is WaitForSeconds w ? Time.time + w._seconds : 0f;
				return;
			}
			_coroutines.Remove(co);
		}

		private static bool Ready(Coroutine co, Phase phase)
		{
			object w = co._wait;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (Time.frameCount <= co._waitFrame) return false;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (phase != Phase.Normal) return false;
			if (w is WaitForSeconds) return Time.time >= co._resumeAt;
			if (w is Coroutine c) return c._done;
			if (w is AsyncOperation a) return a.isDone;
			if (w is WWW www) return www.isDone;
			return true;
		}

		private static void ResumeCoroutines(Phase phase)
		{
			foreach (Coroutine co in _coroutines.ToList())
			{
				if (co._done) continue;
				if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy) { co._done = true; _coroutines.Remove(co); continue; }
				if (Ready(co, phase)) Step(co);
			}
		}

		// ------------------------------------------------------------------ messages

		/// <summary>The instance methods named <paramref name="name"/> with at most one parameter, public or not, declared on
		/// the type or a base type (most derived first).</summary>
		internal static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			if (_methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
			return _methodCache[key] = list.ToArray();
		}

		/// <summary>The method that a message with that argument calls: with a value, a one-parameter method that takes it,
		/// else a parameterless one; without a value, a parameterless one, else a one-parameter one.</summary>
		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue = true)
		{
			MethodInfo[] ms = Methods(type, name);
			MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value));
			MethodInfo zero = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			return hasValue && value != null ? one ?? zero : zero ?? one;
		}

		private static bool Accepts(Type t, object value)
		{
			return value == null || t.IsInstanceOfType(value);
		}

		/// <summary>Calls a message on one object with the given arguments (exact parameter count); false when it has no such method.</summary>
		internal static bool SendLifecycle(Object target, string name, params object[] args)
		{
			MethodInfo m = Methods(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == args.Length);
			if (m == null) return false;
			Call(target, m, args.Length == 0 ? null : args);
			return true;
		}

		/// <summary>Invokes a game method, logging its exception; a returned IEnumerator runs as a coroutine.</summary>
		internal static void Call(Object target, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb && !mb._destroyed) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); }
			catch (ArgumentException e) { Debug.LogException(e, target); }
		}

		/// <summary>SendMessage's work; false when no component had the method. Inactive objects get nothing, as in the engine.</summary>
		internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			if (!Object.IsAlive(go) || !go.activeInHierarchy) return false;
			foreach (Component c in go._components.ToList())
			{
				if (c._destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), name, value, hasValue);
				if (m == null) continue;
				any = true;
				object[] args = null;
				if (m.GetParameters().Length == 1)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				}
				Call(c, m, args);
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		/// <summary>A type by full or short name, searched in every loaded assembly.</summary>
		internal static Type FindType(string name)
		{
			if (_typeCache.TryGetValue(name, out Type cached)) return cached;
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Game" ? 0 : a.GetName().Name == "UnityEngine" ? 1 : 2).ToArray();
			foreach (Assembly a in all)
			{
				Type t = a.GetType(name, false);
				if (t != null) return _typeCache[name] = t;
			}
			foreach (Assembly a in all)
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				Type t = types.FirstOrDefault(x => x.Name == name);
				if (t != null) return _typeCache[name] = t;
			}
			return null;
		}
	}
}
