/*
 * Turns the joint by MaxAngle, pauses, turns another MaxAngle, and so on, each step starting where
 * the last one ended. Execute works out whether the current cycle of RotationDuration plus
 * PauseTime is in its step or its pause. It counts pauses in _numberOfPaused, adds that many
 * MaxAngles to the step angle, and reports the phase to the sound helper.
 */
using UnityEngine;

public class RotationStrategy_StepRotation : RotationStrategy
{
    /// <summary>
    /// Number of cycles whose pause has begun; it sets how many full steps are already behind the
    /// current one.
    /// </summary>
    private int _numberOfPaused;
    private float _totalTime;
    private float _ratioOfActiveTime;
    private float _currentAngle;
    private float _lastAngle;
    private float _currentTime;
    private float _lastTime;

    //for play sound purpose
    private StepRotationState _state;
    private StepRotationState _previousState;

    public enum StepRotationState
    {
        Step,   //rotating
        Pause
    }

    #region Constructor

    public RotationStrategy_StepRotation(RotationComponentData aRotationComponentData, Transform aRotationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Quaternion aInitialAngle)
        : base(aRotationComponentData, aRotationJoint, aPlaySoundOnObstacle, aInitialAngle)
    {
        _numberOfPaused = 0;
        _totalTime = _rotationComponentData.RotationDuration + _rotationComponentData.PauseTime;
        _ratioOfActiveTime = _rotationComponentData.RotationDuration / _totalTime;
        _currentAngle = 0;
        _lastAngle = 0;
        _currentTime = 0;
        _lastTime = 0;
    }

    #endregion


    #region Actions

    public override void Execute(float aTime)
    {
        //advance the time
        _lastTime = _currentTime;
        _currentTime = aTime;

        //advance the angle
        _lastAngle = _currentAngle;

        if (_rotationComponentData.RotationDuration > 0.0f)
        {
            float timeMod = (_currentTime % _totalTime) / _totalTime;
            if (timeMod <= _ratioOfActiveTime)
            {
                _state = StepRotationState.Step;

                float ratio = timeMod / _ratioOfActiveTime;
                _currentAngle = (_rotationComponentData.SmoothMotion ? GetSmoothRatio(ratio) : ratio) * _rotationComponentData.MaxAngle;
                // Steps stack: with MaxAngle 90 and one pause counted, the next step runs from 90
                // to 180 degrees.
                _currentAngle += _numberOfPaused * _rotationComponentData.MaxAngle;
                Quaternion rotation = Quaternion.AngleAxis(_currentAngle, _rotationComponentData.RotationAxis);

                JointToRotate.rotation = _initialAngle * rotation;
            }
            else
            {
                _state = StepRotationState.Pause;

                // Raises the count at most once per cycle. The first pause frame of cycle k (time
                // between k and k+1 cycle lengths) finds the count at k and moves it to k+1; later
                // frames of that pause fail the test.
                if(_currentTime > _numberOfPaused * _totalTime)
                    _numberOfPaused++;
            }

            if (_playSoundOnObstacle != null)
            {
                _playSoundOnObstacle.RotationStepRotationAudioUpdate
                    (_state, _previousState,
                    _rotationComponentData.RotationDuration,
                    _rotationComponentData.MaxAngle);
            }
        }

        // Runs even when RotationDuration is zero or less; in that case nothing moves and no sound
        // update is sent.
        _previousState = _state;
    }

    private float GetSmoothRatio(float aRatio)
    {
        return 0.5f * (Mathf.Cos((aRatio - 1) * Mathf.PI) + 1);
    }

    public override float GetStartTime()
    {
        return _totalTime * _rotationComponentData.InitialStartRatio;
    }

    public override void Start()
    {
        if (_playSoundOnObstacle != null)
            _playSoundOnObstacle.SetAudioJoint(JointToRotate);
    }

    public override float GetAngularSpeed()
    {
        return Mathf.PI * ((Mathf.Abs(_currentAngle - _lastAngle) * Mathf.Deg2Rad / (_currentTime - _lastTime)));
    }
    #endregion
}
