/*
 * Turns a player's contact with a big ball into either a bounce or an obstacle hit. DoBounce only
 * records the avatar and the hit body parts, at most once until the next LateUpdate. LateUpdate
 * then runs ProcessBouncing and clears the flag. ProcessBouncing derives an angle from the
 * ball-to-player direction. Within the allowed angle it pushes the avatar and plays a jump;
 * otherwise it reports an impact, and in both cases the angle goes to the ball's animator.
 */
using System.Collections.Generic;
using UnityEngine;
using Math = System.Math;

public class BigBallsComponent : BouncerBaseComponent
{
	#region Fields
	/// <summary>
	/// Reset value for the animator's ReactionAngle each LateUpdate; it is larger than any angle
	/// ProcessBouncing can produce, since Atan stays within ±90 degrees.
	/// </summary>
	private const float BOUCING_LIMIT = 361.0f;
	private Animator _animator;
	public float AllowedBounceBackAngle = 60.0f;
	public float BounceVerticalDamping = 1.0f;
	public float BounceHorizontalDamping = 1.0f;
	public float MinBoucingForceNeeded = 5.0f;
	public float MinBouncingVelocity = 1.0f;
	public float MaxBouncingVelocity = 1.0f;

	private AvatarController  _avatarController;
	private List<RagdollHelper.BodyPartName>	_bodyPartNameList;
	
	#endregion
	
	#region Properties
	private bool IsBounceTriggered
	{
		get;
		set;
	}
	private float ReactionAngle
	{
		get { return (_animator != null) ? _animator.GetFloat("ReactionAngle") : 0.0f; }
		set
		{
			if (_animator != null)
			{
				_animator.SetFloat("ReactionAngle", value);
			}
		}
	}
	#endregion
	
	protected override void Awake()
	{
		base.Awake();
		_animator = gameObject.GetComponentInChildren<Animator>();
		ReactionAngle = BOUCING_LIMIT;
		IsBounceTriggered = false;
	}

	private void LateUpdate ()
	{
		// The reset comes before processing, so the animator parameter holds a real angle only in
		// the frame a bounce is processed.
		ReactionAngle = BOUCING_LIMIT;
		
		if(IsBounceTriggered)
		{
			ProcessBouncing();
			IsBounceTriggered = false;
		}
	}
	
	public override void		DoBounce(AvatarController avatarController, List<RagdollHelper.BodyPartName> bodyPartNameList)
	{
		// A second contact in the same frame is dropped, so the first caller's avatar and body
		// parts are used.
		if (IsBounceTriggered == false)
		{
			var jumpData = avatarController.GetJumpData();
			
			if(!jumpData.JumpRequested
			   && jumpData.JumpedOnBigBall == null)
			{
				_avatarController = avatarController;
				_bodyPartNameList = bodyPartNameList;
				IsBounceTriggered = true;
			}
		}
	}
	
	private void ProcessBouncing()
	{
		if(!IsBounceTriggered)
		{
			return;
		}
		
		if(_avatarController != null)
		{
			Vector3 playerPosition = _avatarController.CachedTransform.position;
			Vector3 ballPosition = _cachedTransform.position;
			
			Vector3 direction = playerPosition - ballPosition;
			direction.z = 0.0f;
			direction.Normalize();
			
			// Example: direction (-0.6, 0.8) has y > x, so Atan(-0.6/0.8) gives -36.87 degrees.
			// That is within the default ±60, so the avatar bounces, and below -23, so the
			// backward animation plays.
			float reactionAngle = (float)Math.Atan((direction.y <= direction.x) ? (direction.y / direction.x) : (direction.x / direction.y));
			reactionAngle *= Mathf.Rad2Deg;
			
			
			
			float velocityNorm = _avatarController.CurrentVelocity.magnitude;
			
			// Slow contacts still push with at least speed 5 before damping.
			if(velocityNorm < 5.0f)
			{
				velocityNorm = 5.0f;
			}
			
			Vector3 bcPushForce = new Vector3(direction.x * velocityNorm * BounceHorizontalDamping, direction.y * velocityNorm * BounceVerticalDamping, 0.0f);
			float vectorLength = bcPushForce.magnitude;
			// Rescales the push into the Min/Max range while keeping its direction; with default
			// dampings and the default Max of 1, a 5-unit push is cut to length 1.
			if (vectorLength > MaxBouncingVelocity) 
			{
				float faktor = MaxBouncingVelocity / vectorLength;
				bcPushForce = new Vector3(bcPushForce.x * faktor, bcPushForce.y * faktor, 0.0f);
			}
			else if (vectorLength < MinBouncingVelocity)
			{
				float faktor = MinBouncingVelocity / vectorLength;
				bcPushForce = new Vector3(bcPushForce.x * faktor, bcPushForce.y * faktor, 0.0f);
			}
			
			ReactionAngle = reactionAngle;
			
			if(reactionAngle <= AllowedBounceBackAngle && reactionAngle >= -AllowedBounceBackAngle)
			{
				// When _animator is missing, ReactionAngle reads back 0, so the center animation
				// plays whatever the real angle was.
				_avatarController.SetJumpData(true, true, bcPushForce, new AvatarController.JumpOnBigBallData(true, ReactionAngle), false);
				_avatarController.CurrentVelocity = bcPushForce;
				_avatarController.IsOnGround = false;
				_avatarController.IsFalling = false;
				
				if(ReactionAngle < -23.0f)
				{
					_avatarController.Animator.Play (AnimatorHashIds.BigBallJumpBackward);
				}
				else if(ReactionAngle > 23.0f)
				{
					_avatarController.Animator.Play (AnimatorHashIds.BigBallJumpFoward);
				}
				else
				{
					_avatarController.Animator.Play (AnimatorHashIds.BigBallJumpCenter);
				}
				
				PlayAudioOnBounce();
			}
			else
			{
				_avatarController.OnContactWithObstacle(new AvatarController.ImpactForce(_bodyPartNameList, bcPushForce), null, true, true);
			}
			
			_avatarController = null;
			_bodyPartNameList = null;
		}
	}
}
