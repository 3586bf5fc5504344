/*
 * Drives the player's avatar each frame. Update polls the touch zones, checks for water below y =
 * 1 and counts down the daze, then ApplyController turns input into a speed and jump or slide
 * requests, and the Avatar.StateMachine advances the pose. Contact with an obstacle hands the body
 * either to HitAnimationBehavior or to the physical ragdoll through RagdollHelper, and starts a
 * slow-motion ramp and the wipeout camera; the avatar only gets up once it is grounded, recovered
 * and given input. Water or a stuck ragdoll leads to OnWipeout; LateUpdate then waits out
 * WipeOutTimeToWait, moves the avatar to a checkpoint and fires the wipeout listeners with false
 * so OnWipeoutChanged resets its state. Wipeouts, slides, big-ball areas and the star result feed
 * SecondaryGoalManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds these components whenever the script is attached, so the GetComponent calls for them
/// in Start and Init find a value.
/// </summary>
[RequireComponent(typeof(RagdollHelper))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioCallbackInAnim))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class AvatarController : MonoBehaviour, IOnEndCourse
{
	/// <summary>
	/// These values are written to the Animator's Speed float to choose the run, walk or backward
	/// blend. They are animation parameters only, separate from the movement speeds that
	/// SetAvatarSpeed copies from AvatarControllerData into Speed.
	/// </summary>
	private const float mechanimRunningSpeed = 0.36f;
	private const float mechanimWalkingSpeed = 0.16f;
	private const float mechanimBackwardSpeed = -0.06f;

	/// <summary>
	/// Holds the tuning and the touch zones. UpdateAvatarSkills overwrites its speed, recovery,
	/// slide and air-control values on every Init, and the zones stored here are polled in Update.
	/// </summary>
	public AvatarControllerData AvatarControllerData;

	/// <summary>
	/// When false, LateUpdate never moves a wiped-out avatar back to a checkpoint. It resets the
	/// power-up wait and plays a white screen fade instead.
	/// </summary>
	public bool AllowRespawn = true;
	private Transform _cachedTransform;

	private bool _slideInRequested;
	private bool _hasSlided;
	/// <summary>
	/// AdjustPosition eases toward this orientation while the avatar is grounded and upright. Yaw
	/// 90 is the running facing, slopes tilt it only while ragdolled, and it becomes yaw 180 once
	/// the course ends.
	/// </summary>
	private Quaternion _wantedRotation = Quaternion.Euler(0f, 90f, 0f);

	/// <summary>
	/// This is a struct, so GetJumpData hands out a copy. Changes must go through SetJumpData to
	/// reach the Animator.
	/// </summary>
	private JumpData _jumpData;
	private ImpactInformation _lastImpactInformation;
	private bool _isFalling;
	private float _speed;
	/// <summary>
	/// Set when the action zone reports a release and cleared once a swipe is recognised, so one
	/// press yields at most one jump or slide.
	/// </summary>
	private bool _hasRightFingerBeenReleased = true;

	private RagdollHelper _ragdollHelper;
	/// <summary>
	/// While this behaviour is enabled it owns the velocity, and the CurrentVelocity getter and
	/// setter go to it instead of _currentVelocity.
	/// </summary>
	private HitAnimationBehavior _hitAnimSellaria;
	/// <summary>
	/// Emptied on every physics step while the avatar is ragdolled.
	/// </summary>
	private List<ImpactForce> _impactsForces = new List<ImpactForce>();
	private Vector3 _currentVelocity;
	private float _slidingSpeed;

	/// <summary>
	/// A value of 1 means no energy-drink effect. Values above 1 scale Speed in SetAvatarSpeed,
	/// keep the boosted speed through jumps, raise the knee ray in CheckIfCanMove and enable the
	/// trail and footstep effects.
	/// </summary>
	private float _energyDrinkSpeedMutiplier;
	private bool _courseEnded;
	private Vector3 _platformCenter;
	private CapsuleCollider _capsuleCollider;
	private Vector3 _wantedPosition;
	/// <summary>
	/// CenterCharacter treats the avatar as centred, and stops it, once the x distance to the
	/// target is below this value.
	/// </summary>
	private float arriveRadius = 0.03f;

	/// <summary>
	/// _willWipeOut covers the gap between a ragdoll touching water and the delayed OnWipeout call.
	/// _isWipedOut holds from OnWipeout until LateUpdate respawns the avatar. Either flag blocks
	/// new obstacle contacts and death-plane checks.
	/// </summary>
	private bool _isWipedOut;
	/// <summary>
	/// These record, for the end-of-course goals, whether any wipeout happened and whether one
	/// happened on big balls after entering a big-ball area.
	/// </summary>
	private bool _hasWipeout;
	private bool _containsBigBalls;
	private bool _hasWipeoutOnBigBalls;
	private bool _willWipeOut;
	private bool _inputActivated;
	private bool _isOnGround;
	private bool _danceToVictory;

	private OnWipeOutListener _onWipeOutListener = null;
	private float _deltaTime;
	/// <summary>
	/// Seconds left before another impact sound may play. Update counts it down and ImpactSound
	/// sets it back to 0.45.
	/// </summary>
	private float _cooldownImpactSound = 0f;
	private bool _isDazzed = false;
	/// <summary>
	/// Seconds of daze left. It is filled from RecoveringTimeInSeconds when the daze starts and
	/// counts down only while the avatar is on the ground.
	/// </summary>
	private float _recoveringTime = 0f;
	private bool _isTouchingBouncer = false;
	/// <summary>
	/// Every SetJumpData call arms this flag, so ApplyController runs one overhead check
	/// afterwards; CheckIfSomethingAbove clears it again.
	/// </summary>
	private bool _needToCheckAbove;

	private SkinnedMeshRenderer[] _skinnedMeshRenders = null;
	/// <summary>
	/// Five footstep boost effects are pooled and reused by PlayFootStepSpeedboostVFX.
	/// </summary>
	private FastGameObjectPool _stepSpeedBoostVFXPool = null;
	private ParticleSystem _activateSpeedBoostVFX = null;
	private ParticleSystem _trailSpeedBoostVFX = null;
	private ParticleSystem _weakerTrailSpeedBoostVFX = null;
	private ParticleSystem _currentTrailSpeedBoostVFX = null;
	private ParticleSystem _hitVFX = null;
	private ParticleSystem _drippingVFX = null;
	private ParticleSystem _waterSplashVFX = null;
	private ParticleSystem _stunnedVFX;
	/// <summary>
	/// The effects follow these body transforms. The torso and helmet are found by path under the
	/// rig in CreateVFXGameObjects, and the hips are fetched lazily by TransformToFollow.
	/// </summary>
	private Transform _torsoTransform = null;
	private Transform _headTransform = null;
	private Transform _hipTransform = null;
	/// <summary>
	/// Body parts probed for ground contact while ragdolled, tried in this order; the list is
	/// filled in Init.
	/// </summary>
	private readonly List<RagdollHelper.BodyPartName> _partsToCheckInRagdoll = new List<RagdollHelper.BodyPartName>();
	/// <summary>
	/// Offsets added to the helmet and torso positions to place the stunned and dripping effects.
	/// </summary>
	private static readonly Vector3 STUNNED_VFX_DELTA = new Vector3(0, 0.2f, 0);
	private static readonly Vector3 DRIPPING_VFX_DELTA = new Vector3( 0.2f, 0, -0.1f );

	/// <summary>
	/// Avatars other than Boy and Girl have their ground and overhead cast reach multiplied by the
	/// transform's y scale.
	/// </summary>
	private CharacterData.CharacterType _characterType;

	/// <summary>
	/// When set, ApplyController leaves Speed and the Animator speed untouched, so whatever set
	/// them last keeps driving the avatar.
	/// </summary>
	public bool ForceGoForward;

	public enum CapsuleColliderDirection
	{
		xAxis, yAxis, zAxis
	}
	/// <summary>
	/// Raised with true when a delayed wipeout starts and with false once the avatar has respawned.
	/// Init always makes OnWipeoutChanged the first subscriber.
	/// </summary>
	public delegate void OnWipeOutListener(bool state);
	public enum TouchZoneHandedness
	{
		LeftHanded,
		RightHanded
	}
	public Vector3 ShoulderAjustmentForDorothy = new Vector3(30, 25, 0);

	/// <summary>
	/// Travels with a jump to say whether it started from a big ball and at which angle to bounce.
	/// ApplyController clears it on every grounded frame where a new jump may start.
	/// </summary>
	public class JumpOnBigBallData
	{
		public bool JumpAllowed;
		public float BounceAngle;

		public JumpOnBigBallData(bool jumpOn, float bounceAngle)
		{
			JumpAllowed = jumpOn;
			BounceAngle = bounceAngle;
		}
	}

	/// <summary>
	/// JumpImpulse x is the forward force and y the upward impulse, as built in ApplyController.
	/// ApplyXFriction is set for boosted jumps, which keep the energy-drink speed as their forward
	/// force.
	/// </summary>
	public struct JumpData
	{
		public bool JumpRequested;
		public bool CanUseAirControl;
		public Vector3 JumpImpulse;
		public JumpOnBigBallData JumpedOnBigBall;
		public bool ApplyXFriction;

		public JumpData(bool jumpRequested, bool canUseAirControl, Vector3 jumpImpulse, JumpOnBigBallData jumpedOnBigBall, bool applyXFriction)
		{
			JumpRequested = jumpRequested;
			CanUseAirControl = canUseAirControl;
			JumpImpulse = jumpImpulse;
			JumpedOnBigBall = jumpedOnBigBall;
			ApplyXFriction = applyXFriction;
		}
	}

	/// <summary>
	/// Pairs an impulse with the body parts it concerns. The obstacle paths in this class build it
	/// from the parts on which the contact was detected.
	/// </summary>
	public class ImpactForce
	{
		public List<RagdollHelper.BodyPartName> BodyPartNameList;
		public Vector3 Force;
		public ImpactForce(List<RagdollHelper.BodyPartName> bodyPartNameList, Vector3 force)
		{
			BodyPartNameList = bodyPartNameList;
			Force = force;
		}
	}

	private Avatar.StateMachine StateMachine
	{
		get;
		set;
	}

	/// <summary>
	/// Write-only: the value is only forwarded to the Animator's Speed parameter.
	/// </summary>
	private float MechanimSpeed
	{
		set
		{
			Animator.SetFloat(AnimatorHashIds.Speed, value);
		}
	}

	/// <summary>
	/// The jump details are stored before the request flag goes through the other overload, which
	/// also updates the Animator and arms the overhead check.
	/// </summary>
	public void SetJumpData ( bool jumpRequested, bool canUseAirControl, Vector3 jumpImpulse, JumpOnBigBallData jumpedOnBigBallData = null, bool applyXFriction = false )
	{
		_jumpData.CanUseAirControl = canUseAirControl;
		_jumpData.JumpImpulse = jumpImpulse;
		_jumpData.JumpedOnBigBall = jumpedOnBigBallData;
		_jumpData.ApplyXFriction = applyXFriction;
		SetJumpData(jumpRequested);
	}

	/// <summary>
	/// Mirrors the flag into the Animator and arms the next overhead check in ApplyController.
	/// </summary>
	public void SetJumpData ( bool jumpRequested )
	{
		_needToCheckAbove = true;
		_jumpData.JumpRequested = jumpRequested;
		Animator.SetBool(AnimatorHashIds.JumpRequested, jumpRequested);
	}

	public JumpData GetJumpData()
	{
		return _jumpData;
	}

	public ImpactInformation GetLastImpactInformation()
	{
		return _lastImpactInformation;
	}

	public int AvatarId
	{
		get;
		set;
	}

	public bool SlideInRequested
	{
		get
		{
			return _slideInRequested;
		}
		set
		{
			_slideInRequested = value;
			Animator.SetBool(AnimatorHashIds.SlideInRequested, value);
		}
	}

	public bool IsFalling
	{
		get
		{
			return _isFalling;
		}
		set
		{
			_isFalling = value;
			Animator.SetBool(AnimatorHashIds.IsFalling, _isFalling);
		}
	}

	public bool ReversedDirection
	{
		get;
		set;
	}

	public int EnvironmentLayer
	{
		get;
		private set;
	}

	public Animator Animator
	{
		get;
		private set;
	}

	public GameObject Floor
	{
		get;
		private set;
	}

	public bool PlayerHasControl
	{
		get;
		set;
	}

	public bool PlayerCanJump
	{
		get;
		set;
	}

	public float SlidingSpeed
	{
		get
		{
			return _slidingSpeed;
		}
		set
		{
			_slidingSpeed = value;
			Animator.SetFloat(AnimatorHashIds.SlidingSpeed, _slidingSpeed);
		}
	}

	public bool SomethingAbove
	{
		get;
		set;
	}

	public bool CharacterAtCenter
	{
		get;
		set;
	}

	public Transform CachedTransform
	{
		get
		{
			return _cachedTransform;
		}
	}

	public bool CanMove
	{
		get;
		set;
	}

	/// <summary>
	/// Camera target: the ragdoll hips while the body is ragdolled, otherwise the root transform.
	/// The hips transform is fetched on first use, after which the getter evaluates itself again
	/// with the cached value.
	/// </summary>
	public Transform TransformToFollow
	{
		get
		{
			if (_hipTransform != null)
			{
				if (_ragdollHelper.GetState() == RagdollHelper.RagdollState.ragdolled)
				{
					return _hipTransform;
				}
				else
				{
					return _cachedTransform;
				}
			} 
			else 
			{
				_hipTransform = _ragdollHelper.GetBodyPartTransform(RagdollHelper.BodyPartName.Hips);
				return TransformToFollow;
			}
		}
	}

	public Transform WaterSplashTransform
	{
		get;
		private set;
	}

	public CapsuleCollider GetCapsuleCollider
	{
		get
		{
			return _capsuleCollider;
		}
	}

	public bool IsWipedOut
	{
		get
		{
			return _isWipedOut;
		}
	}

	public bool WillWipeOut
	{
		get
		{
			return _willWipeOut;
		}
	}

	public float DeltaTime
	{
		get
		{
			return _deltaTime;
		}
	}

	public float RecoveringTime
	{
		get
		{
			return _recoveringTime;
		}
		set
		{
			_recoveringTime = value;
		}
	}

	/// <summary>
	/// While HitAnimationBehavior is enabled it owns the velocity, so both reading and writing are
	/// routed to it.
	/// </summary>
	public Vector3 CurrentVelocity
	{
		get
		{
			if (_hitAnimSellaria != null && _hitAnimSellaria.enabled)
			{
				return _hitAnimSellaria.Velocity;
			}
			else
			{
				return _currentVelocity;
			}
		}
		set
		{
			// Clamp the velocity.
			if (_hitAnimSellaria == null || !_hitAnimSellaria.enabled)
			{
				// Only x and y are clamped to plus or minus MaxVelocity, keeping their sign; z
				// passes through. With MaxVelocity 10, (-12, 4, 3) is stored as (-10, 4, 3).
				// Values sent to the hit behaviour are stored unclamped.
				Vector3 valueClamped = value;
				valueClamped.x = Mathf.Sign(valueClamped.x) * Mathf.Min(Mathf.Abs(valueClamped.x), AvatarControllerData.MaxVelocity);
				valueClamped.y = Mathf.Sign(valueClamped.y) * Mathf.Min(Mathf.Abs(valueClamped.y), AvatarControllerData.MaxVelocity);

				_currentVelocity = valueClamped;
			}
			else
			{
				_hitAnimSellaria.Velocity = value;
			}
		}
	}

	/// <summary>
	/// Returns the name hash of the current state on layer 0, or -1 when the Animator has no
	/// layers. IsSliding and the get-up checks compare it with AnimatorHashIds.
	/// </summary>
	public int CurrentAnimation
	{
		get
		{
			if (Animator.layerCount > 0)
			{
				return Animator.GetCurrentAnimatorStateInfo(0).nameHash;
			}
			else
			{
				return -1;
			}
		}
	}

	public float EnergyDrinkSpeedMutiplier
	{
		get
		{
			return _energyDrinkSpeedMutiplier;
		}
		set
		{
			_energyDrinkSpeedMutiplier = value;
		}
	}

	public float Speed
	{
		get
		{
			return _speed;
		}

		set
		{
			_speed = value;
		}
	}

	public bool IsOnGround
	{
		get
		{
			return _isOnGround;
		}
		set
		{
			_isOnGround = value;
			Animator.SetBool(AnimatorHashIds.IsOnGround, value);
		}
	}

	public bool DanceToVictory
	{
		get
		{
			return _danceToVictory;
		}
		set
		{
			// Acts only on a change. A one-star timer result plays the sad ending and any other
			// result the victory dance; setting the flag back to false clears both requests.
			if (_danceToVictory != value)
			{
				_danceToVictory = value;
				if (_danceToVictory)
				{
					if (GameManager.Instance.UIManager.Timer.GetStarAmountState() == TimerComponent.CourseTimerState.OneStar)
					{
						Animator.SetTrigger("EndingSadRequested");
					}
					else
					{
						Animator.SetBool("VictoryDanceRequested", true);
					}
				}
				else
				{
					Animator.SetBool("EndingSadRequested", false);
					Animator.SetBool("VictoryDanceRequested", false);
				}
			}
		}
	}

	/// <summary>
	/// Reads false before the helper has been fetched. The setter acts only on a real change and
	/// sets the daze state to match the ragdoll state.
	/// </summary>
	public bool IsRagdolled
	{
		get
		{
			return (_ragdollHelper != null ? _ragdollHelper.IsRagDolled : false);
		}
		set
		{
			if (_ragdollHelper.IsRagDolled != value)
			{
				_ragdollHelper.IsRagDolled = value;

				IsDazzed = value;

				// On getting up, ResetTimerInRagdoll is scheduled for the recovery time plus 0.2
				// seconds, replacing any pending call. Going ragdoll cancels it, so the stuck
				// timer keeps running while the avatar is down.
				if ( value == false )
				{
					GameManager.Instance.TimedCallbackService.RemoveTimedCallback(ResetTimerInRagdoll);
					GameManager.Instance.TimedCallbackService.AddNewTimedCallback(ResetTimerInRagdoll, AvatarControllerData.RecoveringTimeInSeconds + 0.2f, true, false);
				}
				else
				{
					GameManager.Instance.TimedCallbackService.RemoveTimedCallback(ResetTimerInRagdoll);
				}

				// The energy-drink button stays visible only while the avatar is neither ragdolled
				// nor wiped out.
				if ( GameManager.Instance.ConsumableUI )
				{
					GameManager.Instance.ConsumableUI.SetButtonVisble(ConsumableUI.eButtons.EnergyDrink, !value && !_isWipedOut );
				}
			}
		}
	}

	public bool IsTouchingBouncer
	{
		get
		{
			return _isTouchingBouncer;
		}
		set
		{
			Animator.SetBool(AnimatorHashIds.IsTouchingBouncer, value);
			_isTouchingBouncer = value;
		}
	}

	public bool IsDazzed
	{
		get
		{
			return _isDazzed;
		}
		// Entering the daze restarts the countdown from the full recovery time, for example 2
		// seconds. Leaving it zeroes the countdown, which is what lets CheckRagdollToAnimation
		// allow getting up.
		set
		{
			_isDazzed = value;
			_recoveringTime = value ? AvatarControllerData.RecoveringTimeInSeconds : 0f;
		}
	}

	public bool InputActivated
	{
		get
		{
			return _inputActivated;
		}
		set
		{
			_inputActivated = value;
		}
	}

	public void AddRagdollModeChangedListener ( RagdollHelper.OnRagdollModeChanged listener )
	{
		_ragdollHelper.AddRagdollModeChangedListener(listener);
	}

	public void RemoveRagdollModeChangedListener ( RagdollHelper.OnRagdollModeChanged listener )
	{
		_ragdollHelper.RemoveRagdollModeChangedListener(listener);
	}

	public void AddOnWipeoutListener(OnWipeOutListener listener)
	{
		_onWipeOutListener += listener;
	}

	public void RemoveOnWipeoutListener(OnWipeOutListener listener)
	{
		_onWipeOutListener -= listener;
	}

	/// <summary>
	/// Seconds spent ragdolled without being wiped out. FixedUpdate forces a respawn once this
	/// passes TimeToRespawnWhenStuck.
	/// </summary>
	private float _timerInRagdoll;
	private float _dragRagdollDirection;
	/// <summary>
	/// Hit buffer shared by the ground and overhead casts. Each cast overwrites it, so its contents
	/// always belong to the latest cast.
	/// </summary>
	private RaycastHit _hitInfo;

	/// <summary>
	/// Resets the per-course state, subscribes to the game manager, applies skills and creates the
	/// effects. Start calls it after setting Animator, which the IsTouchingBouncer setter below
	/// writes to.
	/// </summary>
	public void Init()
	{
		AvatarControllerData.SetControlBasedOnDevice();

		CharacterAtCenter = false;
		PlayerHasControl = true;
		PlayerCanJump = true;
		SomethingAbove = false;
		_needToCheckAbove = false;
		_hitInfo = new RaycastHit();
		_cachedTransform = transform;
		_capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
		_ragdollHelper = GetComponent<RagdollHelper>();
		_hitAnimSellaria = GetComponent<HitAnimationBehavior>();
		_skinnedMeshRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

		// In the case where we drag the ragdoll behind the scrolling screen, it may be removed of the Render Queue. This way, it will not be !
		foreach (SkinnedMeshRenderer boneMesh in _skinnedMeshRenders)
		{
			boneMesh.updateWhenOffscreen = true;
		}
		
		// Clearing first guarantees that OnWipeoutChanged runs before the consumable UI handler
		// added next.
		_onWipeOutListener = null;
		_onWipeOutListener += OnWipeoutChanged;
		var gm = GameManager.Instance;
		if (gm != null)
		{
			if (gm.ConsumableUI != null)
				AddOnWipeoutListener(gm.ConsumableUI.OnWipedOut);
			gm.AddCourseEndedListener(this);
			gm.AddEliminatedListener(OnEliminated);
			if (gm.CurrentMode == GameManager.GameMode.CourseOfTheDay)
			{
				// In the course-of-the-day mode, running out of time is handled the same way as
				// elimination.
				gm.AddCourseOfTheDayTimeListener(OnEliminated);
			}
			_characterType = gm.SelectedAvatar.Type;
		}
		CanMove = true;
		IsDazzed = false;
		IsTouchingBouncer = false;
		_courseEnded = false;
		_hasWipeout = false;
		_containsBigBalls = false;
		_hasWipeoutOnBigBalls = false;
		_hasSlided = false;
		_lastImpactInformation = new ImpactInformation(this, ImpactInformation.HitDirection.None);
		InputActivated = true;

		// Skills are applied before anything reads the speeds. CreateVFXGameObjects builds nothing
		// when the game manager has no ConsumableUI.
		UpdateAvatarSkills();
		CreateVFXGameObjects();

		EnergyDrinkSpeedMutiplier = 1;

		_partsToCheckInRagdoll.Add(RagdollHelper.BodyPartName.LeftElbow);
		_partsToCheckInRagdoll.Add(RagdollHelper.BodyPartName.RightElbow);
		_partsToCheckInRagdoll.Add(RagdollHelper.BodyPartName.LeftKnee);
		_partsToCheckInRagdoll.Add(RagdollHelper.BodyPartName.RightKnee);
		_partsToCheckInRagdoll.Add(RagdollHelper.BodyPartName.Hips);
	}

	/// <summary>
	/// Course-end callback from the game manager. OnCourseEnded only acts once the avatar has been
	/// centred.
	/// </summary>
	public void EndCourseTriggered()
	{
		OnCourseEnded();
	}

	/// <summary>
	/// Undoes the subscriptions made in Init and removes any pending timed callbacks, so none of
	/// them fire on a destroyed avatar. The time scale is ramped back to 1 in case a slow motion
	/// was running.
	/// </summary>
	private void OnDestroy()
	{
		var gm = GameManager.Instance;
		if (gm != null)
		{
			gm.RemoveCourseEndedListener(this);
			gm.RemoveEleminatedListener(OnEliminated);
			if (gm.CurrentMode == GameManager.GameMode.CourseOfTheDay)
			{
				gm.RemoveCourseOfTheDayTimeListener(OnEliminated);
			}
			gm.AvatarController = null;
			if (gm.TimedCallbackService != null)
			{
				gm.TimedCallbackService.RemoveTimedCallback(OnWipeout);
				gm.TimedCallbackService.RemoveTimedCallback(SlowMotionDone);
				gm.TimedCallbackService.RemoveTimedCallback(ResetTimerInRagdoll);
				TimeScaleManager.Instance.SetTimeScale(1f, 1f, AvatarControllerData.SlowMotionOutDuration, null);
			}
		}

		var obstaclesUpdateManager = ObstaclesUpdateManager.Instance;
		if (obstaclesUpdateManager != null)
		{
			// Releases the environment particle list that Awake handed over.
			obstaclesUpdateManager.SetParticleSystemList(null);
		}

		var cm = CameraManager.Instance;
		if (cm != null)
		{
			cm.ClearInteruptionLock();
		}
		
		_onWipeOutListener -= OnWipeoutChanged;

		// avoids multiple deferred registration
		AvatarControllerData.LeftTouchableZone = null;
		AvatarControllerData.RightTouchableZone = null;
	}

	/// <summary>
	/// Every instance is created once per Init and kept inactive until it is needed.
	/// </summary>
	private void CreateVFXGameObjects()
	{
		_torsoTransform = transform.Find("joint_Char/joint_Pelvis/joint_TorsoB");
		_headTransform = transform.Find("joint_Char/joint_Pelvis/joint_TorsoB/joint_TorsoC/joint_Neck/joint_Head/joint_Helmet");

		var consumablesUI = GameManager.Instance.ConsumableUI;
		if (consumablesUI)
		{
			// Creation of all pooled VFX
			_stepSpeedBoostVFXPool = new FastGameObjectPool(consumablesUI.StepGroundSpeedBoostVFX.GetComponent<PooledGameObject>(), 5);
			foreach (PooledGameObject vfx in _stepSpeedBoostVFXPool.ObjectsInPool)
			{
				vfx.gameObject.SetActive(false);
			}

			GameObject go = Instantiate(consumablesUI.ActivateSpeedBoostVFX) as GameObject;
			_activateSpeedBoostVFX = go.GetComponent<ParticleSystem>();
			go.SetActive(false);

			go = Instantiate(consumablesUI.TrailSpeedBoostVFX) as GameObject;
			_trailSpeedBoostVFX = go.GetComponent<ParticleSystem>();
			go.SetActive(false);

			go = Instantiate(consumablesUI.WeakerTrailSpeedBoostVFX) as GameObject;
			_weakerTrailSpeedBoostVFX = go.GetComponent<ParticleSystem>();
			go.SetActive(false);

			go = Instantiate(AvatarControllerData.HitVFX) as GameObject;
			_hitVFX = go.GetComponent<ParticleSystem>();
			go.SetActive(false);

			go = Instantiate(AvatarControllerData.DrippingVFX) as GameObject;
			_drippingVFX = go.GetComponent<ParticleSystem>();
			go.SetActive(false);

			go = Instantiate(AvatarControllerData.WaterSplashVFX) as GameObject;
			_waterSplashVFX = go.GetComponent<ParticleSystem>();
			go.SetActive(false);

			go = Instantiate(AvatarControllerData.StunnedVFX) as GameObject;
			_stunnedVFX = go.GetComponent<ParticleSystem>();
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Loads the selected avatar's current skill values into AvatarControllerData and then lets the
	/// costume adjust them, so the modifiers always act on fresh skill values rather than
	/// compounding across Init calls.
	/// </summary>
	private void UpdateAvatarSkills()
	{
		SkillSetManager.SkillAttributes skillAttributes = SkillSetManager.Instance.GetSkillsAttributes(GameManager.Instance.SelectedAvatar.ReferenceName);
		AvatarControllerData.BackwardSpeed = skillAttributes.GetSkill(SkillSet.SkillNames.BackwardSpeed).GetCurrentSkillValue();
		AvatarControllerData.WalkingSpeed = skillAttributes.GetSkill(SkillSet.SkillNames.WalkingSpeed).GetCurrentSkillValue();
		AvatarControllerData.RunningSpeed = skillAttributes.GetSkill(SkillSet.SkillNames.RunningSpeed).GetCurrentSkillValue();
		AvatarControllerData.RecoveringTimeInSeconds = skillAttributes.GetSkill(SkillSet.SkillNames.Recovery).GetCurrentSkillValue();
		AvatarControllerData.SlideImpulse = skillAttributes.GetSkill(SkillSet.SkillNames.Sliding).GetCurrentSkillValue();
		AvatarControllerData.AirControlTotalTimeToReact = skillAttributes.GetSkill(SkillSet.SkillNames.AirControl).GetCurrentSkillValue();

		ApplyCostumeSkillModifiers();
	}

	/// <summary>
	/// Each modifier scales a value by its own percentage. Speeds and slide impulse grow, while
	/// recovery time and air-control reaction time shrink. A RunningSpeed of 5 with PercentageToAdd
	/// 0.1 becomes 5.5, and a recovery of 2 seconds becomes 1.8. Agility and Stamina are accepted
	/// with no effect, and any other skill throws.
	/// </summary>
	private void ApplyCostumeSkillModifiers()
	{
		if (GameManager.Instance.SelectedCostume != null)
		{
			foreach (SkillModifier skillModifier in GameManager.Instance.SelectedCostume.SkillModifiers)
			{
				switch (skillModifier.SkillName)
				{
				case SkillSet.SkillNames.Agility:
				{
					break;
				}
				case SkillSet.SkillNames.BackwardSpeed:
				{
					AvatarControllerData.BackwardSpeed += AvatarControllerData.BackwardSpeed * skillModifier.PercentageToAdd;
					break;
				}
				case SkillSet.SkillNames.Recovery:
				{
					AvatarControllerData.RecoveringTimeInSeconds -= AvatarControllerData.RecoveringTimeInSeconds * skillModifier.PercentageToAdd;
					break;
				}
				case SkillSet.SkillNames.RunningSpeed:
				{	
					AvatarControllerData.RunningSpeed += AvatarControllerData.RunningSpeed * skillModifier.PercentageToAdd;
					break;
				}
				case SkillSet.SkillNames.Sliding:
				{	
					AvatarControllerData.SlideImpulse += AvatarControllerData.SlideImpulse * skillModifier.PercentageToAdd;
					break;
				}
				case SkillSet.SkillNames.Stamina:
				{
					break;
				}
				case SkillSet.SkillNames.WalkingSpeed:
				{
					AvatarControllerData.WalkingSpeed += AvatarControllerData.WalkingSpeed * skillModifier.PercentageToAdd;
					break;
				}
				case SkillSet.SkillNames.AirControl:
				{
					AvatarControllerData.AirControlTotalTimeToReact -= AvatarControllerData.AirControlTotalTimeToReact * skillModifier.PercentageToAdd;
					break;
				}
				default:
					throw new System.InvalidOperationException("Unhandled skill modifier : " + skillModifier.SkillName);
				}
			}
		}
	}

	/// <summary>
	/// Hands every particle system under the environment, inactive ones included, to
	/// ObstaclesUpdateManager. OnDestroy later sets that list to null.
	/// </summary>
	private void Awake()
	{
		// Getting all environment particle emitters :
		ObstaclesUpdateManager obstaclesUpdater = ObstaclesUpdateManager.Instance;
		if (obstaclesUpdater)
		{
			GameObject environment = GameManager.Instance.Environment;
			if (environment)
			{
				ParticleSystem[] emitters = environment.GetComponentsInChildren<ParticleSystem>(true);
				obstaclesUpdater.SetParticleSystemList(emitters);
			}
		}

		Logger.Log("avatar_controller awake");
	}

	/// <summary>
	/// Order matters here: Animator and the state machine must exist before Init, because Init's
	/// property setters write Animator parameters.
	/// </summary>
	private void Start () 
	{
		AvatarId = 0;
		Animator = GetComponent<Animator>();
		StateMachine = new Avatar.StateMachine(this);
		EnvironmentLayer = LayerMask.NameToLayer("Environment");

		Init();
	}

	private void Update()
	{
		// when updating, if we have a touchable zone we have to check if the user is touching the screen
		if(AvatarControllerData.LeftTouchableZone != null)
		{
			AvatarControllerData.LeftTouchableZone.DoUpdate();
		}
		
		if(AvatarControllerData.RightTouchableZone != null)
		{
			AvatarControllerData.RightTouchableZone.DoUpdate();
		}

		// Nothing below runs until the ragdoll body has been mapped, since the checks read
		// body-part transforms.
		if ( !_ragdollHelper.IsBodyMapped )
			return;

		// Time.deltaTime is scaled time, so the daze countdown, the sound cooldown and the stuck
		// timer all slow down during slow motion.
		_deltaTime = Time.deltaTime;
		_cooldownImpactSound -= Time.deltaTime;

		// if character is dragged by vacuum, make sure that we respawn him
		if ( IsRagdolled && !_isWipedOut )
		{
			_timerInRagdoll += _deltaTime;
		}

		CheckForDeathPlane();

		// While a wipeout is pending or in progress, the avatar gets no daze countdown, input,
		// movement or get-up check.
		if (!_isWipedOut && !_willWipeOut)
		{
			if ( IsDazzed)
			{
				// If character is dazed, then the dazzing timer can count
				if ( IsOnGround )
				{
					_recoveringTime -= _deltaTime;
					if ( _recoveringTime <= 0 )
					{
						IsDazzed = false;
					}
				}
			}

			UpdateMecanimParameters();
			AdjustPosition();
		}

		// makes sure that the trail vfx is always on the character (because it is attached on the torso and when the character rotates it doesn't follows anymmore
		if ( _energyDrinkSpeedMutiplier > 1 && _currentTrailSpeedBoostVFX )
		{
			// A dazed avatar keeps its boost, but its trail is stopped; the isStopped check
			// restarts it on the first frame after the daze ends.
			if ( !IsDazzed )
			{
				if (_currentTrailSpeedBoostVFX.isStopped)
				{
					_currentTrailSpeedBoostVFX.Play();
				}

				_currentTrailSpeedBoostVFX.transform.position = _torsoTransform.position;
				_activateSpeedBoostVFX.transform.position = _torsoTransform.position;
			}
			// When an avatar gets dazzed, we have to stop the power up trail effect earlier. We don't want it to interfere with the stunned VFX (stars)
			else if ( _currentTrailSpeedBoostVFX.isPlaying )
			{
				_currentTrailSpeedBoostVFX.Stop();
			}
		}

		// Make sure that stunned VFX is stopped (again) when character is no more dazed.
		if ( !_isDazzed || !IsOnGround )
		{
			if ( _stunnedVFX.gameObject.activeSelf )
			{
				_stunnedVFX.gameObject.SetActive( false );
			}
		}
		else
		{
			if ( !_stunnedVFX.gameObject.activeSelf && IsOnGround )
			{
				_stunnedVFX.gameObject.SetActive( true );
				_stunnedVFX.Play();
			}

			// Once the counter is < 1 sec, we then stop playing the particle system. This way, we have a final time to see the stuned VFX before it is being stopped.
			else if ( RecoveringTime < 1.25f && _stunnedVFX.isPlaying )
			{
				_stunnedVFX.Stop();
			}

			_stunnedVFX.transform.position = _headTransform.position + STUNNED_VFX_DELTA;
		}

		// Dripping VFX follow the character when needed (when get wiped out for instance).
		if ( _drippingVFX.gameObject.activeSelf && _drippingVFX.isPlaying )
		{
			_drippingVFX.transform.position = _torsoTransform.position + DRIPPING_VFX_DELTA;
		}
	}

	/// <summary>
	/// The stuck check runs only while ragdolled and compares the time that Update has accumulated.
	/// </summary>
	void FixedUpdate()
	{
		// remove all impacts in case the ragdoll cannot do sweep
		if ( IsRagdolled )
		{
			if ( _impactsForces.Count > 0 )
			{
				_impactsForces.Clear();
			}

			// A ragdoll that neither reaches water nor gets up is hidden and respawned at once.
			// OnWipeout(true) does not notify the listeners, which is why the meshes are hidden
			// here, and a wait of -1 lets the next LateUpdate respawn without delay.
			if ( _timerInRagdoll > AvatarControllerData.TimeToRespawnWhenStuck )
			{
				// Make sure we are not already in a wipe out anymation yet (we have a counter until we actually do a wipe out). Droping down the world
				if ( !_willWipeOut )
				{
					SetVisible(false);
					OnWipeout(true);
					AvatarControllerData.WipeOutTimeToWait = -1;
				}
				else
				{
					// With a wipeout already pending, the timer simply restarts instead of
					// triggering a second one.
					ResetTimerInRagdoll();
				}
			}
		}
	}

	private void ResetTimerInRagdoll()
	{
		_timerInRagdoll = 0;
	}

	/// <summary>
	/// Treats any height below 1 as falling into water. A standing avatar is first thrown into the
	/// physical ragdoll with its current velocity and no hit effect or sound. On a later frame the
	/// ragdoll branch schedules OnWipeout for half a second later and sets _willWipeOut, so the
	/// wipeout is scheduled only once.
	/// </summary>
	private void CheckForDeathPlane()
	{
		// prevent hitting twice a wipeout
		if ( !_willWipeOut )
		{
			// wipe out if the character is not ragdolle (to cover all cases where the character is doing something else at the precise moments of the wipe out
			if ( !IsRagdolled && !_isWipedOut )
			{
				if ( _cachedTransform.position.y < 1 )
				{
					List< RagdollHelper.BodyPartName > bodyPartNameList = new List<RagdollHelper.BodyPartName>();
					bodyPartNameList.Add(RagdollHelper.BodyPartName.Head);
					bodyPartNameList.Add(RagdollHelper.BodyPartName.Hips);
					ImpactForce impactForce = new ImpactForce(bodyPartNameList, CurrentVelocity);

					OnContactWithObstacle(impactForce, null, false, false);

					// The splash sits at the torso's x and z on a fixed height of 0.8 and is
					// exposed through WaterSplashTransform.
					_waterSplashVFX.transform.position = new Vector3( _torsoTransform.position.x, 0.8f, _torsoTransform.position.z );
					WaterSplashTransform =  _waterSplashVFX.transform;
					_waterSplashVFX.gameObject.SetActive(true);
					_waterSplashVFX.Play(true);

					SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Splash");
				}
			}
			// Very important ! We have to use the ragdoll hip position, and not the cached position to detect if the character is in the water :
			// When dragging the ragdoll avatar, the character's position is updated only when mouse is released
			else
			{
				Vector3 pos = _ragdollHelper.GetBodyPartTransform(RagdollHelper.BodyPartName.Hips).position;
				if (pos.y < 1 && !_isWipedOut && !_willWipeOut)
				{
					// Make sure we are not already in a wipe out anymation yet (we have a counter until we actually do a wipe out). When on dragging mode, SlowMothionDone is not called
					// thus the BlockModalWindow timer in the wipeout left active.
					if ( !_isWipedOut )
					{
						GameManager.Instance.TimedCallbackService.AddNewTimedCallback(OnWipeout, 0.5f, true, false);
						_willWipeOut = true;
					}
				
					// execute water splash
					if ( !_waterSplashVFX.gameObject.activeSelf )
					{
						_waterSplashVFX.transform.position = new Vector3( _torsoTransform.position.x, 0.8f, _torsoTransform.position.z );
						WaterSplashTransform = _waterSplashVFX.transform;
						_waterSplashVFX.gameObject.SetActive(true);
						_waterSplashVFX.Play(true);
					
						SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Splash");
					}
				}
			}
		}
	}
	
	private void StopDrippingVFX()
	{
		if(_drippingVFX != null)
			_drippingVFX.Stop();
	}

	/// <summary>
	/// While wiped out, counts down WipeOutTimeToWait and then respawns the avatar. Otherwise it
	/// keeps camera skipping off and the rewind and teleport buttons hidden, and adjusts the
	/// shoulders of one avatar during the ending animations.
	/// </summary>
	void LateUpdate()
	{
		if (_isWipedOut)
		{
			AvatarControllerData.WipeOutTimeToWait -= Time.deltaTime;

			// wait for the water particles to stop and make the character puts himself back on the ground
			if (AvatarControllerData.WipeOutTimeToWait <= 0)
			{
				GameManager gm = GameManager.Instance;
				if ( AllowRespawn )
				{
					_hitVFX.gameObject.SetActive(false);
					_stunnedVFX.Stop();
					_stunnedVFX.gameObject.SetActive(false);

					ConsumableUI consumablesUI = gm.ConsumableUI;
					if ( consumablesUI )
					{
						consumablesUI.SetCameraSkippable( false );
					
						// Rewind or teleport allows the last subcheckpoint as the target;
						// otherwise the last full checkpoint is used.
						MoveToLastCheckPoint( consumablesUI.RewindActivated || consumablesUI.TeleportActivated );
					
						// Rewind and teleport pause the course timer. Only the non-rewind paths
						// play the dripping effect, which is stopped 3.5 seconds later.
						if ( consumablesUI.RewindActivated )
						{
							consumablesUI.PlayRewindTrailVFX();
							gm.UIManager.Timer.Paused = true;
						}
						else
						{
							if ( consumablesUI.TeleportActivated )
							{
								consumablesUI.PlayTeleportSpawnVFX();
								gm.UIManager.Timer.Paused = true;
							}

							_drippingVFX.gameObject.SetActive(true);
							_drippingVFX.transform.position = _torsoTransform.position + DRIPPING_VFX_DELTA;
							_drippingVFX.Play();

							gm.TimedCallbackService.AddNewTimedCallback(StopDrippingVFX, 3.5f, true, false);
						}
					}
					else 
					{
						MoveToLastCheckPoint(false);
					}
				
					CameraManager.Instance.SnapToTarget();

					_isWipedOut = false;
					_timerInRagdoll = 0;

					// Firing false runs OnWipeoutChanged first, which shows the avatar again and
					// resets its physics, animation and camera.
					if (_onWipeOutListener != null)
					{
						_onWipeOutListener(false);
					}
				}
				else
				{
					// With respawn disabled, this branch repeats on every frame while the wait
					// stays at or below zero.
					gm.ConsumableUI.ResetPowerUpTimeToWait();
					CameraManager.Instance.PlayWhiteScreenFade();
				}
			}
		}
		else 
		{
			var gm = GameManager.Instance;

			int animHashCode = Animator.GetCurrentAnimatorStateInfo(0).nameHash;
			if (animHashCode == AnimatorHashIds.VictoryDance || animHashCode == AnimatorHashIds.EndingSad || animHashCode == AnimatorHashIds.EndingSadLoop)
			{
				// The Animator has already posed the body for this frame before LateUpdate, so the
				// rotation adds ShoulderAjustmentForDorothy on top of the ending animations for
				// the avatar with this reference name.
				if (gm.SelectedAvatar.ReferenceName == "Dorothy")
				{
					Transform LeftArm = _ragdollHelper.GetBodyPartTransform(RagdollHelper.BodyPartName.LeftArm);
					LeftArm.Rotate(ShoulderAjustmentForDorothy);

					Transform RightArm = _ragdollHelper.GetBodyPartTransform(RagdollHelper.BodyPartName.RightArm);
					RightArm.Rotate(ShoulderAjustmentForDorothy);
				}
			}

			ConsumableUI consumablesUI = gm.ConsumableUI;
			if ( consumablesUI != null )
			{
				consumablesUI.SetCameraSkippable( false );
				consumablesUI.SetButtonVisble( ConsumableUI.eButtons.Rewind, false );
				consumablesUI.SetButtonVisble( ConsumableUI.eButtons.Teleport, false );
			}
		}
	}

	/// <summary>
	/// Casts down from 75% of the capsule height above the feet, over 99% of that distance, and
	/// lifts the root onto any platform, slope, conveyor or moving-platform surface it finds. With
	/// a height of 1.7 the ray starts 1.275 above the feet and stops about 0.013 above them; the
	/// 0.05 floor keeps the ray usable while sliding. The result is true for any environment hit,
	/// whatever its tag.
	/// </summary>
	private bool DontGoThroughPlatforms()
	{
		RaycastHit outHit = new RaycastHit();
		
		float threshold = _capsuleCollider.height * 0.75f;
		
		if (threshold < 0.05f)
		{
			threshold = 0.05f;
		}
		
		Vector3 startPoint = _cachedTransform.position + (Vector3.up * threshold);
		bool result = Physics.Raycast(startPoint, Vector3.down, out outHit, threshold * 0.99f, (1 << EnvironmentLayer));

		if (result)
		{
			Transform transformHit = outHit.transform;
			if (transformHit.CompareTag ("Platform") || transformHit.CompareTag ("PlatformUp") || transformHit.CompareTag ("PlatformDown") || transformHit.CompareTag ("Conveyor") || transformHit.CompareTag("MovingPlatform"))
			{
				_cachedTransform.position = new Vector3(_cachedTransform.position.x, outHit.point.y, _cachedTransform.position.z);
			}
		}

		return (result);
		
	}

	/// <summary>
	/// Per-frame order: ragdoll get-up check, platform snap, forward blocking, input, then the
	/// state machine. The state machine is skipped while ragdolled and receives whether the
	/// platform ray hit.
	/// </summary>
	private void UpdateMecanimParameters()
	{
		// Small previous for a prob.. -> if capsulecollider tranlates, delta of translation is equals to 0 thus we string to the floor before ragdoll detection
		// We call it here, before DontGoThroughPlatforms (with the triggered event) so we know in 99% the real tag we are
		bool collide = false;

		CheckRagdollToAnimation();

		if(_capsuleCollider.enabled)
		{
			collide = DontGoThroughPlatforms();
		}

		if (!IsRagdolled)
		{
			CheckIfCanMove();
		}

		// Input is read only once both zones exist and before the course ends. Touch zones are
		// used on mobile or with mouse input, and the keyboard or pad otherwise.
		if(AvatarControllerData.LeftTouchableZone != null && AvatarControllerData.RightTouchableZone != null && !_courseEnded)
		{
			if(DeviceInfo.IsOnMobileDevice() || GameManager.Instance.UseMouseInputs)
			{
				UpdateFromTouchableZone();
			}
			else
			{
				UpdateForPCController(); 
			}
		}
		
		if (!IsRagdolled)
		{
			StateMachine.Update(collide);
		}
	}

	private void UpdateFromTouchableZone()
	{
		// Avatar should never goes backward by using the touch zone
		float normalizedPositionX = AvatarControllerData.LeftTouchableZone.NormalizedTouchPosition.x;

		// Forcing medium speed when the difference between where the finger is has not reached healthy level
		if (AvatarControllerData.WalkMovementThreshold >= normalizedPositionX && -AvatarControllerData.BackwardMovementThreshold <= normalizedPositionX && AvatarControllerData.LeftTouchableZone.TimePressedDown >= AvatarControllerData.TouchWaitingTimeBeforeWalking)
		{
			normalizedPositionX = AvatarControllerData.WalkMovementThreshold;
		}

		// Hack to make sure we release the finger between each swipe event
		if ( AvatarControllerData.RightTouchableZone.WasJustReleased )
		{
			_hasRightFingerBeenReleased = true;
		}

		bool isPressingDown = AvatarControllerData.RightTouchableZone.IsPressedDown;
		float normalizedPositionY = AvatarControllerData.RightTouchableZone.NormalizedTouchPosition.y;

		// Warning ! This implementation has some bugs when Fast Tapping on Device. Do not base implementation on these lines, it'sjust for reference
		bool slideRequested = _hasRightFingerBeenReleased && isPressingDown && normalizedPositionY < -AvatarControllerData.SwipeScreenPercentageToSlide;
		bool jumpRequested = _hasRightFingerBeenReleased && isPressingDown && normalizedPositionY > AvatarControllerData.SwipeScreenPercentageToJump;

		// Hack to make sure we release the finger between each swipe event
		if (jumpRequested || slideRequested)
		{
			_hasRightFingerBeenReleased = false;
		}

		// When swiping up, we tapped on the touch zone at the same time. We want to increase the timer to be sure 
		// not to fall back into MaxSpeed (similar than walk, but updated with cost).
		if (slideRequested)
		{
			AvatarControllerData.RightTouchableZone.TimePressedDown += AvatarControllerData.DelayToJumpOnTap + 0.1f;
		}

		ApplyController(false, normalizedPositionX, slideRequested, jumpRequested, false, false);

		// just reset to zero so we have to drag again
		if(jumpRequested || slideRequested)
		{
			AvatarControllerData.RightTouchableZone.ResetTouchPosition();
		}
	}

	/// <summary>
	/// Axis values within plus or minus 0.1 count as standing still. Values up to plus or minus 0.9
	/// become the walk threshold with their sign, and larger ones pass unchanged, so 0.5 walks and
	/// 1.0 runs. GetKeyDown is true only on the frame a key goes down, so each press sends one
	/// ragdoll, slide, jump or checkpoint-step request.
	/// </summary>
	private void UpdateForPCController()
	{
		if (PlayerHasControl)
		{
			float inputX = 0f;
			inputX = Input.GetAxis("Horizontal");
			if (inputX <= 0.1f && inputX >= -0.1f)
			{
				inputX = 0f;
			}
			else 
			{
				if(inputX <= 0.9f && inputX >= -0.9f)
				{
					inputX = AvatarControllerData.WalkMovementThreshold * Mathf.Sign(inputX);
				}
			}

			ApplyController(Input.GetKeyDown(KeyCode.JoystickButton3) || Input.GetKeyDown(KeyCode.RightControl),
			                inputX,
			                Input.GetKeyDown(KeyCode.JoystickButton2) || Input.GetKeyDown(KeyCode.DownArrow),
			                Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.Space),
			                Input.GetKeyDown(KeyCode.JoystickButton5) || Input.GetKeyDown(KeyCode.PageUp),
			                Input.GetKeyDown(KeyCode.JoystickButton4) || Input.GetKeyDown(KeyCode.PageDown));
		}
	}

	/// <summary>
	/// Both input paths end here. It sets the speed, the grounded state and the jump and slide
	/// requests, then runs the overhead check and any checkpoint step.
	/// </summary>
	private void ApplyController(bool ragdolledRequested, float inputX, bool slideInRequested, 
	                             bool jumpRequested, bool moveNextCheckpoint, bool movePreviousCheckpoint)
	{
		if (!_inputActivated)  
		{
			inputX = 0f;
			slideInRequested = false;
			jumpRequested = false;
		}

		// START - Preventing the character from getting backward before walking
		// SIMPLE CHECK ONLY THROUGH X (FRONT)
		else if (_cachedTransform.position.x <= -40f + this.AvatarControllerData.MinStartingZoneOffset) 
		{ 
			// At or before x = -40 plus MinStartingZoneOffset, negative input is dropped to 0.
			inputX = Mathf.Max(0f, inputX);
		}
		// END - Preventing the character from getting backward before walking

		if (ragdolledRequested && !IsRagdolled)
		{
			IsRagdolled = true;
		}

		if (!ForceGoForward)
		{
			SetAvatarSpeed(inputX);
		}
		// Grounding is evaluated after the speed is set. CheckIfGrounded also moves the avatar on
		// conveyors, parents it on moving platforms, launches bouncers and snaps it to the ground.
		IsOnGround = CheckIfGrounded();

		if (IsOnGround)
		{
			// A new jump starts only after the previous request has been cleared, and the big-ball
			// data is dropped here.
			if (PlayerCanJump && !_jumpData.JumpRequested)
			{
				_jumpData.JumpedOnBigBall = null;
				if (jumpRequested)
				{
					if (IsSliding())
					{
						SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.JumpWhileSliding, 1);
					}

					// Below a Speed of 0.1 the current Speed is kept, so jumps from standing or
					// going backward use it. Moving without a boost uses RunningSpeed, and moving
					// with the energy drink keeps the boosted Speed and requests x friction. With
					// Speed 3 and RunningSpeed 5, the impulse x is 5.
					float forwardMoveForce = Speed;

					bool besoinApplyXFriction = false;
					if (Speed > 0.1f)
					{
						if (_energyDrinkSpeedMutiplier > 1)
						{
							besoinApplyXFriction = true;
						}
						else
						{
							forwardMoveForce = AvatarControllerData.RunningSpeed;
						}
					}

					SetJumpData(true, false, new Vector3(forwardMoveForce, AvatarControllerData.JumpImpulse, 0), null, besoinApplyXFriction);
				}
				else
				{
					SetJumpData (false);
				}
			}

			// A jump wins over a slide requested on the same frame, and in the air both requests
			// are cleared.
			SlideInRequested = !jumpRequested && slideInRequested;
		}
		else
		{
			SetJumpData(false);
			SlideInRequested = false;
		}

		// Do not need to check if something above when character is already sliding. This way, it prevents the character to catch his ball when being in bell with slide ability
		if ( !IsSliding() && _needToCheckAbove )
		{
			CheckIfSomethingAbove();
		}

		if (moveNextCheckpoint)
		{
			if (CheckpointManager.Instance.SetNextCheckpointAsLast())
			{
				MoveToLastCheckPoint(false);
			}
		}
		else if (movePreviousCheckpoint)
		{
			if (CheckpointManager.Instance.SetPreviousCheckpointAsLast())
			{
				MoveToLastCheckPoint(false);
			}
		}
	}

	/// <summary>
	/// True during any of the three slide states on layer 0.
	/// </summary>
	private bool IsSliding()
	{
		int animHash = CurrentAnimation;
		return animHash == AnimatorHashIds.SlideIn || animHash == AnimatorHashIds.Slide || animHash == AnimatorHashIds.SlideOut;
	}

	/// <summary>
	/// Zero stops, any negative goes backward at BackwardSpeed, positive up to
	/// WalkMovementThreshold walks, and anything above runs. The energy multiplier then scales
	/// Speed but not the Animator value: with WalkingSpeed 2 and a multiplier of 1.5, a walking
	/// input gives a Speed of 3.
	/// </summary>
	private void SetAvatarSpeed(float input)
	{
		if (input == 0f)
		{
			Speed = 0f;
			MechanimSpeed = 0f;
		}
		else if (input < 0)
		{
			Speed = -AvatarControllerData.BackwardSpeed; 
			MechanimSpeed = mechanimBackwardSpeed;
		}
		else if (input <= AvatarControllerData.WalkMovementThreshold)
		{
			Speed = AvatarControllerData.WalkingSpeed;
			MechanimSpeed = mechanimWalkingSpeed;
		}
		else
		{
			Speed = AvatarControllerData.RunningSpeed;
			MechanimSpeed = mechanimRunningSpeed;
		}

		Speed *= EnergyDrinkSpeedMutiplier;
	}

	/// <summary>
	/// Getting up needs a ragdolled body on the ground, an expired daze and input from the player,
	/// either a nonzero speed or a jump request, so a player who gives no input stays down. The
	/// jump request is cleared so it does not fire at the moment of getting up.
	/// </summary>
	private void CheckRagdollToAnimation()
	{
		if (_ragdollHelper.GetState() == RagdollHelper.RagdollState.ragdolled 
				&& IsOnGround 
				&& RecoveringTime <= 0)
		{
			if (Speed != 0 || _jumpData.JumpRequested)
			{
				SetJumpData(false);
				IsRagdolled = false;

				CameraManager.Instance.ClearInteruptionLock ();
				CameraManager.Instance.TransitionTo (CameraManager.CameraType.SmoothSideFollow, AvatarControllerData.WipeoutCameraTransitionTime, this, false);
			}
		}
	}

	/// <summary>
	/// The Slerp uses four times the frame time, so at 0.02 seconds each frame closes 8% of the
	/// remaining angle.
	/// </summary>
	private void AdjustPosition()
	{
		if (IsOnGround)
		{
			if (!IsRagdolled)
			{
				_cachedTransform.rotation = Quaternion.Slerp(_cachedTransform.rotation, _wantedRotation, _deltaTime * 4.0f);
			}
		}
	}

	// Check if character can move forward by casting ray from head and from legs
	private void CheckIfCanMove()
	{
		RaycastHit outHit = new RaycastHit();
		// Three probes of 75% of the collider's z extent, at least 0.01, point along the sign of
		// Speed, or forward when stopped: a head ray halfway between centre and top, a 0.15 sphere
		// cast from the centre, and a knee ray from the bottom plus 0.25, or 0.325 with a boost.
		// Any environment hit sets CanMove false and Speed to 0, but a knee-ray hit on PlatformUp
		// does not count.
		Vector3 raycastStartPoint = collider.bounds.center;
		Vector3 raycastStartPoint01 = raycastStartPoint;
		raycastStartPoint01.y += (collider.bounds.max.y - raycastStartPoint.y) * 0.5f;
		
		Vector3 raycastStartPoint02 = raycastStartPoint;
		raycastStartPoint02.y = collider.bounds.min.y;

		float raycastLength = (collider.bounds.max.z - collider.bounds.min.z) * 0.75f;
		raycastLength = Mathf.Clamp(raycastLength , 0.01f , raycastLength);
		
		float direction = 1.0f;
		
		CanMove = true;
		
		if(Speed != 0f)
		{
			direction = Speed > 0f ? 1f : -1f ;
		}
		
		Vector3 raycastForwardDirection = Vector3.zero;
		raycastForwardDirection.x = 1.0f * (raycastLength * direction);

		Logger.DrawLine(raycastStartPoint01, raycastStartPoint01 + raycastForwardDirection, Color.red);

		List<RagdollHelper.BodyPartName> collideBodyPartsTemp = new List<RagdollHelper.BodyPartName>();
		bool collide = Physics.Raycast(raycastStartPoint01, raycastForwardDirection, out outHit, raycastLength, (1 << EnvironmentLayer));
		if (collide)
		{
			collideBodyPartsTemp.Add(RagdollHelper.BodyPartName.Head);
		}

		collide = Physics.SphereCast(raycastStartPoint, 0.15f, raycastForwardDirection, out outHit, raycastLength, (1 << EnvironmentLayer));

		if (collide)
		{
			collideBodyPartsTemp.Add(RagdollHelper.BodyPartName.Hips);
		}


		if(EnergyDrinkSpeedMutiplier > 1)
		{
			raycastStartPoint02.y += 0.325f;
		}
		else
		{
			raycastStartPoint02.y += 0.25f;
		}

		Logger.DrawLine(raycastStartPoint02, raycastStartPoint02 + raycastForwardDirection, Color.red);
		if (Physics.Raycast(raycastStartPoint02, raycastForwardDirection, out outHit, raycastLength, (1 << EnvironmentLayer)) &&
		    !outHit.collider.CompareTag("PlatformUp"))
		{
			collideBodyPartsTemp.Add(RagdollHelper.BodyPartName.LeftKnee);
			collideBodyPartsTemp.Add(RagdollHelper.BodyPartName.RightKnee);
		}

		if(collideBodyPartsTemp.Count > 0)
		{
			CanMove = false;
			Speed = 0f;
		}
	}
	
	/// <summary>
	/// Casts up from the capsule centre, with the extra 0.15 reach used only in the air. A hit
	/// knocks the avatar down with a downward push plus the obstacle's rigidbody velocity. The push
	/// is applied to the head through the hit-animation path, since a transform is passed.
	/// </summary>
	private void CheckIfSomethingAbove()
	{
		_needToCheckAbove = false;

		// support case when character is falling down or when is jumping : we set a value that is neither too small (floating point issues) and too big (not adapted to real detection)
		float threshold = IsOnGround ? 0f : 0.15f;

		bool result = CalculateNotRagdollHitSomething(ref _hitInfo, Vector3.up, threshold);
		SomethingAbove = result;

		if (result && _hitInfo.transform != null)
		{
			_cachedTransform.parent = null;

			Vector3 ev = Vector3.down;

			// also supports collision with moving objects
			if (_hitInfo.transform.rigidbody != null)
			{
				ev += _hitInfo.transform.rigidbody.velocity;
			}

			List< RagdollHelper.BodyPartName > bodyPartNameList = new List<RagdollHelper.BodyPartName>();
			bodyPartNameList.Add(RagdollHelper.BodyPartName.Head);
			ImpactForce impactForce = new ImpactForce(bodyPartNameList, ev);

			OnContactWithObstacle(impactForce, _hitInfo.transform);
		}
	}
	
	private bool CheckIfGrounded()
	{
		// too early in the script. To avoid NullPointerException, return true can create some over side effects (that can have a side effect) but will prevent the game to crash.
		if ( !_ragdollHelper.IsBodyMapped )
			return true;

		bool grounded;
		
		if(IsRagdolled)
		{
			grounded = CalculateRagdollGroundHit(ref _hitInfo);
		}
		else
		{
			grounded = CalculateNotRagdollHitSomething(ref _hitInfo, Vector3.down);
		}
	
		// For a ground hit, platform tags set the rotation and floor only while upright. Conveyors
		// carry the avatar and unparent it, moving platforms parent it, and bouncers launch it.
		if (grounded)
		{
			if (_hitInfo.transform != null)
			{
				Component comp = _hitInfo.transform;
				if (!IsRagdolled)
				{
					SetWantedRotationFromTag(comp);
					SetFloor(comp);
				}
				if (comp.CompareTag ("Conveyor"))
				{
					ProcessConveyor(comp);
					_cachedTransform.parent = null;
				}
				if(comp.CompareTag ("MovingPlatform"))
				{
					ProcessMovingPlatform(comp);
				}
				if(comp.CompareTag ("Bouncer"))
				{
					_cachedTransform.parent = null;
					
					BouncerBaseComponent bbc = _hitInfo.transform.parent.GetComponent<BouncerBaseComponent>();
					if (bbc != null)
					{
						// in order to make possible to jump onto a bouncer, we need first of all to know that we are not already touching it. Otherwise, we may either be blocked, or keep bouncing all the time (on a bouncer that is not super sensible)
						if (!IsTouchingBouncer)
						{
							ProcessBouncing(_hitInfo.transform.gameObject);
							IsTouchingBouncer = true;
						}
						// alternative solution that does not involve collider, and only trigger mechanics : very poor solution because you may bounce on it only when you are moving forward. If you are standing still, you have to move forward first. Not very practicale, even sloppy
						else if (_jumpData.JumpRequested)
						{
							ProcessBouncing(_hitInfo.transform.gameObject);
						}
					}
				}
			}

			// When getting up, the character may be teleport to platform that deeper that the one it is. This way, it makes the gap between ragdoll body deeper than the one is been teleported to
			// we need to be sure to make the character going down slowly to the platform in this case. We use the animation clip name to be sure we are indeed in this case 
			bool isRaycastHitThroughAnimationClip = CurrentAnimation == AnimatorHashIds.GetUpFromBack || CurrentAnimation == AnimatorHashIds.GetUpFromBelly || CurrentAnimation == AnimatorHashIds.UpMotionFromBack || CurrentAnimation == AnimatorHashIds.UpMotionFromBelly;
			
			// Both get-up branches set y to the ground collider's top plus 0.25, scaled by one
			// minus deltaTime, so a top of 2.0 at 0.02 seconds gives 2.205. They apply only while
			// the avatar has a parent, which this class sets only on moving platforms.
			if (isRaycastHitThroughAnimationClip && _capsuleCollider.enabled == true && _cachedTransform.parent != null)
			{
				float newHeight = _hitInfo.collider.bounds.max.y + 0.25f;
				Vector3 finalPos = _cachedTransform.position;
				finalPos.y = Mathf.Lerp(newHeight, 0f, Time.deltaTime);

				
				_cachedTransform.position = finalPos;
			}
			else if (isRaycastHitThroughAnimationClip && _capsuleCollider.enabled == false && _cachedTransform.parent != null)
			{
				bool gr = CalculateNotRagdollHitSomething(ref _hitInfo, Vector3.down, 0f);
				
				if (gr)
				{
					float newHeight = _hitInfo.collider.bounds.max.y + 0.25f;
					Vector3 finalPos = _cachedTransform.position;
					finalPos.y = Mathf.Lerp(newHeight, 0f, Time.deltaTime);
					
					
					_cachedTransform.position = finalPos;
				}
			}
			else if (_capsuleCollider.enabled == true)
			{
				// Otherwise, with the capsule active, the feet snap to the hit point and z eases
				// toward 0: a z of 1 becomes 0.98 at 0.02 seconds.
				Vector3 finalPos = _cachedTransform.position;
				finalPos.z = Mathf.Lerp(finalPos.z, 0f, Time.deltaTime);
				finalPos.y = _hitInfo.point.y;
				
				
				_cachedTransform.position = finalPos;
			}
		}
		else
		{
			// Leaving the ground ends the bouncer contact, so the next landing on a bouncer
			// launches again.
			IsTouchingBouncer = false;
			_jumpData.JumpedOnBigBall = null;
		}
		
		return (grounded);
		
	}

	/// <summary>
	/// Probes the elbows, knees and hips in list order from 0.1 times the y scale above each part's
	/// lowest bound, over twice that distance, and stops after two hits. Two grounded parts mean
	/// grounded; a single one only plays a small impact sound, limited by the sound cooldown.
	/// hitInfo holds the last cast made.
	/// </summary>
	private bool CalculateRagdollGroundHit(ref RaycastHit hitInfo)
	{
		float threshold = 0.1f * _cachedTransform.localScale.y;

		Vector3 hitStart = Vector3.zero;

		// Checks for the two main knees, one after the other, as soon as the second one is touching, then we consider 
		// the avatar is grounded
		int countGrounded = 0;
		for (int i = 0; i < _partsToCheckInRagdoll.Count && countGrounded < 2; i++)
		{
			Transform bodyPart = _ragdollHelper.GetBodyPartTransform(_partsToCheckInRagdoll[i]);
			hitStart = bodyPart.position;
			hitStart.y = bodyPart.collider.bounds.min.y;
			hitStart = bodyPart.collider.ClosestPointOnBounds(hitStart) + (Vector3.up * threshold);
			
			Logger.DrawLine(hitStart , hitStart + Vector3.down * threshold * 2 , Color.red);
			bool grounded = Physics.Raycast(hitStart, Vector3.down, out hitInfo, threshold * 2, (1 << EnvironmentLayer));
			if (grounded)
			{
				countGrounded += 1;
			}
		}
		
		// force the ragddol to be grounded when the two checked parts are
		// make a small sound when one of the two parts is, merely to be more playsentively for the player
		if (countGrounded >= 2)
		{
			return true;
		}
		else if (countGrounded >= 1)
		{
			ImpactSound(1.0f);
		}

		return false;
	}

	/// <summary>
	/// Sphere cast from the capsule centre with half the capsule radius, reaching half the capsule
	/// height plus threshold, at least 0.05. A 1.7 capsule with the default 0.15 reaches 1.0, or
	/// 1.2 for a non-Boy, non-Girl avatar at y scale 1.2.
	/// </summary>
	public bool CalculateNotRagdollHitSomething(ref RaycastHit hitInfo, Vector3 direction, float threshold = 0.15f)
	{
		// The minimum threshold is setted to 0.05 (when the char is sliding, its capsule height is too small)
		// The minimum is also used when the characters are falling, because the capsule height is now equal to 0. We force it to 0.85f (character height) but the direction is
		// no more down but UP. At this moment, we have to use the minimum value in order to actually check for obstacles above.
		float height = _capsuleCollider.height * 0.5f + threshold;
		if (height < 0.05f)
		{
			height = 0.05f;
		}

		if (_characterType != CharacterData.CharacterType.Boy && _characterType != CharacterData.CharacterType.Girl)
		{
			height *= _cachedTransform.localScale.y;
		}

		Vector3 raycastStartPoint = _capsuleCollider.bounds.center;
		float radius = _capsuleCollider.radius * 0.5f;
		bool result = Physics.SphereCast(raycastStartPoint, radius, direction, out hitInfo, height, (1 << EnvironmentLayer));

		Logger.DrawLine(raycastStartPoint, raycastStartPoint + direction * height, Color.yellow);

		return result;
	}

	/// <summary>
	/// The bouncer component sits on the hit collider's parent, and the bounce is reported for both
	/// knees.
	/// </summary>
	private void ProcessBouncing( GameObject hitGameObject )
	{
		// mode exe bounce
		BouncerBaseComponent bbc = hitGameObject.transform.parent.GetComponent<BouncerBaseComponent>();
		List< RagdollHelper.BodyPartName > bodyPartNameList = new List<RagdollHelper.BodyPartName>();
		bodyPartNameList.Add(RagdollHelper.BodyPartName.RightKnee);
		bodyPartNameList.Add(RagdollHelper.BodyPartName.LeftKnee);
		if (bbc != null)
		{
			bbc.DoBounce(this, bodyPartNameList);
		}
	}

	/// <summary>
	/// The ConveyorComponent sits two levels above the hit collider. Lerp by deltaTime adds the
	/// displacement times the frame time: a displacement of (2, 0, 0) at 0.02 seconds moves the
	/// avatar 0.04 in x. Sliding on the conveyor advances the slide-on-conveyor goal on every such
	/// frame.
	/// </summary>
	private void ProcessConveyor( Component hitGameObject )
	{
		Transform scale = hitGameObject.transform.parent;
		Transform rotation = scale.transform.parent;
		ConveyorComponent cc = rotation.GetComponent<ConveyorComponent>();

		if (cc != null)
		{
			Vector3 pos1 = cc.GetDeplacement();

			Vector3 p = _cachedTransform.position;
			p = Vector3.Lerp(p, p + pos1 , _deltaTime);
			_cachedTransform.position = p;

			if (IsSliding())
			{
				SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.SlideOnConveyor, 1);
			}
		}
	}
	
	/// <summary>
	/// Parents the avatar to the hit collider's parent so it rides along, but only when that
	/// hierarchy translates and is not rotating at that moment.
	/// </summary>
	private void ProcessMovingPlatform(Component hitGameObject)
	{
		Transform scale = hitGameObject.transform.parent;
		Transform rotation = scale.transform.parent;
		TranslationComponent pmc = rotation.GetComponent<TranslationComponent>();

		if (pmc != null)
		{
			RotationComponent rotationComponent = rotation.GetComponent<RotationComponent>();
			
			if (rotationComponent == null)
			{
				_cachedTransform.parent = scale.transform;
			}
			else if(!rotationComponent.IsRotating())
			{
				_cachedTransform.parent = scale.transform;
			}
		}
	}

	/// <summary>
	/// Lays the capsule along z at a height of 0.25 for the slide; ResetCapsuleCollider restores
	/// the standing shape.
	/// </summary>
	public void OnSlideIn()
	{
		_capsuleCollider.center = new Vector3(Vector3.zero.x, 0.25f, Vector3.zero.z);
		_capsuleCollider.direction = (int)AvatarController.CapsuleColliderDirection.zAxis;
	}
	
	/// <summary>
	/// Marks that a slide happened, which rules out the no-slide goal for this course.
	/// </summary>
	public void OnSlideOut()
	{
		SlidingSpeed = 0;
		_hasSlided = true;
	}

	/// <summary>
	/// Parameterless form used by the timed callback service.
	/// </summary>
	public void OnWipeout()
	{
		OnWipeout(false);
	}

	/// <summary>
	/// Always drops the hit behaviour, the parent and the stuck timer; the rest runs only once per
	/// wipeout. The body goes kinematic and the Animator returns to idle. A normal wipeout waits 3
	/// seconds, or the rewind countdown length when the UI and checkpoints exist, shows the rewind
	/// button only for a subcheckpoint and notifies the listeners; an immediate one skips all of
	/// that.
	/// </summary>
	public void OnWipeout(bool immediateRespawn)
	{
		_timerInRagdoll = 0;
		_hitAnimSellaria.enabled = false;
		_cachedTransform.parent = null;

		if (!_isWipedOut)
		{
			_ragdollHelper.SetKinematic(true);

			Animator.enabled = true;
			Animator.Play (AnimatorHashIds.Idle);

			_isWipedOut = true;
			_hasWipeout = true;
			_willWipeOut = false;
			
			if (!immediateRespawn)
			{
				this.AvatarControllerData.WipeOutTimeToWait = 3f;
				ConsumableUI consumablesUI = GameManager.Instance.ConsumableUI;
				CheckpointManager checkpointManager = CheckpointManager.Instance;
				if ( consumablesUI != null && checkpointManager != null )
				{
					this.AvatarControllerData.WipeOutTimeToWait = consumablesUI.GetRewindButtonCountdownLength();
					
					consumablesUI.SetCameraSkippable( true );
					
					if ( 
						checkpointManager.GetLastSubcheckpoint() != null && 
							checkpointManager.GetLastSubcheckpoint().IsSubcheckpoint )
					{
						consumablesUI.SetButtonVisble( ConsumableUI.eButtons.Rewind, true );
					}
				}
			}

			// Inside a big-ball chunk, or in the chunk whose name is checked below, the wipeout
			// counts against the big-ball goal.
			if ( _containsBigBalls )
			{
				ChunkData.ChunkType chunkType = CourseGeneratorManager.Instance.GetChunkTypeAtPosition( _cachedTransform.position.x );

				if ( chunkType == ChunkData.ChunkType.BigBall )
				{
					_hasWipeoutOnBigBalls = true;
				}
				else
				{
					string chunkName = CourseGeneratorManager.Instance.GetCurrentChunkNameAtPosition( _cachedTransform.position.x );
					if ( chunkName.Equals( "TutorialBalls" ) )
					{
						_hasWipeoutOnBigBalls = true;
					}
				}
			}

			CameraManager.Instance.PlayHammer();

			if (!immediateRespawn && _onWipeOutListener != null)
			{
				_onWipeOutListener(true);
			}
		}
	}

	/// <summary>
	/// Toggles the objects holding the skinned meshes, not only their renderers.
	/// </summary>
	public void SetVisible(bool state)
	{
		foreach ( Component boneMesh in _skinnedMeshRenders )
		{
			boneMesh.gameObject.SetActive ( state );
		}
	}

	/// <summary>
	/// Moving the character to its last checkpoint. The character can also be moved to last subcheckpoint if the flag "moveToSubcheckpoint" is set to true.
	/// </summary>
	public void MoveToLastCheckPoint( bool AllowMoveToSubcheckpoint = false )
	{
		Checkpoint lastCheckpoint = AllowMoveToSubcheckpoint ? CheckpointManager.Instance.GetLastSubcheckpoint() : CheckpointManager.Instance.GetLastCheckpoint();
		// Skipped when no checkpoint exists or the avatar already stands exactly on it. The ray
		// starts 3 units above the checkpoint and reaches 6, so ground within 3 above or below is
		// used; otherwise the checkpoint position itself is used.
		if (lastCheckpoint != null && _cachedTransform.position != lastCheckpoint.transform.position )
		{
			// Make sure we are landing on ground
			Vector3 adjustedPosition = lastCheckpoint.transform.position + Vector3.up * 3.0f;
			RaycastHit raycastHit = new RaycastHit();
			if (Physics.Raycast(adjustedPosition, Vector3.down, out raycastHit, 6.0f, (1 << EnvironmentLayer)))
			{
				adjustedPosition = raycastHit.point;
			}
			_cachedTransform.position = adjustedPosition;

			_cachedTransform.rotation = Quaternion.Euler(0f, 90f, 0f);
			StateMachine.ForceToIdle();
		}
	}

	public void RestartCourse()
	{
		// Checkpoints are reset before the move, so MoveToLastCheckPoint uses the reset state.
		CheckpointManager.Instance.ResetCheckpoints();
		MoveToLastCheckPoint(false);
		IsDazzed = false;
		IsOnGround = true;
		CanMove = true;
		IsRagdolled = false;

		Animator.Play (AnimatorHashIds.Idle);
		_courseEnded = false;
	}

	private void OnCourseEnded()
	{
		// Acts once, and only after CenterCharacter has marked the avatar as centred. It keeps the
		// vertical velocity and sets _courseEnded, which stops the platform handlers from
		// replacing the yaw 180 target.
		if (!_courseEnded && CharacterAtCenter)
		{
			_currentVelocity = new Vector3(0f, _currentVelocity.y, 0f);
			_courseEnded = true;
			_wantedRotation = Quaternion.Euler(0f, 180f, 0f);
			DanceToVictory = true;
			CheckEndingCourseGoal();
			Check3StarsGoals();
		}
	}

	/// <summary>
	/// Only while a course is in progress: it stops and hides the avatar, ends input, and puts the
	/// Animator into its null state.
	/// </summary>
	private void OnEliminated()
	{
		if (GameManager.Instance.CourseInProgress)
		{
			_currentVelocity = Vector3.zero;
			CanMove = false;
			_courseEnded = true;

			SetVisible(false);

			IsRagdolled = false;

			Animator.Play (AnimatorHashIds.NullState);
		}
	}

	/// <summary>
	/// Each goal advances by one when its flag stayed false for the whole course.
	/// </summary>
	private void CheckEndingCourseGoal()
	{
		var ssm = SecondaryGoalManager.Instance;
		if (!_hasWipeout)
		{
			ssm.AdvanceGoalProgression(GoalID.CompleteLevelWithoutWipeOut, 1f);
		}
		if (!_hasSlided)
		{
			ssm.AdvanceGoalProgression(GoalID.CompleteLevelWithoutSliding, 1f);
		}
	}

	/// <summary>
	/// Both three-star goals advance by one, and only on a three-star timer result.
	/// </summary>
	private void Check3StarsGoals()
	{
		TimerComponent.CourseTimerState lastCourseTimerState = GameManager.Instance.UIManager.Timer.GetStarAmountState();
		if (lastCourseTimerState == TimerComponent.CourseTimerState.ThreeStar)
		{
			var ssm = SecondaryGoalManager.Instance;
			float threeStarsAmount = 1f;
			ssm.AdvanceGoalProgression(GoalID.First3Stars, threeStarsAmount);
			ssm.AdvanceGoalProgression(GoalID.Get3StarsOnXLevel, threeStarsAmount);
		}
	}

	/// <summary>
	/// First wipeout listener. With true the avatar is hidden; with false it is shown again unless
	/// rewind is active. It then resets the capsule, ragdoll, flags, jump, slide and velocity,
	/// restarts idle from frame 0, plays the respawn or teleport-stop sound and snaps the camera.
	/// </summary>
	private void OnWipeoutChanged(bool state)
	{
		if (GameManager.Instance.ConsumableUI != null && GameManager.Instance.ConsumableUI.RewindActivated)
		{
			// Rewind on maintient le personnage invisible plus longtemps
			SetVisible(false);
		}
		else
		{
			SetVisible(!state);
		}

		if (!state)
		{
			ResetCapsuleCollider();
			Speed = 0f;
			_ragdollHelper.ForceNotRagdolledNoGetup();
			IsRagdolled = false;
			
			IsDazzed = false;
			IsFalling = false;
			IsOnGround = true;
			CanMove = true;
			SetJumpData(false, false, Vector3.zero, null, false);
			SlideInRequested = false;
			SlidingSpeed = 0f;
			CurrentVelocity = Vector3.zero;
			
			Animator.Play(AnimatorHashIds.Idle, 0, 0.0f);

			//stop sound for teleport character
			if ( SellariaAudioManager.IsEventPlaying("AudioObjectEvent_Gameplay_Power_Teleport") )
			{
				SellariaAudioManager.StopEvent("AudioObjectEvent_Gameplay_Power_Teleport");
				
				SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Power_Teleport_Stop");
			}
			else
			{
				SellariaAudioManager.PlayEvent("AudioObjectEvent_Character_Respawn");
			}

			WaterSplashTransform = null;

			CameraManager.Instance.ClearInteruptionLock();
			CameraManager.Instance.TransitionTo(CameraManager.CameraType.SmoothSideFollow, 0f, this, true);
			CameraManager.Instance.SnapToTarget();
		}
	}

	/// <summary>
	/// Ignored during a wipeout and while already ragdolled, so only the first contact counts. With
	/// a hit object the hit-animation behaviour takes the impact; without one the Animator is
	/// switched off and the physical ragdoll gets the force as its velocity. Sound, impact
	/// direction, slow motion and, when the hit effect is not already running, the effect and
	/// wipeout camera follow.
	/// </summary>
	public void OnContactWithObstacle(ImpactForce impactForce, Transform hitObj, bool playVFX = true, bool playSFX = true)
	{
		if (!_isWipedOut && !_willWipeOut) 
		{
			if(!IsRagdolled)
			{
				IsRagdolled = true;

				if (hitObj != null)
				{
					_hitAnimSellaria.HitObj = hitObj;
					_hitAnimSellaria.Impact = impactForce;
					_hitAnimSellaria.enabled = true;
				}
				else
				{
					Animator.Play(AnimatorHashIds.NullState);
					Animator.enabled = false;

					_ragdollHelper.SetKinematic(false);
					_ragdollHelper.SetVelocityToAll(impactForce.Force);
				}

				if(playSFX)
				{
					ImpactSound(impactForce.Force.magnitude);
				}

				DetermineImpactDirection(impactForce.Force);
				
				// do a small time scale
				TimeScaleManager.Instance.SetTimeScale(1f, AvatarControllerData.SlowMotionFactor, AvatarControllerData.SlowMotionInDuration, SlowMotionInDone);
				
				GameObject go = _hitVFX.gameObject;
				
				if (!go.activeSelf && playVFX)
				{
					go.SetActive(true);
					
					// The effect is placed one unit from the torso toward the camera.
					Vector3 dirChar = (CameraManager.Instance.CameraPosition - _torsoTransform.position).normalized;
					_hitVFX.transform.position = _torsoTransform.position + dirChar;
					_hitVFX.Play(true);
					
					TransitionToWipeoutCamera();
				}
			}
		}
	}

	public void ImpactSound(float magnitude)
	{
		// This check makes it possible to temporize sounds while hitting walls. The animations tend to snap on the desired wall,
		// thus a lot of hits are thrown in a very short amount of time, which is psychophysically not acceptable
		if ( _cooldownImpactSound <= 0f )
		{
			_cooldownImpactSound = 0.45f;

			// Up to SmallImpactForce plays the small sound, up to MediumImpactForce the middle
			// one, and anything above the large one.
			if (magnitude <= AvatarControllerData.SmallImpactForce)
			{
				SellariaAudioManager.PlayEvent("AudioObjectEvent_Impact_Small");
			}
			else if (magnitude <= AvatarControllerData.MediumImpactForce)
			{
				SellariaAudioManager.PlayEvent("AudioObjectEvent_Impact_Middle");
			}
			else
			{
				SellariaAudioManager.PlayEvent("AudioObjectEvent_Impact_Large");
			}

		}
	}
	
	/// <summary>
	/// The larger of the absolute x and z picks the axis, and ties go to z. Negative x means from
	/// the front, so (-3, 0, 1) gives FromFront, and a force of (0, 0, 0) gives FromRight.
	/// </summary>
	private void DetermineImpactDirection(Vector3 force)
	{
		Vector3 forceImpact = force;
		_lastImpactInformation.Direction = ImpactInformation.HitDirection.None;
		if (Mathf.Abs(forceImpact.x) > Mathf.Abs(forceImpact.z))
		{
			if (forceImpact.x < 0)
			{
				_lastImpactInformation.Direction = ImpactInformation.HitDirection.FromFront;
			}
			else
			{
				_lastImpactInformation.Direction = ImpactInformation.HitDirection.FromBehind;
			}
		}
		else
		{
			if (forceImpact.z < 0)
			{
				_lastImpactInformation.Direction = ImpactInformation.HitDirection.FromLeft;
			}
			else
			{
				_lastImpactInformation.Direction = ImpactInformation.HitDirection.FromRight;
			}
		}
	}
	
	private void TransitionToWipeoutCamera()
	{
		CameraManager.Instance.TransitionTo(
			CameraManager.CameraType.WipeoutCamera,
			AvatarControllerData.WipeoutCameraTransitionTime,
			_lastImpactInformation,
			false);
	}
	
	private void SlowMotionInDone()
	{
		GameManager.Instance.TimedCallbackService.AddNewTimedCallback(SlowMotionDone, AvatarControllerData.SlowMotionDuration, false, false);
	}
	
	private void SlowMotionDone()
	{
		TimeScaleManager.Instance.SetTimeScale(AvatarControllerData.SlowMotionFactor, 1f, AvatarControllerData.SlowMotionOutDuration, null);
	}

	/// <summary>
	/// Environment triggers update the rotation target and floor. Platforms also make the root
	/// rigidbody kinematic unless the avatar is ragdolled.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{	
		if (other.gameObject.layer == EnvironmentLayer)
		{
			SetWantedZPositionAndRotation(other);
			SetFloor(other);
		}
	}
	
	private void SetWantedZPositionAndRotation(Collider other)
	{
		if (IsPlatform(other))
		{
			SetWantedRotationFromTag(other);
			if (!IsRagdolled)
			{
				rigidbody.isKinematic = true;
			}
		}
	}

	public void SetWantedRotationAsPlatform()
	{
		// Does nothing after the course ends, so the end-of-course facing stays.
		if (!_courseEnded)
		{
			_wantedRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
		}
	} 
	
	public void SetWantedRotationFromTag(Component component) 
	{
		if (!_courseEnded)
		{
			// Flat platforms restore yaw 90, while slopes tilt the pitch by 25 degrees only while
			// the avatar is ragdolled.
			if (component.CompareTag ("Platform"))
			{
				_wantedRotation = Quaternion.Euler (new Vector3 (0f, 90f, 0f));
			}
			if (IsRagdolled)
			{
				if (component.CompareTag ("PlatformDown"))
				{
					_wantedRotation = Quaternion.Euler (new Vector3 (25f, 90f, 0f));
				}
				else if (component.CompareTag ("PlatformUp"))
				{
					_wantedRotation = Quaternion.Euler (new Vector3 (-25f, 90f, 0f));
				}
			}
		}
	}
	
	public void SetFloor(Component other)
	{
		// Only the three platform tags count as floor, and landing on one drops any
		// moving-platform parent.
		if (IsPlatform(other))
		{
			Floor = other.gameObject;
			_cachedTransform.parent = null;
		}
	}
	
	private bool IsPlatform(Component component)
	{
		return component.CompareTag ("Platform") || component.CompareTag ("PlatformUp") || component.CompareTag ("PlatformDown");
	}
	
	public Transform GetBodyPartTransform(RagdollHelper.BodyPartName bodyPart)
	{
		return _ragdollHelper.GetBodyPartTransform(bodyPart);
	}
	
	/// <summary>
	/// Restores the standing capsule along y, centred at 0.81, and re-enables it.
	/// </summary>
	public void ResetCapsuleCollider()
	{
		_capsuleCollider.direction = (int)AvatarController.CapsuleColliderDirection.yAxis;
		_capsuleCollider.center = new Vector3(Vector3.zero.x, 0.81f, Vector3.zero.z);
		_capsuleCollider.enabled = true;
	}

	/// <summary>
	/// Runs its own ground probe into a local hit, so the shared buffer is left alone. The result
	/// is an empty string when nothing is under the avatar.
	/// </summary>
	public string GetCurrentTag()
	{
		string tag = "";

		bool grounded;
		RaycastHit hitInfo = new RaycastHit();
		
		if(IsRagdolled)
		{
			grounded = CalculateRagdollGroundHit(ref hitInfo);
		}
		else
		{
			grounded = CalculateNotRagdollHitSomething(ref hitInfo, Vector3.down);
		}

		if(grounded)
		{
			if (hitInfo.transform != null)
			{
				tag = hitInfo.transform.gameObject.tag;
			}
		}

		return tag;
	}

	public float GetPlatformFriction()
	{
		// Any tag other than the two slopes, including the empty one, gets PlatformFriction.
		string tag = GetCurrentTag();

		float toReturn = AvatarControllerData.PlatformFriction;
		
		switch(tag)
		{
		case "PlatformUp":
			toReturn = AvatarControllerData.PlatformUpFriction;
			break;
		case "PlatformDown":
			toReturn = AvatarControllerData.PlatformDownFriction;
			break;
		}
		return toReturn;
	}

	/// <summary>
	/// The zone width is the screen width times ScreenSpacePercentage. At 1920 pixels and 0.3 that
	/// is 576, so a right-handed player's movement zone starts at x 1344 and the action zone covers
	/// the left edge. Without swipe input, the action zone is a button zone that the HUD controls
	/// also keep.
	/// </summary>
	public void InitTouchZones()
	{
		TouchZoneHandedness handedness = UserPreferencesManager.Instance.TouchZoneHandedness;
		float widthTouchZone = Screen.width * AvatarControllerData.ScreenSpacePercentage;

		HUDControls hudControls = GameManager.Instance.UIManager.HUD.GetComponent<HUDControls>();
		bool isSwipeInput = UserPreferencesManager.Instance.UsingSwipeControls;

		if (isSwipeInput)
		{
			if (handedness == TouchZoneHandedness.RightHanded)
			{
				AvatarControllerData.LeftTouchableZone = new TouchZone(Screen.width - widthTouchZone, 0, widthTouchZone, Screen.height);
				AvatarControllerData.RightTouchableZone = new TouchZone(0, 0, widthTouchZone, Screen.height);
			}
			else 
			{
				AvatarControllerData.LeftTouchableZone = new TouchZone(0, 0, widthTouchZone, Screen.height);
				AvatarControllerData.RightTouchableZone = new TouchZone(Screen.width - widthTouchZone, 0, widthTouchZone, Screen.height);
			}
		}
		else
		{
			if (handedness == TouchZoneHandedness.RightHanded)
			{
				AvatarControllerData.LeftTouchableZone = new TouchZone(Screen.width - widthTouchZone, 0, widthTouchZone, Screen.height);
				CreateControlsButtons(hudControls, handedness, 0, 0, widthTouchZone, Screen.height);
			}
			else 
			{
				AvatarControllerData.LeftTouchableZone = new TouchZone(0, 0, widthTouchZone, Screen.height);
				CreateControlsButtons(hudControls, handedness, Screen.width - widthTouchZone, 0, widthTouchZone, Screen.height);
			}
		}

		hudControls.SetControlsButtonVisible(!isSwipeInput);
	}

	/// <summary>
	/// The button zone becomes the action zone, so UpdateFromTouchableZone reads presses from these
	/// buttons.
	/// </summary>
	private void CreateControlsButtons(HUDControls hudControls, TouchZoneHandedness handedness, float rectLeft, float rectTop, float rectWidth, float rectHeight)
	{
		TouchZoneWithButtons touchZoneWithButtons = new TouchZoneWithButtons(rectLeft, rectTop, rectWidth, rectHeight);
		touchZoneWithButtons.SetJumpButton(hudControls.JumpButton.GetComponent<UIButton>());
		touchZoneWithButtons.SetSlideButton(hudControls.SlideButton.GetComponent<UIButton>());
		hudControls.SetToucheZone(touchZoneWithButtons);
		hudControls.SetHandness(handedness);
		AvatarControllerData.RightTouchableZone = touchZoneWithButtons;
	}

	/// <summary>
	/// Plays the strong trail and the activation burst. The callback switches to the weaker trail
	/// two seconds before the effect ends, so an EffectDuration of 10 switches at 8 seconds.
	/// </summary>
	public void PlayTrailSpeedboostVFX()
	{
		GameManager gm = GameManager.Instance;

		_currentTrailSpeedBoostVFX = _trailSpeedBoostVFX;

		_currentTrailSpeedBoostVFX.gameObject.SetActive(true);
		_currentTrailSpeedBoostVFX.transform.position = _torsoTransform.position;
		if ( !IsDazzed )
		{
			_currentTrailSpeedBoostVFX.Play();
		}
		_activateSpeedBoostVFX.gameObject.SetActive(true);
		_activateSpeedBoostVFX.transform.localScale = new Vector3(2f, 2f, 2f);
		_activateSpeedBoostVFX.transform.position = _torsoTransform.position;
		_activateSpeedBoostVFX.Play();

		// the [ -2 ] is to make sure that we stop the trail vfx before the character may loose its speedup
		gm.TimedCallbackService.AddNewTimedCallback(PlayWeakderTrailSpeedboostVFX, gm.ConsumableUI.EnergyDrinkItemTemplate.EffectDuration - 2, true, false );
	}

	/// <summary>
	/// Stops the current trail and switches to the weaker one, playing it unless dazed; Update
	/// resumes it after the daze.
	/// </summary>
	public void PlayWeakderTrailSpeedboostVFX()
	{
		if(_currentTrailSpeedBoostVFX != null)
		{
			_currentTrailSpeedBoostVFX.Stop();
		}

		_currentTrailSpeedBoostVFX = _weakerTrailSpeedBoostVFX;

		if(_currentTrailSpeedBoostVFX != null && !IsDazzed)
		{
			_currentTrailSpeedBoostVFX.Play();
			_currentTrailSpeedBoostVFX.gameObject.SetActive(true);
		}
	}
	
	public void StopTrailSpeedboostVFX()
	{
		if(_currentTrailSpeedBoostVFX)
		{
			_currentTrailSpeedBoostVFX.Stop();
		}
	}
	
	/// <summary>
	/// Takes an effect from the pool and plays it 0.1 above the feet.
	/// </summary>
	private void PlayFootStepSpeedboostVFX()
	{
		GameObject go = _stepSpeedBoostVFXPool.GetObject().gameObject;
		go.SetActive(true);
		go.transform.position = _cachedTransform.position + new Vector3(0f, 0.1f, 0f);
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		ps.Play();
	}
	
	// Called from animation event, when character is starting walking AND player is making character jump
	void AvatarFootStep(int footNumber)
	{
		if(_energyDrinkSpeedMutiplier > 1f)
		{
			PlayFootStepSpeedboostVFX();
		}
	}
	
	// Called from animation event, when character is about to landing AND player is making character jump
	void AvatarLand()
	{	
		if(_energyDrinkSpeedMutiplier > 1f)
		{
			PlayFootStepSpeedboostVFX();
		}
	}
	
	/// <summary>
	/// Steers the avatar toward the target x. Within arriveRadius it stops and sets
	/// CharacterAtCenter, which OnCourseEnded requires. The values passed to SetAvatarSpeed matter
	/// only for their sign and for how they compare with WalkMovementThreshold.
	/// </summary>
	public void CenterCharacter(Vector3 target)
	{
		float difX = target.x - _cachedTransform.position.x;
		if(System.Math.Abs(difX) < arriveRadius)
		{
			CharacterAtCenter = true;
			SetAvatarSpeed(0);
		}
		else if(difX > 0)
		{
			SetAvatarSpeed(mechanimRunningSpeed);
		}
		else 
		{
			SetAvatarSpeed(mechanimBackwardSpeed);
		}
	}
	
	public void TransitionFalling ()
	{
		IsFalling = true;
	}
	
	/// <summary>
	/// Replaces the velocity outright, either on the controller, where CurrentVelocity clamps it,
	/// or on every ragdoll part.
	/// </summary>
	public void InAirBrake(Vector3 newVelocity, bool applyToRagdoll)
	{
		if (!applyToRagdoll)
		{
			CurrentVelocity = newVelocity;
		}
		else 
		{
			_ragdollHelper.SetVelocityToAll(newVelocity);
		}
	}

	public void EnteringBigBallsArea()
	{
		_containsBigBalls = true;
	}

	/// <summary>
	/// The goal advances only when a big-ball area was entered and no wipeout on big balls has
	/// happened.
	/// </summary>
	public void ExitingBigBallsArea()
	{
		if ( _containsBigBalls && !_hasWipeoutOnBigBalls )
		{
			SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.CompleteBigBallsWithoutWipeoutXTimes, 1);
		}
	}
}
