/*
 * Stands in for NGUI's UIPanel: the container that draws and clips its widgets. It keeps its alpha (which fades
 * every widget under it) and the clip offset that a scroll view moves against its own position.
 */
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] private float _alpha = 1f;
	[SerializeField] private Vector2 _clipOffset;

	/// <summary>The panel's opacity, 0 to 1 (clamped).</summary>
	public override float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }

	/// <summary>Offset of the clipping window, in the panel's local space.</summary>
	public Vector2 clipOffset { get { return _clipOffset; } set { _clipOffset = value; } }
}
