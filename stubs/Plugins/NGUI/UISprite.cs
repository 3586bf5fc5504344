/*
 * Stands in for NGUI's UISprite: a widget that shows one sprite of an atlas by name. There is no atlas here, so the
 * sprite's pixel size is unknown; the sprite keeps its name, draw type, fill direction and fill amount.
 */
using UnityEngine;

public class UISprite : UIWidget
{
	/// <summary>How the sprite is drawn (NGUI's UIBasicSprite.Type).</summary>
	public enum Type { Simple, Filled }

	/// <summary>The direction a Filled sprite fills in (NGUI's UIBasicSprite.FillDirection).</summary>
	public enum FillDirection { Vertical, Radial360 }

	[SerializeField] private string _spriteName = "";
	[SerializeField] private Type _type = Type.Simple;
	[SerializeField] private FillDirection _fillDirection = FillDirection.Radial360;
	[SerializeField] private float _fillAmount = 1f;

	/// <summary>The name of the sprite shown.</summary>
	public string spriteName { get { return _spriteName; } set { _spriteName = value; } }

	/// <summary>How the sprite is drawn.</summary>
	public Type type { get { return _type; } set { _type = value; } }

	/// <summary>The fill direction used when <see cref="type"/> is Filled.</summary>
	public FillDirection fillDirection { get { return _fillDirection; } set { _fillDirection = value; } }

	/// <summary>The filled part, 0 to 1 (clamped).</summary>
	public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
}
