/*
 * Stands in for the Unity engine's Component: a part attached to one game object. Forwards the lookups to the
 * game object and offers the engine's old shortcuts (rigidbody, collider, camera, renderer).
 */
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken;

		/// <summary>Components are made by AddComponent, which attaches them before their constructor body runs.</summary>
		public Component() { _gameObject = Host._constructingFor; }

		/// <summary>The game object this component is attached to.</summary>
		public GameObject gameObject { get { return _gameObject; } }
		/// <summary>The game object's transform.</summary>
		public Transform transform { get { return _gameObject?.transform; } }
		/// <summary>The game object's name.</summary>
		public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
		/// <summary>The game object's tag.</summary>
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		/// <summary>The game object's Rigidbody, or null.</summary>
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		/// <summary>The game object's Collider, or null.</summary>
		public Collider collider { get { return GetComponent<Collider>(); } }
		/// <summary>The game object's Camera, or null.</summary>
		public Camera camera { get { return GetComponent<Camera>(); } }
		/// <summary>The game object's Renderer, or null.</summary>
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
	}

	/// <summary>Stands in for the engine's Behaviour: a component that can be switched on and off.</summary>
	public class Behaviour : Component
	{
		internal bool _enabled = true;
		internal bool _onEnableCalled;

		/// <summary>Whether the behaviour runs (Update etc.); switching it calls OnEnable/OnDisable when its game object is active.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Host.BehaviourEnabledChanged(this);
			}
		}
	}
}
