/*
 * Stands in for NGUI's UIWidget: the base of every drawn UI element (labels, sprites, textures). Nothing is drawn
 * here; the widget keeps its colour (alpha included) and its width in pixels.
 */
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private int _width = 100;

	/// <summary>The widget's tint, alpha included.</summary>
	public Color color { get { return _color; } set { _color = value; } }

	/// <summary>The widget's opacity, the alpha of <see cref="color"/>.</summary>
	public override float alpha { get { return _color.a; } set { Color c = _color; c.a = value; _color = c; } }

	/// <summary>Width in pixels; never below 2, as in NGUI.</summary>
	public int width { get { return _width; } set { _width = Mathf.Max(2, value); } }

	/// <summary>Snaps the widget to whole pixels: its local position is rounded and its scale set back to one
	/// (keeping the sign). Subclasses that know their natural size also take it.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}
}
