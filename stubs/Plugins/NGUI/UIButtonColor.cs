/*
 * Stands in for NGUI's UIButtonColor: the base of buttons, which keeps the button's visual state (normal,
 * disabled) and shows it on a target object (the button itself unless set).
 */
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	/// <summary>The visual states of a button.</summary>
	public enum State { Normal, Disabled }

	/// <summary>The object whose look follows the state; the button's own object when null.</summary>
	public GameObject tweenTarget;

	private State _state = State.Normal;

	/// <summary>The current visual state.</summary>
	public State state { get { return _state; } set { SetState(value, false); } }

	/// <summary>The object that shows the state.</summary>
	protected GameObject Target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

	/// <summary>Moves to <paramref name="newState"/>; subclasses change the target's look.</summary>
	public virtual void SetState(State newState, bool instant)
	{
		_state = newState;
	}
}
