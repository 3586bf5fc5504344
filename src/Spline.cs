/*
 * A path through an ordered list of nodes, each a position and a rotation, joined by straight
 * segments. GetNearestPointOnSpline returns the path point closest to a position, with the
 * rotation blended between the two nodes of its segment (a camera rail follows its target so).
 */
using System.Collections.Generic;
using UnityEngine;

public class Spline
{
    /// <summary>
    /// One point of the path.
    /// </summary>
    public class SplineNode
    {
        public Vector3 Position;
        public Quaternion Rotation;

        public SplineNode(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
        }
    }

    private readonly List<SplineNode> _nodes;

    public Spline(List<SplineNode> nodes)
    {
        _nodes = nodes;
    }

    /// <summary>
    /// The closest point of the path to position; a path with one node returns that node, an
    /// empty one returns a node at position.
    /// </summary>
    public SplineNode GetNearestPointOnSpline(Vector3 position)
    {
        if (_nodes.Count == 0)
            return new SplineNode(position, Quaternion.identity);
        if (_nodes.Count == 1)
            return new SplineNode(_nodes[0].Position, _nodes[0].Rotation);

        SplineNode best = null;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < _nodes.Count - 1; i++)
        {
            Vector3 a = _nodes[i].Position;
            Vector3 ab = _nodes[i + 1].Position - a;
            float lengthSquared = ab.sqrMagnitude;
            float t = lengthSquared > 0f ? Mathf.Clamp01(Vector3.Dot(position - a, ab) / lengthSquared) : 0f;
            Vector3 point = a + ab * t;
            float distance = (position - point).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = new SplineNode(point, Quaternion.Slerp(_nodes[i].Rotation, _nodes[i + 1].Rotation, t));
            }
        }
        return best;
    }
}
