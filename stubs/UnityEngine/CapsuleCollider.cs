/*
 * Stands in for the Unity engine's CapsuleCollider: a capsule shape (center, radius, height,
 * direction 0/1/2 = X/Y/Z axis) with no physics.
 */
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        [field: SerializeField] public float height { get; set; } = 2f;
        /// <summary>The axis the capsule lies along: 0 = X, 1 = Y, 2 = Z.</summary>
        [field: SerializeField] public int direction { get; set; } = 1;

        internal override void LocalBox(out Vector3 c, out Vector3 extents)
        {
            c = center;
            extents = new Vector3(radius, radius, radius);
            extents[Math.Clamp(direction, 0, 2)] = Math.Max(height * 0.5f, radius);
        }
    }
}
