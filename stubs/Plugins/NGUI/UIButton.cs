/*
 * Stands in for NGUI's UIButton: a clickable button. A click (the "OnClick" message, which the console player's
 * `click` sends) runs the onClick delegates while the button is enabled. The normal sprite name is shown on the
 * target object's UISprite as the state changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	/// <summary>Run, in order, when the button is clicked while enabled.</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] private string _normalSprite;

	/// <summary>Sprite shown in the normal state; when empty, the sprite the target shows at first is used.</summary>
	public string normalSprite
	{
		get { return _normalSprite; }
		set { _normalSprite = value; if (state == State.Normal) SetSprite(value); }
	}

	/// <summary>Whether clicks are taken: the component is enabled and its collider, when it has one, is
	/// enabled. Setting it turns the collider (or, without one, the component) on or off and shows the state.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = collider;
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = collider;
			if (col != null) col.enabled = value; else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	private void Awake()
	{
		UISprite sprite = Target.GetComponent<UISprite>();
		if (string.IsNullOrEmpty(_normalSprite) && sprite != null) _normalSprite = sprite.spriteName;
	}

	/// <inheritdoc/>
	public override void SetState(State newState, bool instant)
	{
		base.SetState(newState, instant);
		SetSprite(_normalSprite);
	}

	private void SetSprite(string spriteName)
	{
		UISprite sprite = Target.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(spriteName)) sprite.spriteName = spriteName;
	}

	/// <summary>NGUI's click message: runs <see cref="onClick"/> when enabled.</summary>
	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
