/*
 * Stands in for NGUI's TweenPosition: tweens its object's local position (or world position with worldSpace).
 */
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 v = Vector3.Lerp(from, to, factor);
		if (worldSpace) transform.position = v; else transform.localPosition = v;
	}
}
