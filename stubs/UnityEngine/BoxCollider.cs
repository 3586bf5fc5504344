/*
 * Stands in for the Unity engine's BoxCollider: a box shape (center, size) with no physics.
 */
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 extents) { c = center; extents = size * 0.5f; }
    }
}
