/*
 * Base for the rotation modes: it holds the joint, its base rotation, the settings and an optional
 * sound helper. It supplies do-nothing defaults (no motion, zero start offset, zero angular speed)
 * that each mode overrides as needed.
 */
using UnityEngine;

public class RotationStrategy
{
    protected Transform _jointToRotate;
    /// <summary>
    /// Base rotation that every mode multiplies its offset rotation onto.
    /// </summary>
    protected Quaternion _initialAngle;
    protected RotationComponentData _rotationComponentData;
    protected AudioScript_PlaySoundOnObstacle _playSoundOnObstacle;

    /// <summary>
    /// Only the ping-pong mode sets this, every frame, from the NoImpact settings; the other modes
    /// leave it false.
    /// </summary>
    public bool IgnoreImpact;

    #region Constructor

    public RotationStrategy(RotationComponentData aRotationComponentData, Transform aRotationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Quaternion aInitialAngle)
    {
        this._rotationComponentData = aRotationComponentData;
        this._jointToRotate = aRotationJoint;
        this._playSoundOnObstacle = aPlaySoundOnObstacle;
        this._initialAngle = aInitialAngle;
    }

    #endregion

    #region Properties

    public Transform JointToRotate
    {
        get { return _jointToRotate; }
    }

    public Quaternion InitialAngle
    {
        get { return _initialAngle; }
    }

    #endregion

    #region Actions

    public virtual void Start()
    {
    }

    public virtual void Execute(float aTime)
    {
    }

    public virtual float GetStartTime()
    {
        return 0f;
    }

    public virtual float GetAngularSpeed()
    {
        return 0f;
    }

    #endregion
}
