/*
 * Stands in for NGUI's UICamera: the component on a UI camera that turns touches into UI events. It keeps which
 * layers may receive events and whether several fingers count at once. The console player's `click` does not go
 * through it (it sends the click to the named object).
 */
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>Layers whose objects receive events; all layers by default.</summary>
	public LayerMask eventReceiverMask = -1;
	/// <summary>Whether several touches are handled at once.</summary>
	public bool allowMultiTouch = true;
}
