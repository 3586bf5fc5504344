/*
 * Switches a humanoid between Animator control and a physics ragdoll, then blends it back and
 * plays a get-up clip. LateUpdate maps the thirteen BodyPartName bones once the Animator is
 * enabled, and it relies on Start having already cached the Animator and AvatarController. Setting
 * IsRagDolled to false snapshots every child transform, picks a get-up clip from the hip
 * orientation and enters blendToAnim. LateUpdate then shifts the root under the ragdolled hips and
 * slerps each part from the snapshot toward the animated pose until the state returns to animated.
 * Listeners hear every state change, and the remaining methods push forces and velocities into the
 * mapped bones' rigidbodies.
 */
using System.Collections.Generic;
using UnityEngine;


public class RagdollHelper : MonoBehaviour {

    /// <summary>
    /// The values double as indices into _mappedBodyParts, so the order must stay in step with its
    /// 13 slots.
    /// </summary>
    public enum BodyPartName {
        LeftHips,
        LeftKnee,
        LeftFoot,
        RightHips,
        RightKnee,
        RightFoot,
        LeftArm,
        LeftElbow,
        RightArm,
        RightElbow,
        Hips,
        MiddleSpine,
        Head
    }

    public enum RagdollState {
        animated,   //Mecanim is fully in control
        ragdolled,  //Mecanim turned off, all rigid bodies blending to full ragdoll
        blendToAnim  //Mecanim in control, but LateUpdate() is used to partially blend in the last ragdolled pose
    }

    /// <summary>
    /// Takes no arguments; listeners read the new state through GetState or IsRagDolled.
    /// </summary>
    public delegate void OnRagdollModeChanged();

    private RagdollState _state = RagdollState.animated;
    //Declare a class that will hold useful information for each body part
    public class BodyPart {
        public Transform BodyTransform;                 //Transform of the body part
        public Vector3 StoredPosition;                  //Position at the time of ragdolling
        public Quaternion StoredRotation;               //Rotation at the time of ragdolling
    }

    /// <summary>
    /// These are captured when leaving ragdoll; _ragdolledFeetPosition is the midpoint of both
    /// feet, and the hip value anchors the root during the transition window.
    /// </summary>
    private Vector3 _ragdolledHipPosition, _ragdolledHeadPosition, _ragdolledFeetPosition; //Ragdolled positions of the avatar
    private float _ragdollToMecanimBlendTime = 0.5f;    //How long do we blend when transitioning from ragdolled to animated
    public bool IsBodyMapped { get; set; }
    private Animator _animator;
    /// <summary>
    /// Indexed by (int)BodyPartName; every slot stays null until MapBodyParts runs.
    /// </summary>
    private Transform[] _mappedBodyParts = new Transform[13];

    private AvatarController _avatar;

	public RagdollState GetState()
	{
		return _state;
	}

	/// <summary>
	/// Reads true in both ragdolled and blendToAnim. Setting true acts only from animated, and
	/// setting false acts only from ragdolled, so repeated or out-of-order sets change nothing and
	/// fire no event.
	/// </summary>
	public bool IsRagDolled {

		get { return ( _state != RagdollState.animated );}

		set {
				//Trying to set the ragdoll state
				if (value) {
						//Only switch to full ragdoll if the model is animated
						if (_state == RagdollState.animated) {
								//disable capsule collider
								_avatar.GetCapsuleCollider.enabled = false;

								//Put the model in ragdoll mode by switching off the animator and letting physics take over
								_state = RagdollState.ragdolled;

								// fire event
								if( _onRagdollModeChangedListener != null ) {
										_onRagdollModeChangedListener();
								}
						}
				} else {
						if (_state == RagdollState.ragdolled) {
								//Enable capsule collider
								_avatar.GetCapsuleCollider.enabled = true;

								//Put the model to animated state
								SetKinematic( true );

								//Remember when the ragdolling ended, the mecanim will need some time to take over
								_ragdollingEndTime = Time.time;

								//Re-enable the animator
								_animator.enabled = true;

								//Set the blendToAnim state
								_state = RagdollState.blendToAnim;

								//Store the state of all Transforms
								BodyPart bodyPart;
								// The Animator was enabled above but has not evaluated within this
								// call, so these are still the ragdolled poses that LateUpdate
								// blends from.
								int nimb = _bodyParts.Count;
								for (int i = 0; i < nimb; i++) {
										bodyPart = _bodyParts[i];
										bodyPart.StoredRotation = bodyPart.BodyTransform.rotation;
										bodyPart.StoredPosition = bodyPart.BodyTransform.position;
								}

								// The midpoint of both feet; for example, feet at (0,0,1) and
								// (0,0,-1) give (0,0,0).
								_ragdolledFeetPosition = 0.5f * (_mappedBodyParts[(int)BodyPartName.LeftFoot].position +
										_mappedBodyParts[(int)BodyPartName.RightFoot].position);

								_ragdolledHeadPosition = _mappedBodyParts[(int)BodyPartName.Head].position;
								_ragdolledHipPosition = _mappedBodyParts[(int)BodyPartName.Hips].position;

								// fire event
								if( _onRagdollModeChangedListener != null ) {
										_onRagdollModeChangedListener();
								}

								// Chooses the clip from the sign of the y component of the hip's
								// forward × up: a negative value plays GetUpFromBack, and zero or
								// positive plays GetUpFromBelly.
								var _hip = _mappedBodyParts[(int)BodyPartName.Hips];
								Vector3 _up = _hip.up;
								Vector3 _faceForward = _hip.forward;
								Vector3 _cross = Vector3.Cross(_faceForward, _up);

								if( _cross.y < 0 ){
										_animator.Play( AnimatorHashIds.GetUpFromBack );
								} else {
										_animator.Play( AnimatorHashIds.GetUpFromBelly );
								}
						}
				}
		}
	}

  /// <summary>
  /// Returns straight to animated from any state with no pose snapshot and no get-up clip, so
  /// LateUpdate does no blending afterwards.
  /// </summary>
  public void ForceNotRagdolledNoGetup(){

      //Put the model to animated state
      SetKinematic( true ); //Set all rigibodies to kinematic

      //Remember when the ragdolling ended, the mecanim will need some time to take over
      _ragdollingEndTime = Time.time;

      //Re-enable the animator
      _animator.enabled = true;

      //Set the state to animated.
      _state = RagdollState.animated;

      // fire event
      if( _onRagdollModeChangedListener != null ) {
          _onRagdollModeChangedListener();
      }
  }

	private void DebugShowPartTransform( Transform bodyTransform ) {

			Vector3 _pos = bodyTransform.localPosition;

			Vector3 applyXOffset = Vector3.zero;
			applyXOffset.x = bodyTransform.localPosition.x + 2;

			Vector3 applyYOffset = Vector3.zero;
			applyYOffset.y = bodyTransform.localPosition.y + 2;

			Vector3 applyZOffset = Vector3.zero;
			applyZOffset.z = bodyTransform.localPosition.z + 2;

			Logger.DrawLine( bodyTransform.TransformPoint( _pos ), bodyTransform.TransformPoint( _pos +  applyXOffset ), Color.red );
			Logger.DrawLine( bodyTransform.TransformPoint( _pos ), bodyTransform.TransformPoint( _pos +  applyYOffset ), Color.yellow );
			Logger.DrawLine( bodyTransform.TransformPoint( _pos ), bodyTransform.TransformPoint( _pos +  applyZOffset ), Color.blue );
	}

	/// <summary>
	/// Covers every Rigidbody under this object, the root included, except the AvatarController
	/// capsule's body. Kinematic bones also become triggers so they stop colliding, and turning
	/// kinematic off wakes each body so it simulates at once.
	/// </summary>
	public void SetKinematic(bool newValue) {
			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();

			Rigidbody ignoreCapsule = null;

			if (_avatar != null) {
					ignoreCapsule = _avatar.GetCapsuleCollider.rigidbody;
			}

			for (int i = 0; i < bodies.Length; i += 1) {
					Rigidbody rb = bodies[i];

					if (rb != ignoreCapsule) {
							rb.isKinematic = newValue;
							rb.collider.isTrigger = newValue;

							if( !newValue ) {
									rb.WakeUp ();
							}
					}
			}
	}

	private float _mecanimToGetUpTransitionTime = 0.05f;       //How long to wait for mecanim to get in the improvement
	private float _ragdollingEndTime = -100;        //Timestamp for when the blending started

	/// <summary>
	/// Holds one entry per child transform gathered in Start, this object's own transform included,
	/// and keeps the poses snapshotted when leaving ragdoll.
	/// </summary>
	private List<BodyPart> _bodyParts = new List<BodyPart>();

	/// <summary>
	/// The delegate is multicast, so adding the same listener twice makes it fire twice.
	/// </summary>
	public void AddRagdollModeChangedListener( OnRagdollModeChanged listener ) {
			_onRagdollModeChangedListener += listener;
	}

	public void RemoveRagdollModeChangedListener( OnRagdollModeChanged listener ) {
			_onRagdollModeChangedListener -= listener;
	}


	private OnRagdollModeChanged _onRagdollModeChangedListener;
	//Initialize the ragdoll
	private void Awake() {

			_onRagdollModeChangedListener = null;

			//Clear the array and start over
			for (int i = 0; i < _mappedBodyParts.Length; i++) {
					_mappedBodyParts[ i ] = null;
			}

			//Mark the model as not being initialized
			IsBodyMapped = false;
	}

	/// <summary>
	/// Start runs before the first LateUpdate, so _animator and _avatar are set by the time
	/// MapBodyParts needs them.
	/// </summary>
	private void Start() {
			//Make sure all rigidbodies are marked as kinematic
			SetKinematic( true );

			//Store the Transform for every body part
			Transform[] allChildTransforms = GetComponentsInChildren<Transform>();
			foreach (Transform bodyTransform in allChildTransforms)
			{
					BodyPart bodyPart = new BodyPart();
					bodyPart.BodyTransform = bodyTransform;
											
					_bodyParts.Add( bodyPart );
			}

			_animator = GetComponent<Animator>();
			_avatar = GetComponent<AvatarController>();
	}

	/// <summary>
	/// Does nothing while the Animator is disabled, so LateUpdate retries every frame. It makes the
	/// avatar body kinematic and the capsule a trigger, then looks up each humanoid bone and tags
	/// its GameObject with the part name; Unity rejects tags that are not defined in the project.
	/// </summary>
	private void MapBodyParts() {
			if( _animator.enabled ) {

					_avatar.rigidbody.isKinematic = true;
					_avatar.GetCapsuleCollider.isTrigger = true;

					//Head
					_mappedBodyParts[ (int)BodyPartName.Head ] = _animator.GetBoneTransform(HumanBodyBones.Head);
					_mappedBodyParts[ (int)BodyPartName.Head ].gameObject.tag = "Head";

					_mappedBodyParts[ (int)BodyPartName.MiddleSpine ] = _animator.GetBoneTransform(HumanBodyBones.Spine);
					_mappedBodyParts[ (int)BodyPartName.MiddleSpine ].gameObject.tag = "MiddleSpine";

					//Main body
					//Arms
					_mappedBodyParts[ (int)BodyPartName.LeftArm ] = _animator.GetBoneTransform(HumanBodyBones.LeftUpperArm);
					_mappedBodyParts[ (int)BodyPartName.LeftArm ].gameObject.tag = "LeftArm";

					_mappedBodyParts[ (int)BodyPartName.LeftElbow ] = _animator.GetBoneTransform(HumanBodyBones.LeftLowerArm);
					_mappedBodyParts[ (int)BodyPartName.LeftElbow ].gameObject.tag = "LeftElbow";

					_mappedBodyParts[ (int)BodyPartName.RightArm ] = _animator.GetBoneTransform(HumanBodyBones.RightUpperArm);
					_mappedBodyParts[ (int)BodyPartName.RightArm ].gameObject.tag = "RightArm";

					_mappedBodyParts[ (int)BodyPartName.RightElbow ] = _animator.GetBoneTransform(HumanBodyBones.RightLowerArm);
					_mappedBodyParts[ (int)BodyPartName.RightElbow ].gameObject.tag = "RightElbow";

					_mappedBodyParts[ (int)BodyPartName.Hips ] = _animator.GetBoneTransform(HumanBodyBones.Hips);
					_mappedBodyParts[ (int)BodyPartName.Hips ].gameObject.tag = "Hips";

					//Legs
					_mappedBodyParts[ (int)BodyPartName.LeftHips ] = _animator.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
					_mappedBodyParts[ (int)BodyPartName.LeftHips ].gameObject.tag = "LeftHips";

					_mappedBodyParts[ (int)BodyPartName.LeftKnee ] = _animator.GetBoneTransform(HumanBodyBones.LeftLowerLeg);
					_mappedBodyParts[ (int)BodyPartName.LeftKnee ].gameObject.tag = "LeftKnee";

					_mappedBodyParts[ (int)BodyPartName.LeftFoot ] = _animator.GetBoneTransform(HumanBodyBones.LeftFoot);
					_mappedBodyParts[ (int)BodyPartName.LeftFoot ].gameObject.tag = "LeftFoot";

					_mappedBodyParts[ (int)BodyPartName.RightHips ] = _animator.GetBoneTransform(HumanBodyBones.RightUpperLeg);
					_mappedBodyParts[ (int)BodyPartName.RightHips ].gameObject.tag = "RightHips";

					_mappedBodyParts[ (int)BodyPartName.RightKnee ] = _animator.GetBoneTransform(HumanBodyBones.RightLowerLeg);
					_mappedBodyParts[ (int)BodyPartName.RightKnee ].gameObject.tag = "RightKnee";

					_mappedBodyParts[ (int)BodyPartName.RightFoot ] = _animator.GetBoneTransform(HumanBodyBones.RightFoot);
					_mappedBodyParts[ (int)BodyPartName.RightFoot ].gameObject.tag = "RightFoot";

					// Logs only the first missing bone and stops scanning; IsBodyMapped is still
					// set below.
					foreach( Transform t in _mappedBodyParts ) {
							if( t == null ) {
									Logger.LogError( "A part is null!" );
									Logger.LogError( "Check if the model is an humanoid: Model ref -> Rig -> Humanoid");
									Logger.LogError( "Then check if all parts are mapped at the right joint in Configure..." );
				
									break;
							}
					}

					SetKinematic( true );

					IsBodyMapped = true;
			}
	}

	private void LateUpdate()
	{
			// Nothing else runs until mapping has happened, because the indexing below needs
			// filled slots.
			if( !IsBodyMapped ) {
					MapBodyParts();
					return;
			}

			// Nothing below runs while the avatar reports IsWipedOut, and that includes the blend.
			if( _avatar.IsWipedOut ) {
					return;
			}

			// Both get-up bools are cleared every frame, because the IsRagDolled setter starts
			// those clips with Animator.Play.
			_animator.SetBool("GetUpFromBelly", false);
			_animator.SetBool("GetUpFromBack", false);

			//Blending from ragdoll back to animated
			if (_state == RagdollState.blendToAnim)
			{
					// For the first 0.05 s after ragdolling ends, the root moves each frame by the
					// gap between the stored and current hip positions. This makes the animated
					// hips land where the ragdoll lay instead of snapping back to the old root.
					if (Time.time <= _ragdollingEndTime + _mecanimToGetUpTransitionTime) {
							//If we are waiting for Mecanim to kick in, save the delta
							Vector3 posDelta = _ragdolledHipPosition - _mappedBodyParts[(int)BodyPartName.Hips].position;

							Vector3 newRootPosition = transform.position + posDelta;


							//Shoot a ray to check if the new position will be inside the ground + offset

							RaycastHit[] cast = Physics.RaycastAll(new Ray(newRootPosition, Vector3.down));

							// Hits on this character's own colliders are skipped; y never ends
							// below the hit point of any other collider beneath the new root.
							foreach(RaycastHit hit in cast){
									if( !hit.transform.IsChildOf( transform ) ){
											newRootPosition.y = Mathf.Max(newRootPosition.y, hit.point.y);
									}
							}

							//Apply the adjusted position
							transform.position = newRootPosition;



							// Figure out the flat direction of the head/hip to the feet
							Vector3 headFeetDir = (_ragdolledHeadPosition - _ragdolledFeetPosition);

							headFeetDir.y = 0;
							Vector3 currentFeetPosition = 0.5f * (_mappedBodyParts[(int)BodyPartName.LeftFoot].position + _mappedBodyParts[(int)BodyPartName.RightFoot].position);;


							// Figure out the flat direction of the head/hip to the feet
							Vector3 currentHeadFeetDir = (_mappedBodyParts[(int)BodyPartName.Head].position - currentFeetPosition);
							currentHeadFeetDir.y = 0;

					}
					//If the ragdoll is still moving, lerp the remaining bodyParts
					float currentBlendAmount = (1.0f - ((Time.time - _ragdollingEndTime) - _mecanimToGetUpTransitionTime) / _ragdollToMecanimBlendTime);
					currentBlendAmount = Mathf.Clamp01( currentBlendAmount );

					BodyPart bodyPart;
					int nimb = _bodyParts.Count;
					for (int i = 0; i < nimb; i++) {
							bodyPart = _bodyParts[i];

							// The root is skipped. Only the hips get a blended position; the other
							// parts blend rotation only and follow their parents through the
							// hierarchy.
							if (bodyPart.BodyTransform != transform) {

									if( bodyPart.BodyTransform == _mappedBodyParts[(int)BodyPartName.Hips ]) {
											bodyPart.BodyTransform.position = Vector3.Lerp( bodyPart.BodyTransform.position, bodyPart.StoredPosition, currentBlendAmount);
									}
				
									bodyPart.BodyTransform.rotation = Quaternion.Slerp(bodyPart.BodyTransform.rotation, bodyPart.StoredRotation, currentBlendAmount);

							}
					}

					if (currentBlendAmount == 0) {
							_state = RagdollState.animated;
					}
			}
	}

	/// <summary>
	/// VelocityChange adds Force straight to each listed part's velocity and ignores mass, so a
	/// part listed twice receives it twice.
	/// </summary>
	public void ApplyForceToPart( AvatarController.ImpactForce impactForce ) {

			List<BodyPartName> impactedParts = impactForce.BodyPartNameList; 

			for( int i = 0, length = impactedParts.Count; i < length; i++ ) {
					BodyPartName bodyPartName = impactedParts[i];

					if( _mappedBodyParts[ (int)bodyPartName ].rigidbody != null ) {
							_mappedBodyParts[ (int)bodyPartName ].rigidbody.AddForce( impactForce.Force, ForceMode.VelocityChange );
					}
			}
	}

	public void ApplyForceToAll( Vector3 impactForce ) {
			for( int i = 0, length = _mappedBodyParts.Length; i < length; i++ ) {
					Transform currentBody = _mappedBodyParts[ i ];

					if( currentBody.rigidbody != null ) {
							currentBody.rigidbody.AddForce( impactForce, ForceMode.VelocityChange );
					}
			}
	}

	/// <summary>
	/// Overwrites the velocity and wakes the body so that a sleeping part moves on this step.
	/// </summary>
	public void SetVelocityToPart( Vector3 inVelocity, BodyPartName inBodyPartName ) {
			Transform currentBody = _mappedBodyParts[ (int)inBodyPartName ]; 
					
			currentBody.rigidbody.velocity = inVelocity;
			currentBody.rigidbody.WakeUp();
	}

	public void SetVelocityToAll( Vector3 inVelocity ) {

			for( int i = 0; i < _mappedBodyParts.Length; i++ ) {
					Transform currentBody = _mappedBodyParts[ i ];

					// Skips parts without a Rigidbody and kinematic ones.
					if( currentBody.rigidbody != null && !currentBody.rigidbody.isKinematic ) {
							currentBody.rigidbody.velocity = inVelocity;
							currentBody.rigidbody.WakeUp();
					}
			}
	}


	public Transform GetBodyPartTransform( BodyPartName bodyPart ) {
			return _mappedBodyParts[ (int)bodyPart ];
	}

	/// <summary>
	/// Draws from _bodyParts, which holds every child transform, so the result is null when the
	/// chosen transform has no Rigidbody.
	/// </summary>
	public Rigidbody GetRandomBodyPartRigidBody() {
			int index = Random.Range( 0, _bodyParts.Count - 1 );
			return _bodyParts[ index ].BodyTransform.rigidbody;
	}

	public Rigidbody GetBodyPartRigidBody( BodyPartName bodyPart ) {
			return _mappedBodyParts[ (int)bodyPart ].rigidbody;
	}
}
