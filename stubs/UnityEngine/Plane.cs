/*
 * Stands in for the Unity engine's Plane: points p with Dot(normal, p) + distance = 0.
 */
namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 _normal;
        private float _distance;

        public Vector3 normal { get { return _normal; } set { _normal = value; } }
        public float distance { get { return _distance; } set { _distance = value; } }

        /// <summary>Signed distance: positive on the side the normal points to.</summary>
        public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(_normal, p) + _distance; }
        public override string ToString() { return "(normal:" + _normal + ", distance:" + _distance + ")"; }
    }
}
