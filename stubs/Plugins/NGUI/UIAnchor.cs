/*
 * Stands in for NGUI's UIAnchor: keeps its object at a side or corner of the screen. Objects parented under it
 * (HUD buttons) move with it. Positions are in UI pixels around the screen centre, the UI root's local space.
 */
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	/// <summary>The screen side or corner to stick to.</summary>
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	/// <summary>Extra offset as a fraction of the screen size.</summary>
	public Vector2 relativeOffset = Vector2.zero;
	/// <summary>Extra offset in pixels.</summary>
	public Vector2 pixelOffset = Vector2.zero;

	private void Update()
	{
		float x = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? -0.5f
			: side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 0.5f : 0f;
		float y = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? -0.5f
			: side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 0.5f : 0f;
		float px = Screen.width * (x + relativeOffset.x) + pixelOffset.x;
		float py = Screen.height * (y + relativeOffset.y) + pixelOffset.y;
		transform.localPosition = new Vector3(px, py, transform.localPosition.z);
	}
}
