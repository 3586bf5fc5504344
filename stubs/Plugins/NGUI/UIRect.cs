/*
 * Stands in for NGUI's UIRect: the common base of widgets and panels, things with an alpha that sit in the UI
 * hierarchy. `parent` is the nearest such thing above the object (e.g. a button's background above its label).
 */
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>The opacity, 0 to 1.</summary>
	public abstract float alpha { get; set; }

	/// <summary>The nearest widget or panel on the objects above this one, or null.</summary>
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}
}
