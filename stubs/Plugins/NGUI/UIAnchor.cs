/*
 * Stands in for NGUI's UIAnchor: keeps its object at the centre of the screen, the anchor's default side (nothing
 * here sets another side or an offset). Objects parented under it (HUD buttons) move with it. Positions are in UI
 * pixels around the screen centre, the UI root's local space.
 */
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	private void Update()
	{
		transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
	}
}
