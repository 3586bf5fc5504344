/*
 * Slides the joint linearly by TranslationOffset over TranslationDuration seconds, then holds it
 * there.
 */
using UnityEngine;

public class TranslationStrategy_Once : TranslationStrategy
{
    #region Constructor

    public TranslationStrategy_Once(TranslationComponentData aTranslationComponentData, Transform aTranslationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Vector3 aInitialPosition)
        : base(aTranslationComponentData, aTranslationJoint, aPlaySoundOnObstacle, aInitialPosition)
    {
    }

    #endregion

    #region Actions

    public override void Execute(float aTime)
    {
        // An exactly zero duration skips all movement, which avoids a division by zero.
        if (!_translationComponentData.TranslationDuration.Equals(0.0f))
        {
            // With offset (0,4,0) and duration 2, time 0.5 adds (0,1,0); from time 2 on, the full
            // offset is written every frame.
            if (aTime < _translationComponentData.TranslationDuration)
                JointToTranslate.localPosition = InitialPosition + _translationComponentData.TranslationOffset * aTime / _translationComponentData.TranslationDuration;
            else
                JointToTranslate.localPosition = InitialPosition + _translationComponentData.TranslationOffset;
        }
    }

    public override float GetStartTime()
    {
        return _translationComponentData.TranslationDuration * _translationComponentData.InitialStartRatio;
    }
    #endregion
}
