/*
 * Stands in for NGUI's UITexture: a widget that shows a whole texture. The texture is kept, not drawn.
 */
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Texture _mainTexture;

	/// <summary>The texture shown.</summary>
	public Texture mainTexture { get { return _mainTexture; } set { _mainTexture = value; } }
}
