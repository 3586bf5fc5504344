/*
 * Stands in for NGUI's UIButtonMessage: on a click it sends the message functionName to the target object (its own
 * object when no target is set), with the button's object as the argument, the way prefabs wire buttons to menus.
 * A disabled component sends nothing.
 */
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>Which input sends the message.</summary>
	public enum Trigger { OnClick, OnDoubleClick }

	/// <summary>Receives the message; the button's own object when null.</summary>
	public GameObject target;
	/// <summary>The method called on the target.</summary>
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	/// <summary>Also send to every object under the target.</summary>
	public bool includeChildren;

	private void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	private void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	private void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		if (!includeChildren)
		{
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			return;
		}
		foreach (Transform t in receiver.GetComponentsInChildren<Transform>(true))
			t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
