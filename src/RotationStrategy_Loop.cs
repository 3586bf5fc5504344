/*
 * Spins the joint one full turn every RotationDuration seconds, without end, and starts the
 * looping sound once at Start.
 */
using UnityEngine;

public class RotationStrategy_Loop : RotationStrategy
{
    #region Constructor

    public RotationStrategy_Loop(RotationComponentData aRotationComponentData, Transform aRotationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Quaternion aInitialAngle)
        : base(aRotationComponentData, aRotationJoint, aPlaySoundOnObstacle, aInitialAngle)
    {
    }

    #endregion

    #region Actions

    public override void Execute(float aTime)
    {
        // A zero or negative duration leaves the joint untouched.
        if (_rotationComponentData.RotationDuration > 0.0f)
        {
            // The angle grows without bound and AngleAxis handles values past 360. With
            // RotationDuration 4, time 1 gives 90 degrees and time 5 gives 450, the same pose.
            float aAngle = aTime * 360 / _rotationComponentData.RotationDuration;
            Quaternion rotation = Quaternion.AngleAxis(aAngle, _rotationComponentData.RotationAxis);
            JointToRotate.rotation = _initialAngle * rotation;
        }
    }

    /// <summary>
    /// With RotationDuration 4 and InitialStartRatio 0.5, the offset is 2, so motion begins two
    /// seconds into the level.
    /// </summary>
    public override float GetStartTime()
    {
        //when there's no animation at all, return 0
        return _rotationComponentData.RotationDuration * _rotationComponentData.InitialStartRatio;
    }

    public override void Start()
    {
        if (_playSoundOnObstacle != null)
        {
            _playSoundOnObstacle.SetAudioJoint(JointToRotate);
            _playSoundOnObstacle.RotationLoopAudioStart(_rotationComponentData.RotationDuration);
        }
    }

    public override float GetAngularSpeed()
    {
        //get the period of rotation (dir can ignore)
        return _rotationComponentData.RotationDuration > 0f ? Mathf.PI/_rotationComponentData.RotationDuration : 0f;
    }

    #endregion
}
