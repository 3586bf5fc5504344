/*
 * Maps TranslationComponent.eTranslationMode to a strategy. The short overload takes the base from
 * the joint; the long one accepts a saved base for rebuilds.
 */
using UnityEngine;

public class TranslationStrategyFactory
{
    #region Actions

    public static TranslationStrategy CreateTranslationStrategy(TranslationComponent.eTranslationMode aTranslationMode, TranslationComponentData aTranslationComponentData, Transform aJointToTranslate, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle)
    {
        // Captures the joint's current local position as the base, so the joint must not be null
        // here.
        return CreateTranslationStrategy(aTranslationMode, aTranslationComponentData, aJointToTranslate, aPlaySoundOnObstacle, aJointToTranslate.localPosition);
    }

    public static TranslationStrategy CreateTranslationStrategy(TranslationComponent.eTranslationMode aTranslationMode, TranslationComponentData aTranslationComponentData, Transform aJointToTranslate, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Vector3 aInitialPosition)
    {
        switch (aTranslationMode)
        {
            // Once also serves as the fallback for unlisted enum values.
            case TranslationComponent.eTranslationMode.Once:
            default:
                return new TranslationStrategy_Once(aTranslationComponentData, aJointToTranslate, aPlaySoundOnObstacle, aInitialPosition);
            case TranslationComponent.eTranslationMode.PingPong:
                return new TranslationStrategy_PingPong(aTranslationComponentData, aJointToTranslate, aPlaySoundOnObstacle, aInitialPosition);
        }
    }

    #endregion
}
