/*
 * Stands in for the Unity engine's CombineInstance: one mesh (and submesh) handed to
 * Mesh.CombineMeshes, with the matrix applied to it when matrices are used.
 */
namespace UnityEngine
{
    public struct CombineInstance
    {
        private Matrix4x4? _transform;

        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        /// <summary>Applied to the vertices when combining with matrices; identity unless set.</summary>
        public Matrix4x4 transform { get { return _transform ?? Matrix4x4.identity; } set { _transform = value; } }
    }
}
