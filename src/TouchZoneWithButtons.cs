/*
 * The action zone of the button control scheme: the HUD's jump and slide buttons stand in for the
 * swipes. A button press, relayed by HUDControls, is reported on the next update as a full swipe
 * up (jump) or down (slide) by a finger that has just been put down, and as released on the update
 * after; the zone's own area is not read.
 */
using UnityEngine;

public class TouchZoneWithButtons : TouchZone
{
    private UIButton _jumpButton;
    private UIButton _slideButton;
    private float _pendingSwipe;

    public TouchZoneWithButtons(float x, float y, float width, float height) : base(x, y, width, height)
    {
    }

    /// <summary>
    /// The HUD button whose press makes a jump.
    /// </summary>
    public void SetJumpButton(UIButton button)
    {
        _jumpButton = button;
    }

    /// <summary>
    /// The HUD button whose press makes a slide.
    /// </summary>
    public void SetSlideButton(UIButton button)
    {
        _slideButton = button;
    }

    /// <summary>
    /// A jump-button press: a swipe up, unless the button is hidden.
    /// </summary>
    public void OnJump()
    {
        if (_jumpButton == null || _jumpButton.gameObject.activeInHierarchy)
            _pendingSwipe = 1f;
    }

    /// <summary>
    /// A slide-button press: a swipe down, unless the button is hidden.
    /// </summary>
    public void OnSlide()
    {
        if (_slideButton == null || _slideButton.gameObject.activeInHierarchy)
            _pendingSwipe = -1f;
    }

    /// <summary>
    /// Reports a pending press as a fresh full swipe, otherwise a released finger.
    /// </summary>
    public override void DoUpdate()
    {
        bool wasDown = IsPressedDown;
        IsPressedDown = _pendingSwipe != 0f;
        // A new press counts as following a release, as a real finger lifted between swipes.
        WasJustReleased = wasDown || IsPressedDown;
        NormalizedTouchPosition = new Vector2(0f, _pendingSwipe);
        TimePressedDown = IsPressedDown ? TimePressedDown + Time.deltaTime : 0f;
        _pendingSwipe = 0f;
    }
}
