/*
 * Slides the joint out by TranslationOffset and back in a repeating cycle of ping, hold, pong and
 * hold. It sets IgnoreImpact from the NoImpact settings and reports each frame's phase to the
 * sound helper.
 */
using UnityEngine;

public class TranslationStrategy_PingPong : TranslationStrategy
{
    #region Constructor

    public TranslationStrategy_PingPong(TranslationComponentData aTranslationComponentData, Transform aTranslationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Vector3 aInitialPosition)
        : base(aTranslationComponentData, aTranslationJoint, aPlaySoundOnObstacle, aInitialPosition)
    {
    }

    //for audio purpose
    private PingPongState _state;
    private PingPongState _previousState;


    public enum PingPongState
    {
        Ping,
        Pause,
        Pong
    }

    #endregion

    #region Actions

    public override void Execute(float aTime)
    {
        // Cycle lengths are recomputed from the settings on every call rather than cached.
        float fTotalDuration = _translationComponentData.PingTranslationDuration + _translationComponentData.PingPauseDuration;
        float bTotalDuration = fTotalDuration + _translationComponentData.PongTranslationDuration + _translationComponentData.PongPauseDuration;
        float aTimeMod = aTime % bTotalDuration;

        float ratio = 0;
        if (aTimeMod <= _translationComponentData.PingTranslationDuration)
        {
            _state = PingPongState.Ping;
            IgnoreImpact = false;
            // A zero ping duration gives ratio 0 instead of dividing by zero.
            ratio = _translationComponentData.PingTranslationDuration > 0 ? aTimeMod / _translationComponentData.PingTranslationDuration : 0;
            if (_translationComponentData.SmoothMotion)
                ratio = GetSmoothRatio(ratio);
        }
        else if (aTimeMod <= fTotalDuration)
        {
            IgnoreImpact = _translationComponentData.NoImpactOnPause;
            _state = PingPongState.Pause;
            ratio = 1;
        }
        else if (aTimeMod <= fTotalDuration + _translationComponentData.PongTranslationDuration)
        {
            IgnoreImpact = _translationComponentData.NoImpactOnPong;
            _state = PingPongState.Pong;
            // Example with ping 1, ping pause 0.5, pong 1 and pong pause 0.5 (cycle 3): time 5
            // maps to 2, which is 0.5 into the pong. The ratio is then 1 − 0.5 = 0.5, and the
            // joint sits at half the offset.
            aTimeMod = (aTimeMod - fTotalDuration) / _translationComponentData.PongTranslationDuration;
            ratio = 1 - aTimeMod;
            if (_translationComponentData.SmoothMotion)
                ratio = GetSmoothRatio(ratio);
        }
        else
        {
            // Second hold: the ratio stays 0, so the joint is placed back at its base position,
            // while the phase keeps the previous frame's value.
            IgnoreImpact = _translationComponentData.NoImpactOnPause;
        }

        //translate
        JointToTranslate.localPosition = InitialPosition + _translationComponentData.TranslationOffset * ratio;

        if (_playSoundOnObstacle != null)
        {
            // Runs before _previousState is updated, so the first frame of a new phase sees two
            // different states.
            _playSoundOnObstacle.TranslationPingPongAudioUpdate
                (_state, _previousState,
                _translationComponentData.PingTranslationDuration,
                _translationComponentData.PongTranslationDuration,
                _translationComponentData.TranslationOffset);
        }

        if(_previousState != _state)
        {
            _previousState = _state;
        }
    }


    private float GetSmoothRatio(float aRatio)
    {
        // Cosine ease that maps 0, 0.5 and 1 to themselves while slowing the start and end.
        // Because it is symmetric, it also works on the reversed pong ratio.
        return 0.5f * (Mathf.Cos((aRatio - 1) * Mathf.PI) + 1);
    }

    public override float GetStartTime()
    {
        return (_translationComponentData.PingTranslationDuration +
            _translationComponentData.PingPauseDuration +
            _translationComponentData.PongTranslationDuration +
            _translationComponentData.PongPauseDuration) *
            _translationComponentData.InitialStartRatio;
    }

    public override void Start()
    {
        if (_playSoundOnObstacle != null)
            _playSoundOnObstacle.SetAudioJoint(JointToTranslate);
    }
    #endregion
}
