/*
 * Hashes every animator state and parameter name once, in static field initializers, so other code
 * can pass these ints to the Animator instead of passing strings. State names carry a layer prefix
 * and parameter names do not, which splits the fields into two groups.
 */
using UnityEngine;

public static class AnimatorHashIds
{
	// Player States
	public static int Jump  = Animator.StringToHash("Base.Jump");
	/// <summary>
	/// The Base. prefix makes each value match the full path hash of that state on the layer named
	/// Base, not the state's short name hash. Comparisons must therefore use full path hashes.
	/// </summary>
	public static int JumpLand = Animator.StringToHash("Base.JumpLand");

	/// <summary>
	/// The big ball jump has three variants, chosen by direction: center, forward and backward.
	/// </summary>
	public static int BigBallJumpCenter = Animator.StringToHash("Base.BigBallJumpCenter");
	public static int BigBallJumpFoward = Animator.StringToHash("Base.BigBallJumpFoward");
	public static int BigBallJumpBackward = Animator.StringToHash("Base.BigBallJumpBackward");

	public static int JumpAirControl = Animator.StringToHash("Base.JumpAirControl");
	public static int Idle = Animator.StringToHash("Base.Idle");
	public static int Run = Animator.StringToHash("Base.Run");
	public static int Fall = Animator.StringToHash("Base.Fall");
	public static int Walk = Animator.StringToHash("Base.Walk");
	public static int WalkBackward = Animator.StringToHash("Base.WalkBackward");
	public static int Bump = Animator.StringToHash("Base.Bump");
	public static int GetUpFromBelly = Animator.StringToHash("Base.GetUpFromBelly");
	public static int GetUpFromBack = Animator.StringToHash("Base.GetUpFromBack");
	public static int UpMotionFromBelly = Animator.StringToHash("Base.UpMotionFromBelly");
	public static int UpMotionFromBack = Animator.StringToHash("Base.UpMotionFromBack");
	public static int VictoryDance = Animator.StringToHash("Base.VictoryDance");
	public static int EndingSad = Animator.StringToHash("Base.EndingSad");
	public static int EndingSadLoop = Animator.StringToHash("Base.EndingSadLoop");
	/// <summary>
	/// NullState is hashed like any other state name, so it only matches if the Base layer really
	/// has a state with that name.
	/// </summary>
	public static int NullState = Animator.StringToHash("Base.NullState");

	/// <summary>
	/// Sliding runs through three states in order: SlideIn, then the Slide loop, then SlideOut.
	/// </summary>
	public static int SlideIn = Animator.StringToHash("Base.SlideIn");
	public static int Slide = Animator.StringToHash("Base.Slide");
	public static int SlideOut = Animator.StringToHash("Base.SlideOut");

	public static int HitRight = Animator.StringToHash("Base.HitRight");
	/// <summary>
	/// The hit reactions are split by height (high, middle or low) and by side (front or back).
	/// </summary>
	public static int HitHighFront = Animator.StringToHash("Base.HitHighFront");
	public static int HitMiddleFront = Animator.StringToHash("Base.HitMiddleFront");
	public static int HitLowFront = Animator.StringToHash("Base.HitLowFront");
	public static int HitHighBack = Animator.StringToHash("Base.HitHighBack");
	public static int HitMiddleBack = Animator.StringToHash("Base.HitMiddleBack");
	public static int HitLowBack = Animator.StringToHash("Base.HitLowBack");
	public static int HitLeft = Animator.StringToHash("Base.HitLeft");
	public static int OnWater = Animator.StringToHash("Base.OnWater");

	// Player Params
	public static int SlideInRequested = Animator.StringToHash("SlideInRequested");
	/// <summary>
	/// Parameter hashes have no layer prefix, because Animator parameters are looked up by their
	/// bare names, for example with SetBool or SetFloat.
	/// </summary>
	public static int IsFalling = Animator.StringToHash("IsFalling");
	public static int SlidingSpeed = Animator.StringToHash("SlidingSpeed");
	public static int Speed = Animator.StringToHash("Speed");
	public static int IsOnGround = Animator.StringToHash("IsOnGround");
	public static int IsTouchingBouncer = Animator.StringToHash("IsTouchingBouncer");
	public static int JumpRequested = Animator.StringToHash("JumpRequested");
}
