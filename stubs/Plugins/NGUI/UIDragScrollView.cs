/*
 * Stands in for NGUI's UIDragScrollView: put on items inside a scroll view so that dragging an item drags the view
 * (the "OnDrag" message with the drag delta in pixels).
 */
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>The view moved by drags on this item.</summary>
	public UIScrollView scrollView;

	private void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled) scrollView.MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}
}
