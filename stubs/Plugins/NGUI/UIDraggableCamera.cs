/*
 * Stands in for NGUI's UIDraggableCamera as the game had it, with two extra events: a camera moved by drags (the
 * drag delta in pixels, times scale, moves it the opposite way) that keeps gliding after a drag and slows down.
 * OnDrag is raised for each drag, OnMomentumApplied for each frame the camera glides.
 */
using System;
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>Raised after each drag moved the camera.</summary>
	public event EventHandler OnDrag;
	/// <summary>Raised each frame the camera still glides after a drag.</summary>
	public event EventHandler OnMomentumApplied;

	/// <summary>How far the camera moves per dragged pixel, per axis.</summary>
	public Vector2 scale = Vector2.one;
	/// <summary>How strongly the camera keeps gliding after a drag.</summary>
	public float momentumAmount = 35f;

	private Vector2 _momentum;

	/// <summary>Moves the camera against the drag <paramref name="delta"/> and stores the glide.</summary>
	public void Drag(Vector2 delta)
	{
		Vector2 offset = Vector2.Scale(delta, -scale);
		transform.localPosition += new Vector3(offset.x, offset.y, 0f);
		_momentum = Vector2.Lerp(_momentum, offset * (0.01f * momentumAmount), 0.67f);
		if (OnDrag != null) OnDrag(this, EventArgs.Empty);
	}

	private void Update()
	{
		if (_momentum.magnitude < 0.01f) { _momentum = Vector2.zero; return; }
		float dt = Time.unscaledDeltaTime;
		transform.localPosition += new Vector3(_momentum.x, _momentum.y, 0f) * dt * 10f;
		_momentum *= Mathf.Max(0f, 1f - 9f * dt);
		if (OnMomentumApplied != null) OnMomentumApplied(this, EventArgs.Empty);
	}
}
