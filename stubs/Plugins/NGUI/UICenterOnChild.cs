/*
 * Stands in for NGUI's UICenterOnChild: put on the content (e.g. a grid) of a scroll view; CenterOn moves the view
 * so the given child sits at the centre of the view's window, remembers it as centeredObject and calls onFinished.
 * NGUI springs there over a few frames; here the move is done at once.
 */
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Called when a centring has finished.</summary>
	public delegate void OnFinished();

	/// <summary>Called when a centring has finished.</summary>
	public OnFinished onFinished;

	private GameObject _centeredObject;

	/// <summary>The child last centred on.</summary>
	public GameObject centeredObject { get { return _centeredObject; } }

	/// <summary>Centres the scroll view above this object on <paramref name="target"/>.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (view != null)
		{
			UIPanel panel = view.GetComponent<UIPanel>();
			Vector2 center = panel != null ? panel.clipOffset : Vector2.zero;
			Vector3 inView = view.transform.InverseTransformPoint(target.position);
			view.MoveRelative(new Vector3(center.x - inView.x, center.y - inView.y, 0f));
		}
		_centeredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}
