/*
 * Stands in for the Unity engine's RaycastHit: what a physics query hit. The physics stand-in hits
 * nothing, so the hits the code sees are the blank ones it creates itself.
 */
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
