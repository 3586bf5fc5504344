/*
 * Base for bouncing obstacles: it caches the transform in Awake for subclasses and offers a no-op
 * DoBounce to override, plus a bounce sound helper.
 */
using System.Collections.Generic;
using UnityEngine;

public class BouncerBaseComponent : MonoBehaviour
{
	#region Fields
	protected Transform _cachedTransform;
	
	#endregion
	
	public virtual void	DoBounce(AvatarController avatarController, List<RagdollHelper.BodyPartName> bodyPartNameList)
	{
	}
	
	protected virtual void	Awake()
	{
		_cachedTransform = transform;
	}
	
	public void PlayAudioOnBounce()
	{
		// Looks on this object first, then in its children; if neither has the component, no sound
		// plays.
		AudioScript_PlaySoundOnObstacle aps = gameObject.GetComponent<AudioScript_PlaySoundOnObstacle>();
		if (aps == null) {
			aps = gameObject.GetComponentInChildren<AudioScript_PlaySoundOnObstacle>();	
		}
		if (aps != null) {
			aps.PlayBounceAudio(_cachedTransform);
		}
	}
}
