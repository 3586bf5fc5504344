/*
 * Stands in for NGUI's UIGrid: lays its children out in rows or columns of fixed cell size. Reposition places the
 * active children (in sibling order) at once and then calls onReposition; setting repositionNow asks for that on
 * the grid's next Update. The grid also lays itself out when it starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	/// <summary>Which way the children run before wrapping.</summary>
	public enum Arrangement { Horizontal, Vertical }

	/// <summary>Called after each Reposition.</summary>
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Children per row (Horizontal) or column (Vertical); 0 means no wrapping.</summary>
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Leave inactive children out of the layout.</summary>
	public bool hideInactive = true;
	/// <summary>Called after each Reposition.</summary>
	public OnReposition onReposition;

	private bool _reposition;

	/// <summary>Setting true lays the children out on the grid's next Update.</summary>
	public bool repositionNow { set { if (value) { _reposition = true; enabled = true; } } }

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (_reposition) Reposition();
	}

	/// <summary>Places every (active) child at its cell: x grows right, y grows down, from the grid's origin.</summary>
	public void Reposition()
	{
		_reposition = false;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf)) children.Add(t);
		}
		int x = 0, y = 0;
		foreach (Transform t in children)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}
