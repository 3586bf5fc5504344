/*
 * Stands in for the Unity engine's SkinnedMeshRenderer: keeps its mesh, bones and options; its
 * bounds come from the mesh's bounds.
 */
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Transform[] _bones = new Transform[0];

        /// <summary>The mesh deformed by the bones.</summary>
        [field: SerializeField] public Mesh sharedMesh { get; set; }
        /// <summary>The bone transforms, indexed by the mesh's bone weights (never null).</summary>
        public Transform[] bones { get { return _bones; } set { _bones = value ?? new Transform[0]; } }
        [field: SerializeField] public bool updateWhenOffscreen { get; set; }

        internal override Bounds? LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : (Bounds?)null; } }
    }
}
