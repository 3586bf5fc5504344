/*
 * Stands in for the Unity engine's Transform: a game object's place in the scene tree (parent, children) and in
 * space (local position, rotation and scale, composed with the parents' into world values).
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> _children = new List<Transform>();
		private Transform _parent;
		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		/// <summary>The parent transform (null at a scene root); setting it keeps the world position and rotation.</summary>
		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		/// <summary>The topmost ancestor (this transform at a root).</summary>
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		/// <summary>The number of children.</summary>
		public int childCount { get { return _children.Count; } }

		/// <summary>Moves this transform under <paramref name="p"/>, keeping the world position, rotation and scale when <paramref name="worldPositionStays"/>.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			for (Transform t = p; t != null; t = t._parent)
				if (t == this) { Debug.LogError("SetParent: " + name + " cannot be its own ancestor"); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			_parent?._children.Remove(this);
			_parent = p;
			p?._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.HierarchyChanged(gameObject);
		}

		internal void Detach() { _parent?._children.Remove(this); _parent = null; }

		private static float Div(float a, float b) { return b == 0f ? a : a / b; }

		/// <summary>The child at that index.</summary>
		public Transform GetChild(int index) { return _children[index]; }
		/// <summary>Whether this transform is <paramref name="p"/> or below it.</summary>
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }

		/// <summary>Finds a descendant by name or path "a/b" (inactive ones too), or null.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (t == null) return null;
				t = t._children.FirstOrDefault(c => c.name == part);
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		/// <summary>The world position.</summary>
		public Vector3 position
		{
			get { return _parent != null ? _parent.TransformPoint(_localPosition) : _localPosition; }
			set { _localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value; }
		}
		/// <summary>The world rotation.</summary>
		public Quaternion rotation
		{
			get { return _parent != null ? _parent.rotation * _localRotation : _localRotation; }
			set { _localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>The world scale (the product of the local scales; rotation ignored).</summary>
		public Vector3 lossyScale { get { return _parent != null ? Vector3.Scale(_parent.lossyScale, _localScale) : _localScale; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>A local point to world space.</summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
			return _parent != null ? _parent.TransformPoint(v) : v;
		}
		/// <summary>A world point to local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		/// <summary>Moves by <paramref name="translation"/>, in local axes (Space.Self) or world axes.</summary>
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		/// <summary>Rotates by Euler angles about the local axes (Space.Self) or the world axes.</summary>
		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) _localRotation = _localRotation * q;
			else rotation = q * rotation;
		}
	}

	/// <summary>Stands in for the engine's Space: local or world axes.</summary>
	public enum Space { World = 0, Self = 1 }
}
