/*
 * Stands in for the Unity engine's Renderer (and its plain kind
 * ParticleSystemRenderer): nothing is drawn; the switches and materials set on it are kept.
 * bounds is the world box of the renderer's mesh, or an empty box at its position.
 */
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material[] _sharedMaterials = new Material[0];
        private bool _instanced;

        /// <summary>Whether the renderer would draw; kept.</summary>
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool castShadows { get; set; } = true;
        [field: SerializeField] public bool receiveShadows { get; set; } = true;

        /// <summary>The materials as assigned (shared with other renderers).</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; _instanced = false; }
        }
        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set { if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1]; _sharedMaterials[0] = value; _instanced = false; }
        }
        /// <summary>This renderer's own copies of the materials, made on first use as the engine does.</summary>
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    for (int i = 0; i < _sharedMaterials.Length; i++)
                        if (_sharedMaterials[i] != null) _sharedMaterials[i] = new Material(_sharedMaterials[i]);
                    _instanced = true;
                }
                return (Material[])_sharedMaterials.Clone();
            }
            set { sharedMaterials = value; _instanced = true; }
        }
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; _instanced = true; }
        }

        /// <summary>The mesh box in local space, when the renderer has a mesh.</summary>
        internal virtual Bounds? LocalBounds { get { return null; } }

        /// <summary>The world-space box around what the renderer draws.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds? local = LocalBounds;
                if (transform == null) return local ?? new Bounds();
                if (local == null) return new Bounds(transform.position, Vector3.zero);
                return Collider.WorldBox(transform, local.Value.center, local.Value.extents);
            }
        }
    }

    /// <summary>Stands in for the engine's ParticleSystemRenderer, the renderer every ParticleSystem carries.</summary>
    public class ParticleSystemRenderer : Renderer { }
}
