/*
 * Plays a hit reaction on a character while this component is enabled, then hands control to
 * ragdoll physics. The component starts disabled, and Impact and HitObj must be set before it is
 * enabled. OnEnable classifies the hit by the dominant horizontal axis of the force and, from the
 * struck body parts, by height; it then plays the matching Animator state and seeds a velocity
 * from the force. Each LateUpdate blends the bones from the pose captured at enable toward the
 * animated pose, adds gravity, moves the avatar and sphere-casts from the head against the
 * environment. Contact with anything other than HitObj after 0.1 seconds calls StopAndDisable,
 * which passes the remaining velocity to the ragdoll.
 */
using UnityEngine;

/// <summary>
/// Pairs an avatar with the side it was hit from. Its HitDirection is a separate enum from
/// HitAnimationBehavior.HitDirection.
/// </summary>
public class ImpactInformation
{
    public enum HitDirection
    {
        None,
        FromLeft,
        FromRight,
        FromBehind,
        FromFront
    }

    public AvatarController Avatar;
    public HitDirection Direction;

    public ImpactInformation(AvatarController avatar, HitDirection hitDirection)
    {
        Avatar = avatar;
        Direction = hitDirection;
    }
}

public class HitAnimationBehavior : MonoBehaviour
{
    /// <summary>
    /// The order matches the indices assigned in Init; total is the array length.
    /// </summary>
    enum SkeletonParts
    {
        pelvis,
        hipL,
        hipR,
        torsoB,
        kneeL,
        kneeR,
        torsoC,
        footL,
        footR,
        neck,
        shoulderL,
        shoulderR,
        toeL,
        toeR,
        head,
        elbowL,
        elbowR,
        handL,
        handR,
        total
    }

    public enum HitHeight
    {
        High,
        Medium,
        Low
    }

    public enum HitDirection
    {
        Left,
        Front,
        Back,
        Right
    }


    /// <summary>
    /// Bone transforms, indexed by SkeletonParts.
    /// </summary>
    Transform[] _bonesTransform = new Transform[(int)SkeletonParts.total];
    /// <summary>
    /// World rotations captured at enable, used as the start pose of the blend.
    /// </summary>
    Quaternion[] _initialBonesRotation = new Quaternion[(int)SkeletonParts.total];

    private RagdollHelper _ragdollHelper;

    private AvatarController _avatar;

    private Animator _animator;

    // Smooth animation change behaviour
    public float BlendTime = 0.2f;
    private float _currentBlendTime;

    // Ragdoll velocity
    private Vector3 _velocity;

    /// <summary>
    /// Clamps each component's magnitude to MaxVelocity and keeps its sign. With MaxVelocity 10,
    /// the value (-15, 3, 0) is stored as (-10, 3, 0).
    /// </summary>
    public Vector3 Velocity
    {
        get { return _velocity; }
        set
        {
            _velocity.x = Mathf.Sign(value.x) * Mathf.Min(Mathf.Abs(value.x), _avatar.AvatarControllerData.MaxVelocity);
            _velocity.y = Mathf.Sign(value.y) * Mathf.Min(Mathf.Abs(value.y), _avatar.AvatarControllerData.MaxVelocity);
            _velocity.z = Mathf.Sign(value.z) * Mathf.Min(Mathf.Abs(value.z), _avatar.AvatarControllerData.MaxVelocity);
        }
    }

    private float _currentAnimTime;

    /// <summary>
    /// The last two local rotations of the pelvis and torso bones. They are refreshed every
    /// LateUpdate and used to extrapolate once the water loop starts.
    /// </summary>
    DoubleBuffer<Quaternion> pelvisRotation = new DoubleBuffer<Quaternion>();
    DoubleBuffer<Quaternion> torsoBRotation = new DoubleBuffer<Quaternion>();
    DoubleBuffer<Quaternion> torsoCRotation = new DoubleBuffer<Quaternion>();

    private HitHeight _hitHeight;
    private HitDirection _hitDirection;

    public AvatarController.ImpactForce Impact;
    public Transform HitObj;


    bool _waterLoopStarted = false;

    /// <summary>
    /// Disabled at once, so the reaction runs only after Impact is set and the component is enabled
    /// again.
    /// </summary>
    private void Awake()
    {
        Init();

        // Let's disable the hit anim until needed in FSM
        enabled = false;
    }

    private void Init()
    {
        _animator = GetComponent<Animator>();
        _avatar = GetComponent<AvatarController>();
        _ragdollHelper = GetComponent<RagdollHelper>();

        // Get all bones transform
        _bonesTransform[0] = transform.Find("joint_Char/joint_Pelvis");
        // Each bone is looked up under its parent's transform, so these lookups must run in this
        // order. Indices follow SkeletonParts.
        _bonesTransform[1] = _bonesTransform[0].Find("joint_HipLT");
        _bonesTransform[2] = _bonesTransform[0].Find("joint_HipRT");
        _bonesTransform[3] = _bonesTransform[0].Find("joint_TorsoB");
        _bonesTransform[4] = _bonesTransform[1].Find("joint_KneeLT");
        _bonesTransform[5] = _bonesTransform[2].Find("joint_KneeRT");
        _bonesTransform[6] = _bonesTransform[3].Find("joint_TorsoC");
        _bonesTransform[7] = _bonesTransform[4].Find("joint_FootLT");
        _bonesTransform[8] = _bonesTransform[5].Find("joint_FootRT");
        _bonesTransform[9] = _bonesTransform[6].Find("joint_Neck");
        _bonesTransform[10] = _bonesTransform[6].Find("joint_ShoulderLT");
        _bonesTransform[11] = _bonesTransform[6].Find("joint_ShoulderRT");
        _bonesTransform[12] = _bonesTransform[7].Find("joint_ToeLT");
        _bonesTransform[13] = _bonesTransform[8].Find("joint_ToeRT");
        _bonesTransform[14] = _bonesTransform[9].Find("joint_Head");
        _bonesTransform[15] = _bonesTransform[10].Find("joint_ElbowLT");
        _bonesTransform[16] = _bonesTransform[11].Find("joint_ElbowRT");
        _bonesTransform[17] = _bonesTransform[15].Find("joint_HandLT");
        _bonesTransform[18] = _bonesTransform[16].Find("joint_HandRT");

        for (int i = 0; i < _bonesTransform.Length; i++)
        {
            if (_bonesTransform[i] == null)
            {
                Logger.LogError("Missing tranform for : " + (SkeletonParts)i);
            }
        }
    }

    /// <summary>
    /// Starts at Medium. Head sets High and the listed leg parts set Low, and the last match in the
    /// list wins: [Head, LeftKnee] gives Low, but [LeftKnee, Head] gives High.
    /// </summary>
    private void DetermineHitHeight()
    {
        var list = Impact.BodyPartNameList;
        var count = list.Count;
        _hitHeight = HitHeight.Medium;
        for (int i = 0; i < count; i++)
        {
            if (list[i] == RagdollHelper.BodyPartName.Head)
            {
                _hitHeight = HitHeight.High;
                continue;
            }

            if (list[i] == RagdollHelper.BodyPartName.LeftKnee ||
                list[i] == RagdollHelper.BodyPartName.RightKnee ||
                list[i] == RagdollHelper.BodyPartName.LeftFoot ||
                list[i] == RagdollHelper.BodyPartName.RightFoot)
            {
                _hitHeight = HitHeight.Low;
            }
        }
    }

    /// <summary>
    /// Picks whichever axis of Impact.Force has the larger magnitude. On x, negative means Front
    /// and positive means Back; on z, negative means Left and positive means Right. Ties go to z,
    /// so (-3, 0, 1) gives Front and (2, 0, 2) gives Right.
    /// </summary>
    private void DetermineHitDirection()
    {
        var localvelocity = Impact.Force;
        if (Mathf.Abs(localvelocity.x) > Mathf.Abs(localvelocity.z))
        {
            if (localvelocity.x < 0)
            {
                _hitDirection = HitDirection.Front;
            }
            else
            {
                _hitDirection = HitDirection.Back;
            }
        }
        else
        {
            if (localvelocity.z < 0)
            {
                _hitDirection = HitDirection.Left;
            }
            else
            {
                _hitDirection = HitDirection.Right;
            }
        }
    }

    /// <summary>
    /// Side hits ignore height, while front and back hits choose among three states by height.
    /// Returns an Animator state hash.
    /// </summary>
    private int DetermineAnimationToPlay()
    {
        var ret = 0;
        if (_hitDirection == HitDirection.Left)
        {
            ret = AnimatorHashIds.HitLeft;
        }
        else if (_hitDirection == HitDirection.Right)
        {
            ret = AnimatorHashIds.HitRight;
        }
        else if (_hitDirection == HitDirection.Front)
        {
            if (_hitHeight == HitHeight.High)
            {
                ret = AnimatorHashIds.HitHighFront;
            }
            else if (_hitHeight == HitHeight.Medium)
            {
                ret = AnimatorHashIds.HitMiddleFront;
            }
            else
            {
                ret = AnimatorHashIds.HitLowFront;
            }
        }
        else
        {
            if (_hitHeight == HitHeight.High)
            {
                ret = AnimatorHashIds.HitHighBack;
            }
            else if (_hitHeight == HitHeight.Medium)
            {
                ret = AnimatorHashIds.HitMiddleBack;
            }
            else
            {
                ret = AnimatorHashIds.HitLowBack;
            }
        }

        return ret;
    }

    private void OnEnable()
    {
        for (int i = 0; i < _bonesTransform.Length; i++)
        {
            // World rotations are taken before the new animation plays, so the blend in LateUpdate
            // starts from the pose the character had when hit.
            _initialBonesRotation[i] = _bonesTransform[i].rotation;
        }

        _hitHeight = HitHeight.Medium;
        _hitDirection = HitDirection.Front;

        DetermineHitDirection();
        if (_hitDirection != HitDirection.Left || _hitDirection != HitDirection.Right)
        {
            DetermineHitHeight();
        }

        var animToPlay = DetermineAnimationToPlay();
        // Restarts the state from its beginning on layer 0, even if it is already playing.
        _animator.Play(animToPlay,0,0f);

        // Assigned to the field directly, so the Velocity setter's clamp does not apply here.
        _velocity = Impact.Force;

        /* When comming from left/Right, let's add some randomness for visual confort*/
        if (_hitDirection == HitDirection.Left || _hitDirection == HitDirection.Right)
        {
            var velocityMagnitude = Mathf.Abs(_velocity.z);
            // Only strong, purely sideways hits get a random forward/back component within the
            // configured angle, plus a random boost. For example, z = 8 and an angle of 10 degrees
            // give a maxOffset of about 1.41, and a 20 percent setting scales the whole velocity
            // by a factor between 1 and 1.2.
            if (velocityMagnitude > 4 && Mathf.Abs(_velocity.x) < 0.01f)
            {
                var maxOffset = velocityMagnitude*Mathf.Tan(Mathf.Deg2Rad * _avatar.AvatarControllerData.RandomAngleWhenHitFromSide);
                _velocity.x = UnityEngine.Random.Range(-maxOffset, maxOffset);
                _velocity *= UnityEngine.Random.Range(1, 1 + _avatar.AvatarControllerData.RandomPercentForceToAdd*0.01f);
            }
        }

        // Resetting the timers restarts the bone blend and the 0.1-second window during which
        // contacts push the avatar up instead of ending the reaction.
        _currentBlendTime = 0;
        _currentAnimTime = 0;
        _waterLoopStarted = false;
    }

    /// <summary>
    /// Guarded by enabled, so repeated calls hand the velocity to the ragdoll only once. Disabling
    /// the animator leaves the bones to ragdoll physics.
    /// </summary>
    public void StopAndDisable()
    {
        if (enabled)
        {
            _animator.enabled = false;
            _ragdollHelper.SetKinematic(false);
            _ragdollHelper.SetVelocityToAll(_velocity);
            _velocity = Vector3.zero;
            this.enabled = false;
        }
    }

    /// <summary>
    /// Turns on the torso extrapolation in LateUpdate until the next OnEnable.
    /// </summary>
    public void OnWaterLoopStart()
    {
        _waterLoopStarted = true;
    }


    private void LateUpdate()
    {
        // Once the avatar is wiped out, the animator is switched off and no blending or motion
        // runs.
        if (_avatar.IsWipedOut)
        {
            _animator.enabled = false;
            return;
        }

        if (_waterLoopStarted)
        {
            // Applies the rotation change from Back to Front once more on top of Front. This
            // continues the last frame-to-frame motion of the pelvis and torso instead of using
            // the animated pose.
            var hipsDiff = Quaternion.Inverse(pelvisRotation.Back) * pelvisRotation.Front;
            var torsoBDiff = Quaternion.Inverse(torsoBRotation.Back) * torsoBRotation.Front;
            var torsoCDiff = Quaternion.Inverse(torsoCRotation.Back) * torsoCRotation.Front;
            _bonesTransform[(int)SkeletonParts.pelvis].localRotation = pelvisRotation.Front * hipsDiff;
            _bonesTransform[(int)SkeletonParts.torsoB].localRotation = torsoBRotation.Front * torsoBDiff;
            _bonesTransform[(int)SkeletonParts.torsoC].localRotation = torsoCRotation.Front * torsoCDiff;
        }

        // Runs after any extrapolation, so Front records the rotations actually applied this frame
        // and the previous Front becomes Back.
        pelvisRotation.Swap();
        torsoBRotation.Swap();
        torsoCRotation.Swap();
        pelvisRotation.Front = _bonesTransform[(int)SkeletonParts.pelvis].localRotation;
        torsoBRotation.Front = _bonesTransform[(int)SkeletonParts.torsoB].localRotation;
        torsoCRotation.Front = _bonesTransform[(int)SkeletonParts.torsoC].localRotation;

        // Manage blend from the ragdoll
        _currentAnimTime += Time.deltaTime;
        // The blend weight rises from 0 to 1 over BlendTime. With BlendTime 0.2 and 0.05-second
        // frames it is 0.25, 0.5, 0.75, then 1; after that the animated pose is left untouched.
        if (_currentBlendTime < BlendTime)
        {
            _currentBlendTime += Time.deltaTime;

            var boneBlend = Mathf.Clamp01(_currentBlendTime/BlendTime);

            // Transmit hit reaction to character bone
            for (int i = 0; i < _bonesTransform.Length; i++)
            {
                _bonesTransform[i].rotation = Quaternion.Lerp(_initialBonesRotation[i], _bonesTransform[i].rotation, boneBlend);
            }
        }

        // Physic
        var localVelocity = _velocity;
        // Gravity is added to the vertical velocity each frame before the step is taken.
        localVelocity.y += _avatar.AvatarControllerData.Gravity*Time.deltaTime;

        var prevPos = _avatar.CachedTransform.position;

        var offset = localVelocity*Time.deltaTime;
        var newPos = prevPos + offset;

        var hit = false;
        var head = _ragdollHelper.GetBodyPartTransform(RagdollHelper.BodyPartName.Head).position;
        var hips = _ragdollHelper.GetBodyPartTransform(RagdollHelper.BodyPartName.Hips).position;
        // The cast starts at the head and runs along the direction of travel for twice the
        // head-to-hips distance. It uses the capsule's radius and tests the environment layer
        // only.
        var line = hips - head;
        var rayDistance = line.magnitude * 2.0f;
        RaycastHit hitInfo;
        if (rayDistance > 0)
        {
            if (Physics.SphereCast(head, _avatar.GetCapsuleCollider.radius, offset.normalized, out hitInfo, rayDistance, 1 << _avatar.EnvironmentLayer))
            {
                // Check that the collider isnt the one that initialized the hit
                if (hitInfo.transform != HitObj)
                {
                    hit = true;
                }
            }
        }

        // With no contact, the avatar moves by the full step and keeps the integrated velocity.
        if (!hit)
        {
            _avatar.CachedTransform.position = newPos;
            _velocity = localVelocity;
        }
        else
        {
            // If we hit something after the minimum time of animation, we abort every physic motion
            if (_currentAnimTime > 0.1f)
            {
                // The impact sound is played through the game manager's avatar controller with
                // argument 1, not through _avatar.
                StopAndDisable();
                GameManager.Instance.AvatarController.ImpactSound(1f);
            }
            else
            {
                // During the first 0.1 seconds, a contact instead lifts the avatar at 5 units per
                // second and sets the vertical velocity to 5, while keeping the horizontal step.
                newPos.y = _avatar.CachedTransform.position.y + 5*Time.deltaTime;
                _avatar.CachedTransform.position = newPos;
                localVelocity.y = 5f;
                _velocity = localVelocity;
            }
        }
    }
}
