/*
 * Stands in for NGUI's UIToggle: a check box. Its value shows on the active sprite (alpha 1 when checked, 0 when
 * not) and runs the onChange delegates when it changes. A click flips it. A value set before Start becomes the
 * starting value, as in NGUI.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>The widget shown while checked.</summary>
	public UIWidget activeSprite;
	/// <summary>The value the toggle starts with.</summary>
	public bool startsActive;
	/// <summary>Run when the value changes.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool _isActive;
	private bool _started;

	/// <summary>Whether the toggle is checked.</summary>
	public bool value
	{
		get { return _started ? _isActive : startsActive; }
		set { if (!_started) startsActive = value; else Set(value); }
	}

	private void Start()
	{
		_started = true;
		_isActive = !startsActive;
		Set(startsActive);
	}

	private void OnClick() { if (enabled) value = !value; }

	private void Set(bool state)
	{
		if (_isActive == state) return;
		_isActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		EventDelegate.Execute(onChange);
	}
}
