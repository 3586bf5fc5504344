/*
 * Builds a Spline from this object's children, in their order, each child giving a node's world
 * position and rotation. The camera rails read the Spline to place the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplineController : MonoBehaviour
{
    private Spline _spline;

    /// <summary>
    /// The path through the children, built on first use.
    /// </summary>
    public Spline Spline
    {
        get
        {
            if (_spline == null)
            {
                List<Spline.SplineNode> nodes = new List<Spline.SplineNode>();
                foreach (Transform child in transform)
                {
                    nodes.Add(new Spline.SplineNode(child.position, child.rotation));
                }
                _spline = new Spline(nodes);
            }
            return _spline;
        }
    }
}
