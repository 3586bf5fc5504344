/*
 * Stands in for NGUI's NGUITools: helpers for switching UI objects on and off. SetActive(true) follows NGUI's
 * compatibility rule: it activates the object, and when none of its children is active it activates them all (and
 * theirs, by the same rule), so a panel saved with every child switched off comes up whole.
 */
using UnityEngine;

public static class NGUITools
{
	/// <summary>Activates (with the children rule above) or deactivates <paramref name="go"/>; null is ignored.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform); else go.SetActive(false);
	}

	/// <summary>Whether <paramref name="go"/> exists and is active in the hierarchy.</summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>Activates or deactivates every direct child of <paramref name="go"/> (not go itself).</summary>
	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			if (state) Activate(t.GetChild(i)); else t.GetChild(i).gameObject.SetActive(false);
		}
	}

	private static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
	}
}
