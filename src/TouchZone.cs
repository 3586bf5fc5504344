/*
 * A rectangle of the screen (in pixels, origin bottom left) read as one finger: a press that
 * starts inside the zone is followed until it is released, and its drag away from where it
 * started is reported normalised to the zone's size. The avatar reads the left zone's x as the
 * run speed and the right zone's y as a jump or slide swipe. The mouse's left button stands for
 * the finger, as touch input does in the editor.
 */
using UnityEngine;

public class TouchZone
{
    private readonly Rect _zone;
    private Vector2 _startPosition;
    private bool _wasPressedDown;

    /// <summary>
    /// The zone from (x, y) with the given width and height, in screen pixels.
    /// </summary>
    public TouchZone(float x, float y, float width, float height)
    {
        _zone = new Rect(x, y, width, height);
    }

    /// <summary>
    /// The drag since the press started (or since ResetTouchPosition), divided by the zone's width
    /// and height: (0.5, 0) is half a zone to the right.
    /// </summary>
    public Vector2 NormalizedTouchPosition { get; protected set; }

    /// <summary>
    /// Seconds the current press has lasted; the avatar adds to it to delay walking after a swipe.
    /// </summary>
    public float TimePressedDown { get; set; }

    /// <summary>
    /// True while a press that began in the zone is held.
    /// </summary>
    public bool IsPressedDown { get; protected set; }

    /// <summary>
    /// True on the one update where the press ended.
    /// </summary>
    public bool WasJustReleased { get; protected set; }

    /// <summary>
    /// Reads the pointer once per frame (AvatarController.Update).
    /// </summary>
    public virtual void DoUpdate()
    {
        bool down = Input.GetMouseButton(0);
        Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        if (down && !_wasPressedDown && _zone.Contains(position))
        {
            IsPressedDown = true;
            _startPosition = position;
            TimePressedDown = 0f;
        }
        WasJustReleased = IsPressedDown && !down;
        if (!down)
        {
            IsPressedDown = false;
        }
        _wasPressedDown = down;

        if (IsPressedDown)
        {
            TimePressedDown += Time.deltaTime;
            Vector2 drag = position - _startPosition;
            NormalizedTouchPosition = new Vector2(drag.x / _zone.width, drag.y / _zone.height);
        }
        else
        {
            NormalizedTouchPosition = Vector2.zero;
            TimePressedDown = 0f;
        }
    }

    /// <summary>
    /// Makes the current pointer position the new start, so the next swipe must drag again.
    /// </summary>
    public void ResetTouchPosition()
    {
        _startPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        NormalizedTouchPosition = Vector2.zero;
    }
}
