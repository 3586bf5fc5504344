/*
 * Stands in for NGUI's UIButtonMessage: on a click it sends the message functionName to the target object (its own
 * object when no target is set), with the button's object as the argument, the way prefabs wire buttons to menus.
 * A disabled component sends nothing.
 */
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>Receives the message; the button's own object when null.</summary>
	public GameObject target;
	/// <summary>The method called on the target.</summary>
	public string functionName;

	private void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
