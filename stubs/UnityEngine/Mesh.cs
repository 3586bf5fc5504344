/*
 * Stands in for the Unity engine's Mesh: vertex data (positions, normals, UVs, colours, bone
 * weights), submesh triangle lists and bind poses; the UVs, bone weights and bind poses are kept as
 * set. CombineMeshes concatenates meshes for real; RecalculateBounds boxes the vertices.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private BoneWeight[] _boneWeights = new BoneWeight[0];
        private Matrix4x4[] _bindposes = new Matrix4x4[0];
        private List<int[]> _subMeshes = new List<int[]> { new int[0] };

        /// <summary>Arrays handed in and out are copies, as with the engine.</summary>
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = Copy(value); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])_boneWeights.Clone(); } set { _boneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])_bindposes.Clone(); } set { _bindposes = Copy(value); } }
        public int vertexCount { get { return _vertices.Length; } }
        public Bounds bounds { get; set; }

        private static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

        /// <summary>Sets bounds to the box around the vertices.</summary>
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>Kept as is: there is no renderer to optimise for.</summary>
        public void Optimize() { }

        /// <summary>
        /// Replaces this mesh with the given meshes one after another: every vertex of each mesh, and
        /// the triangles of its chosen submesh shifted by the vertices before it; one submesh in all
        /// (merge) or one per instance. Arrays some meshes lack are padded with defaults.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var uvs = new List<Vector2>();
            var cols = new List<Color>(); var weights = new List<BoneWeight>(); var subs = new List<int[]>();
            bool anyNormals = false, anyUv = false, anyColors = false, anyWeights = false;
            foreach (var ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int offset = verts.Count, n = m._vertices.Length;
                Matrix4x4 mx = ci.transform;
                foreach (var v in m._vertices) verts.Add(useMatrices ? mx.MultiplyPoint3x4(v) : v);
                anyNormals |= m._normals.Length == n && n > 0; anyUv |= m._uv.Length == n && n > 0;
                anyColors |= m._colors.Length == n && n > 0; anyWeights |= m._boneWeights.Length == n && n > 0;
                for (int i = 0; i < n; i++)
                {
                    norms.Add(i < m._normals.Length ? (useMatrices ? mx.MultiplyVector(m._normals[i]).normalized : m._normals[i]) : Vector3.zero);
                    uvs.Add(i < m._uv.Length ? m._uv[i] : Vector2.zero);
                    cols.Add(i < m._colors.Length ? m._colors[i] : Color.white);
                    weights.Add(i < m._boneWeights.Length ? m._boneWeights[i] : new BoneWeight());
                }
                int[] tris = ci.subMeshIndex >= 0 && ci.subMeshIndex < m._subMeshes.Count ? m._subMeshes[ci.subMeshIndex] : new int[0];
                subs.Add(tris.Select(t => t + offset).ToArray());
            }
            _vertices = verts.ToArray();
            _normals = anyNormals ? norms.ToArray() : new Vector3[0];
            _uv = anyUv ? uvs.ToArray() : new Vector2[0];
            _colors = anyColors ? cols.ToArray() : new Color[0];
            _boneWeights = anyWeights ? weights.ToArray() : new BoneWeight[0];
            _subMeshes = mergeSubMeshes || subs.Count == 0 ? new List<int[]> { subs.SelectMany(t => t).ToArray() } : subs;
            RecalculateBounds();
        }
    }
}
