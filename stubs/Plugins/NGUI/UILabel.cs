/*
 * Stands in for NGUI's UILabel: a widget that shows a line of text. The text is kept (null becomes empty), so the
 * console player can print what a label says.
 */
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string _text = "";

	/// <summary>The text shown; setting null stores an empty string.</summary>
	public string text { get { return _text; } set { _text = value ?? ""; } }
}
