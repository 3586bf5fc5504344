/*
 * Stands in for the Unity engine's Collider: there is no physics, so nothing collides; the
 * collider keeps its switches and gives its shape's world box (bounds). Trigger
 * messages reach the code only through the player's trigger command.
 */
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }

        /// <summary>The shape as a local center and half size; the base collider is a point.</summary>
        internal virtual void LocalBox(out Vector3 center, out Vector3 extents) { center = Vector3.zero; extents = Vector3.zero; }

        /// <summary>The world-space box around the collider's shape.</summary>
        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector3 c, out Vector3 e);
                return transform != null ? WorldBox(transform, c, e) : new Bounds(c, e * 2f);
            }
        }

        /// <summary>The point of the bounds nearest to position.</summary>
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        /// <summary>The world box around a local box placed by the transform (rotation and scale included).</summary>
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 extents)
        {
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            Vector3 ax = r * new Vector3(extents.x * s.x, 0f, 0f), ay = r * new Vector3(0f, extents.y * s.y, 0f), az = r * new Vector3(0f, 0f, extents.z * s.z);
            var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.TransformPoint(center), e * 2f);
        }
    }

}
