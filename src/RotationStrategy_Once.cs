/*
 * Turns the joint from its base rotation to MaxAngle about RotationAxis over RotationDuration
 * seconds, then stops.
 */
using UnityEngine;

public class RotationStrategy_Once : RotationStrategy
{
    private bool _isDone;

    #region Constructor

    public RotationStrategy_Once(RotationComponentData aRotationComponentData, Transform aRotationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Quaternion aInitialAngle)
        : base(aRotationComponentData, aRotationJoint, aPlaySoundOnObstacle, aInitialAngle)
    {
        // A zero or negative duration counts as finished from the start, so Execute never divides
        // by it and never moves the joint.
        _isDone = _rotationComponentData.RotationDuration <= 0.0f;
    }

    #endregion

    #region Actions

    public override void Execute(float aTime)
    {
        if (!_isDone)
        {
            // The frame that passes the duration snaps to exactly MaxAngle, and no further writes
            // happen. With duration 2 and MaxAngle 90, time 0.5 gives 22.5 degrees and time 2.1
            // gives 90.
            _isDone = aTime > _rotationComponentData.RotationDuration;

            float aAngle = _isDone ? _rotationComponentData.MaxAngle : aTime * _rotationComponentData.MaxAngle / _rotationComponentData.RotationDuration;

            //do the rotation
            JointToRotate.rotation = _initialAngle * Quaternion.AngleAxis(aAngle, _rotationComponentData.RotationAxis);
        }
    } 

    public override float GetStartTime()
    {
        //when there's no animation at all, return 0
        return _rotationComponentData.RotationDuration * _rotationComponentData.InitialStartRatio;
    }

    public override float GetAngularSpeed()
    {
        //get the period of rotation (dir can ignore)
        return _isDone? 0f: Mathf.PI / _rotationComponentData.RotationDuration;
    }

    #endregion
}
