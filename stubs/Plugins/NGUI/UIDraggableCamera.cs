/*
 * Stands in for NGUI's UIDraggableCamera as the game had it, with two extra events: OnDrag, raised for each drag of
 * the camera, and OnMomentumApplied, raised for each frame the camera glides after a drag. Nothing drags the camera
 * here (the console player has no drag), so neither is raised.
 */
using System;
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>Raised after each drag moved the camera.</summary>
	public event EventHandler OnDrag;
	/// <summary>Raised each frame the camera still glides after a drag.</summary>
	public event EventHandler OnMomentumApplied;
}
