/*
 * Drives one rotating obstacle part: Init picks the joint (a named child, or this object) and asks
 * RotationStrategyFactory for the strategy matching RotationMode. Start then takes a start offset
 * from that strategy. Each DoUpdate passes the strategy's Execute the seconds since level load
 * minus that offset, floored at zero. The strategy owns the joint's base rotation; the component
 * reads it back only for IsRotating.
 */
using UnityEngine;

public class RotationComponent : ObstacleBase
{
    public enum eRotationMode
    {
        Once,
        Loop,
        PingPong,
        StepRotation
    }

    public eRotationMode RotationMode;
    [HideInInspector]
    public RotationComponentData RotationComponentData;

    private RotationStrategy _rotationStrategy;
    private float _startTime;

    private Transform _jointTransform;  //joint that we need to rotate
    private Quaternion _initialJointRotation;  //initial joint rotation

    #region Properties

    public RotationStrategy Strategy
    {
        get { return _rotationStrategy; }
    }

    #endregion
    #region Actions

    public void Init(bool aReset)
    {
        // A missing or empty joint name, or a name not found, falls back to this object's own
        // transform below.
        Transform aJointToRotate = string.IsNullOrEmpty(RotationComponentData.RotationJointName) ? null: transform.Find(RotationComponentData.RotationJointName);

        // The first call captures the joint's current rotation as the base. A reset rebuilds the
        // strategy from the old strategy's InitialAngle, so a part restarted mid-motion does not
        // take its current pose as the new zero. Without a reset, an existing strategy is kept.
        if (_rotationStrategy == null)
            _rotationStrategy = RotationStrategyFactory.CreateRotationStrategy(RotationMode, RotationComponentData, aJointToRotate == null ? transform: aJointToRotate, gameObject.GetComponentInChildren<AudioScript_PlaySoundOnObstacle>());
        else if(aReset)
            _rotationStrategy = RotationStrategyFactory.CreateRotationStrategy(RotationMode, RotationComponentData, aJointToRotate == null ? transform: aJointToRotate, gameObject.GetComponentInChildren<AudioScript_PlaySoundOnObstacle>(), _rotationStrategy.InitialAngle);

        _jointTransform = _rotationStrategy.JointToRotate;
        _initialJointRotation = _rotationStrategy.InitialAngle;
    }

    protected override void Start()
    {
        base.Start();

        Init(false);
        _startTime = _rotationStrategy.GetStartTime();
        
        _rotationStrategy.Start();
    } 
    
    public override void DoUpdate()
    {
        float aCurrentTime = Time.timeSinceLevelLoad - _startTime;
        if (aCurrentTime < 0.0f)
            aCurrentTime = 0.0f;

        _rotationStrategy.Execute(aCurrentTime);
    }

    public void RestartRotation()
    {
        Init(true);
        _startTime = _rotationStrategy.GetStartTime();
    }

    public bool IsRotating()
    {
        // Exact component comparison: any pose other than the captured base counts as rotating,
        // including a Once rotation that has finished at MaxAngle.
        return !_jointTransform.rotation.Equals(_initialJointRotation);
    }

    public float GetAngularSpeed()
    {
        if (_rotationStrategy != null)
            return _rotationStrategy.GetAngularSpeed();
        else
            return 0f;
    }

    #endregion
}
