/*
 * Stands in for NGUI's UIScrollView: a panel whose content is dragged. Dragging moves the view's transform one way
 * and its panel's clip offset the other way, so the window slides over the content. ResetPosition puts the view
 * back where it started.
 */
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	private Vector3 _startPosition;
	private Vector2 _startClipOffset;
	private bool _recorded;

	private void Awake()
	{
		Record();
	}

	private void Record()
	{
		if (_recorded) return;
		_recorded = true;
		_startPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) _startClipOffset = panel.clipOffset;
	}

	/// <summary>Moves the content by <paramref name="relative"/> in the view's local space.</summary>
	public void MoveRelative(Vector3 relative)
	{
		Record();
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = panel.clipOffset - new Vector2(relative.x, relative.y);
	}

	/// <summary>Scrolls back to the start (the top-left of the content).</summary>
	public void ResetPosition()
	{
		Record();
		transform.localPosition = _startPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = _startClipOffset;
	}
}
