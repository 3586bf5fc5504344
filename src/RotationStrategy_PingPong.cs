/*
 * Swings the joint through a repeating four-phase cycle: rotate from the base to MaxAngle, hold,
 * rotate back, hold. Execute maps level time into the cycle and sets the angle, phase and
 * IgnoreImpact. It applies the rotation and reports the current and previous phase to the sound
 * helper. It also keeps the last frame's time and angle for GetAngularSpeed.
 */
using UnityEngine;

public class RotationStrategy_PingPong : RotationStrategy
{
    /// <summary>
    /// End of the first hold, measured from the start of the cycle; the full cycle length is kept
    /// beside it.
    /// </summary>
    private float _pingDuration;
    private float _totalDuration;
    private float _currentAngle;
    private float _lastAngle;
    private float _currentTime;
    private float _lastTime;


    //for play sound purpose
    private PingPongState _state;
    private PingPongState _previousState;

    public enum PingPongState
    {
        Ping,   //e.g. start shooting bullet outward an turbine
        Pause,  //e.g. the second after bullet hit the target
        Pong    //e.g. pull back the bullet
    }

    #region Constructor

    public RotationStrategy_PingPong(RotationComponentData aRotationComponentData, Transform aRotationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Quaternion aInitialAngle)
        : base(aRotationComponentData, aRotationJoint, aPlaySoundOnObstacle, aInitialAngle) 
    {
        _pingDuration = _rotationComponentData.PingRotationDuration + _rotationComponentData.PingPauseDuration;
        _totalDuration = _pingDuration + _rotationComponentData.PongRotationDuration + _rotationComponentData.PongPauseDuration;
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

        //compute the current angle
        float aTimeMod = _currentTime % _totalDuration;
        // Example with ping 1, ping pause 0.5, pong 2 and pong pause 0.5 (cycle 4): time 5 maps to
        // 1, the end of the ping, at MaxAngle. Time 6.5 maps to 2.5, halfway through the pong,
        // giving MaxAngle/2 without smoothing.
        float ratio = 0;
        if (aTimeMod <= _rotationComponentData.PingRotationDuration)
        {
            IgnoreImpact = false;
            _state = PingPongState.Ping;

            ratio = aTimeMod / _rotationComponentData.PingRotationDuration;
            _currentAngle = (_rotationComponentData.SmoothMotion ? GetSmoothRatio(ratio) : ratio) * _rotationComponentData.MaxAngle;
        }
        else if (aTimeMod <= _pingDuration)
        {
            IgnoreImpact = _rotationComponentData.NoImpactOnPause;
            _state = PingPongState.Pause;
            _currentAngle = _rotationComponentData.MaxAngle;
        }
        else if (aTimeMod <= _pingDuration + _rotationComponentData.PongRotationDuration)
        {
            IgnoreImpact = _rotationComponentData.NoImpactOnPong;
            _state = PingPongState.Pong;

            aTimeMod -= _pingDuration;
            ratio = aTimeMod / _rotationComponentData.PongRotationDuration;
            _currentAngle = _rotationComponentData.MaxAngle - (_rotationComponentData.SmoothMotion ? GetSmoothRatio(ratio) : ratio) * _rotationComponentData.MaxAngle;
        }
        else
        {
            // Second hold: angle and phase keep the last pong frame's values, near the base angle.
            IgnoreImpact = _rotationComponentData.NoImpactOnPause;
        }

        //rotate
        JointToRotate.rotation = this._initialAngle * Quaternion.AngleAxis(_currentAngle, _rotationComponentData.RotationAxis);

        if (_playSoundOnObstacle != null)
        {
            // Called before _previousState is updated, so on the first frame of a new phase the
            // two states differ.
            _playSoundOnObstacle.RotationPingPongAudioUpdate
                (_state, _previousState, 
                _rotationComponentData.PingRotationDuration, 
                _rotationComponentData.PongRotationDuration, 
                _rotationComponentData.MaxAngle);
        }

        if (_previousState != _state)
        {
            _previousState = _state;
        }
    }

    private float GetSmoothRatio(float aRatio)
    {
        // Cosine ease: ratio 0 gives 0, 0.5 gives 0.5 and 1 gives 1, with slow starts and stops.
        return 0.5f * (Mathf.Cos((aRatio - 1) * Mathf.PI) + 1);
    }

    public override float GetStartTime()
    {
        return (_rotationComponentData.PingRotationDuration + 
            _rotationComponentData.PingPauseDuration +
            _rotationComponentData.PongRotationDuration +
            _rotationComponentData.PongPauseDuration) * 
            _rotationComponentData.InitialStartRatio;
    }

    public override void Start()
    {
        if (_playSoundOnObstacle != null)
        {
            _playSoundOnObstacle.SetAudioJoint(JointToRotate);
        }   
    }

    public override float GetAngularSpeed()
    {
        // The last frame's change in angle, in radians, divided by that frame's elapsed time and
        // scaled by pi.
        return Mathf.PI * ((Mathf.Abs(_currentAngle - _lastAngle) * Mathf.Deg2Rad / (_currentTime - _lastTime)));
    }
    #endregion
}
