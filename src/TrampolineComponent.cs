/*
 * Bounce pad that relaunches the avatar along the pad's up direction. DoBounce only stores the
 * avatar and raises the animator's Bounce flag. LateUpdate then sees the flag, clears it and runs
 * ProcessBouncing, which scales the launch speed by how close the avatar is to the pad's centre.
 */
using UnityEngine;

/// <summary>
/// Class for an obstacle which will propel the Avatar vertically
/// </summary>
public class TrampolineComponent : BouncerBaseComponent
{
    public float MinBouncingRatio = 0.6f;
    public float BounceDamping = 1.0f;
    public float MinBouncingVelocity = 1.0f;
    public float MaxBouncingVelocity = 1.0f;

    private float _halfLength;
    private Animator _animatorController;
    private AvatarController _avatarController;

    #region Properties
    private bool IsBounceTriggered
    {
        // Without an Animator the flag always reads false and setting it does nothing, so no
        // bounce is ever processed.
        get { return _animatorController != null ? _animatorController.GetBool("Bounce") : false; }
        set { if (_animatorController != null) _animatorController.SetBool("Bounce", value); }
    }
    #endregion

    #region Actions
    private void Start()
    {
        _halfLength = gameObject.GetComponentInChildren<BoxCollider>().size.x / 2;
        _animatorController = gameObject.GetComponentInChildren<Animator>();
    }

    private void LateUpdate()
    {
        if (IsBounceTriggered)
        {
            IsBounceTriggered = false;
            ProcessBouncing();
        }
    }

    //May need to do more than just a straight bounce in the future, so keeping the bodyPartName in case needed
    public override void DoBounce(AvatarController avatarController, System.Collections.Generic.List<RagdollHelper.BodyPartName> bodyPartNameList)
    {
        // While a bounce is pending, later calls are ignored, so the first avatar stored is the
        // one launched.
        if (!IsBounceTriggered)
        {
            _avatarController = avatarController;
            IsBounceTriggered = true;
        }
    }

    /// <summary>
    /// Compute the bouncing velocity of the Avatar
    /// </summary>
    private void ProcessBouncing()
    {
        if (_avatarController != null)
        {
            //Compute the bouncing velocity of the Avatar
            //determine a bouncing ratio between MinBouncingRatio-100% based on where on the surface the Avatar is
            Vector3 avatarPosition = _avatarController.CachedTransform.position;
            Vector3 obstaclePosition = _cachedTransform.position;
            Vector3 avatarPosVec = avatarPosition - obstaclePosition;
            avatarPosVec.z = 0;
            float avatarPosDist = avatarPosVec.magnitude; //how far the object is from the middle

            // Distance from the pad's edge, floored at zero by this argument order. With half
            // length 2 and the avatar 0.5 from centre, this gives 1.5; past the edge it gives 0.
            avatarPosDist = Mathf.Clamp(0, _halfLength - avatarPosDist, _halfLength);

            float differenceBetween = 1f - MinBouncingRatio;
            // Continuing the example with MinBouncingRatio 0.6: 1.5 × 0.4 / 2 + 0.6 = 0.9. The
            // centre gives 1 and the edge gives 0.6.
            float bouncingRatio = ((avatarPosDist * differenceBetween) / _halfLength) + MinBouncingRatio;

            //preserve the momentum
            float bouncingVelocity = Mathf.Clamp(_avatarController.CurrentVelocity.magnitude * BounceDamping * bouncingRatio,
                MinBouncingVelocity, MaxBouncingVelocity);


            //create new velocity object from the bouncer's facing dir and the new bouncing velocity
            Vector3 newVelocity = new Vector3(_cachedTransform.up.x * bouncingVelocity, _cachedTransform.up.y * bouncingVelocity, 0);

            //create new velocity data object from original velocity obj
            Vector3 originalVelocity = new Vector3(_cachedTransform.up.x * _avatarController.CurrentVelocity.x, _cachedTransform.up.y * _avatarController.CurrentVelocity.y, 0);

            // The new velocity replaces the per-axis product of the pad's up vector and the
            // current velocity. With up (0,1,0) and velocity (3,-5,0), the -5 is dropped and the 3
            // is kept beside the launch speed.
            _avatarController.SetJumpData(true, true, newVelocity + (_avatarController.CurrentVelocity - originalVelocity), (AvatarController.JumpOnBigBallData)null, false);
            PlayAudioOnBounce();


            // Cleared so that only a new DoBounce triggers another launch.
            _avatarController = null;
        }
    }

    #endregion Actions
}
