/*
 * Tuning of the avatar's run (speeds, impulses, frictions, recovery and wipeout timing, slow
 * motion, impact thresholds), of its touch input (zone width, swipe and walk thresholds, the two
 * touch zones in use) and its effect prefabs. The speed, recovery, slide and air-control values are
 * overwritten from the character's skills at each start of a run.
 */
using UnityEngine;

public class AvatarControllerData : ScriptableObject
{
	public float WalkingSpeed = 3f;
	public float RunningSpeed = 6f;
	public float BackwardSpeed = 2f;
	/// <summary>Upward jump impulse.</summary>
	public float JumpImpulse = 9f;
	public float SlideImpulse = 5f;
	/// <summary>Cap on each of x and y of the avatar's velocity.</summary>
	public float MaxVelocity = 15f;
	/// <summary>Vertical acceleration of a hit (ragdoll-free) avatar, negative = down.</summary>
	public float Gravity = -20f;
	public float PlatformFriction = 0.9f;
	public float PlatformUpFriction = 0.8f;
	public float PlatformDownFriction = 0.95f;
	public float RecoveringTimeInSeconds = 2f;
	/// <summary>Seconds of air control left to react after a hit.</summary>
	public float AirControlTotalTimeToReact = 0.4f;
	/// <summary>Seconds before the wiped-out avatar respawns; negative once skipped or handled.</summary>
	public float WipeOutTimeToWait = 3f;
	public float WipeoutCameraTransitionTime = 0.5f;
	/// <summary>Seconds stuck in ragdoll before the avatar is respawned.</summary>
	public float TimeToRespawnWhenStuck = 5f;
	public float SlowMotionFactor = 0.3f;
	public float SlowMotionDuration = 0.5f;
	public float SlowMotionInDuration = 0.1f;
	public float SlowMotionOutDuration = 0.3f;
	/// <summary>Impact strengths up to which the small and the middle impact sounds play.</summary>
	public float SmallImpactForce = 5f;
	public float MediumImpactForce = 10f;
	/// <summary>Degrees of random deflection of a purely sideways hit.</summary>
	public float RandomAngleWhenHitFromSide = 10f;
	/// <summary>Up to this many percent are added at random to such a hit.</summary>
	public float RandomPercentForceToAdd = 20f;
	/// <summary>Offset of the start line (x = -40) behind which the avatar cannot walk back.</summary>
	public float MinStartingZoneOffset = 2f;
	/// <summary>Share of the screen width taken by each touch zone.</summary>
	public float ScreenSpacePercentage = 0.3f;
	/// <summary>Normalized swipe heights that request a jump (up) or a slide (down).</summary>
	public float SwipeScreenPercentageToJump = 0.1f;
	public float SwipeScreenPercentageToSlide = 0.1f;
	/// <summary>Normalized movement-zone positions: up to WalkMovementThreshold walks, beyond runs.</summary>
	public float WalkMovementThreshold = 0.5f;
	public float BackwardMovementThreshold = 0.2f;
	/// <summary>Seconds a finger rests in the movement zone before the avatar walks.</summary>
	public float TouchWaitingTimeBeforeWalking = 0.2f;
	public float DelayToJumpOnTap = 0.1f;

	public GameObject HitVFX;
	public GameObject DrippingVFX;
	public GameObject WaterSplashVFX;
	public GameObject StunnedVFX;

	/// <summary>Movement zone (left thumb for right-handed players), set by AvatarController.InitTouchZones.</summary>
	[System.NonSerialized]
	public TouchZone LeftTouchableZone;
	/// <summary>Action zone (jump and slide), set by AvatarController.InitTouchZones.</summary>
	[System.NonSerialized]
	public TouchZone RightTouchableZone;

	/// <summary>
	/// Fits the touch tuning to the running screen: the two touch zones share the width, so each
	/// takes at most half of it.
	/// </summary>
	public void SetControlBasedOnDevice()
	{
		ScreenSpacePercentage = Mathf.Clamp(ScreenSpacePercentage, 0.1f, 0.5f);
	}
}
