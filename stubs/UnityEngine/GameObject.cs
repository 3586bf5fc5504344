/*
 * Stands in for the Unity engine's GameObject: a named node of the scene tree that carries components, can be
 * switched on and off (OnEnable/OnDisable cascade to its children), has a tag and a layer, and is found by name,
 * path or tag. A game object made by Resources.Load (a prefab) is not in any scene: it never runs messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _hierActive;          // the state last announced to the components (OnEnable/OnDisable)
		internal bool _isAsset;             // a prefab: not in a scene
		internal bool _dontDestroyOnLoad;
		private readonly Transform _transform;
		private string _tag = "Untagged";

		/// <summary>Makes an active game object with that name at the scene root.</summary>
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			_isAsset = isAsset;
			_transform = (Transform)Host.Construct(typeof(Transform), this);
			_components.Add(_transform);
			Host.GameObjectCreated(this);
		}

		/// <summary>This game object's transform (position in the scene tree).</summary>
		public Transform transform { get { return _transform; } }
		/// <summary>This game object.</summary>
		public GameObject gameObject { get { return this; } }
		/// <summary>The game object's own active flag.</summary>
		public bool activeSelf { get { return _activeSelf; } }
		/// <summary>Active itself and every ancestor active (and in a scene).</summary>
		public bool activeInHierarchy { get { return !_destroyed && !_transform.root.gameObject._isAsset && ActiveChain; } }
		/// <summary>The tag ("Untagged" by default).</summary>
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		/// <summary>The layer number (0..31).</summary>
		public int layer { get; set; }

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parent) if (!t.gameObject._activeSelf) return false;
				return true;
			}
		}

		/// <summary>The Collider component, or null.</summary>
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>Switches the game object on or off; components get OnEnable/OnDisable (and Awake on first activation).</summary>
		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			Host.HierarchyChanged(this);
		}

		public bool CompareTag(string tag) { return _tag == tag; }

		/// <summary>Adds a component of type T (and the components it requires); Awake/OnEnable run at once when active.</summary>
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds a component of that type (and the components it requires).</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return null;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: cannot add " + componentType.Name + " (abstract or not a component)");
				return null;
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Host.Construct(componentType, this);
			_components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in _components) if (c is T t && Alive(c)) return t; return default; }
		public Component GetComponent(Type type) { foreach (Component c in _components) if (type.IsInstanceOfType(c) && Alive(c)) return c; return null; }
		/// <summary>The first component whose type has that name.</summary>
		public Component GetComponent(string type) { return _components.FirstOrDefault(c => Alive(c) && (c.GetType().Name == type || c.GetType().FullName == type)); }
		public T[] GetComponents<T>() { return _components.Where(Alive).OfType<T>().ToArray(); }

		/// <summary>The first T on this object or a descendant (active ones only unless includeInactive), depth first.</summary>
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Descendants(includeInactive).SelectMany(g => g._components).Where(Alive).OfType<T>().ToArray(); }

		/// <summary>The first T on this object or an ancestor (active ones only unless includeInactive).</summary>
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Ancestors(includeInactive).SelectMany(g => g._components).Where(Alive).OfType<T>().ToArray(); }

		private static bool Alive(Component c) { return !c._destroyed; }

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) yield break;
			yield return this;
			foreach (Transform child in _transform._children.ToArray())
				foreach (GameObject g in child.gameObject.Descendants(includeInactive)) yield return g;
		}

		private IEnumerable<GameObject> Ancestors(bool includeInactive)
		{
			for (Transform t = _transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.ActiveChain) yield return t.gameObject;
		}

		/// <summary>Calls every method named <paramref name="methodName"/> (public or not, no or one parameter) on this object's components.</summary>
		public void SendMessage(string methodName, object value) { Host.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Host.SendMessage(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Host.SendMessage(this, methodName, value, true, options); }

		/// <summary>Sends the message to this object and each active descendant.</summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (GameObject g in Descendants(false).ToList())
				any |= Host.SendMessage(g, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		/// <summary>Finds an active scene object by name, or by path "a/b/c" (a leading '/' means from a root).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Host.SceneObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (fromRoot && go.transform.parent != null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t._children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>The first active scene object with that tag, or null.</summary>
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>Every active scene object with that tag.</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.SceneObjects().Where(g => g.activeInHierarchy && g._tag == tag).ToArray(); }
	}
}
