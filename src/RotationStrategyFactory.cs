/*
 * Maps RotationComponent.eRotationMode to the matching strategy class. The short overload reads
 * the base rotation from the joint itself; the long one takes a saved base, so a rebuilt strategy
 * keeps the original pose.
 */
using UnityEngine;

public class RotationStrategyFactory
{
    #region Actions

    public static RotationStrategy CreateRotationStrategy(RotationComponent.eRotationMode aRotationMode, RotationComponentData aRotationComponentData, Transform aJointToRotate, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle)
    {
        // Uses the joint's current world rotation as the base, so aJointToRotate must not be null
        // here.
        return CreateRotationStrategy(aRotationMode, aRotationComponentData, aJointToRotate, aPlaySoundOnObstacle, aJointToRotate.rotation);
    }

    public static RotationStrategy CreateRotationStrategy(RotationComponent.eRotationMode aRotationMode, RotationComponentData aRotationComponentData, Transform aJointToRotate, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Quaternion aInitialAngle)
    {
        switch (aRotationMode)
        {
            // Once also serves as the fallback for any enum value not listed below.
            case RotationComponent.eRotationMode.Once:
            default:
                return new RotationStrategy_Once(aRotationComponentData, aJointToRotate, aPlaySoundOnObstacle, aInitialAngle);
            case RotationComponent.eRotationMode.Loop:
                return new RotationStrategy_Loop(aRotationComponentData, aJointToRotate, aPlaySoundOnObstacle, aInitialAngle);
            case RotationComponent.eRotationMode.PingPong:
                return new RotationStrategy_PingPong(aRotationComponentData, aJointToRotate, aPlaySoundOnObstacle, aInitialAngle);
            case RotationComponent.eRotationMode.StepRotation:
                return new RotationStrategy_StepRotation(aRotationComponentData, aJointToRotate, aPlaySoundOnObstacle, aInitialAngle);
        }
    }

    #endregion
}
