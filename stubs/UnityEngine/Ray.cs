/*
 * Stands in for the Unity engine's Ray: an origin and a unit direction.
 */
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _origin, _direction;

        public Ray(Vector3 origin, Vector3 direction) { _origin = origin; _direction = direction.normalized; }

        public override string ToString() { return "Origin: " + _origin + ", Dir: " + _direction; }
    }
}
