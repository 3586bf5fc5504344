/*
 * Drives one sliding obstacle part the same way the rotation component does. Init picks a named
 * child or this object and builds the strategy for TranslationMode. Start takes the strategy's
 * start offset, and DoUpdate passes level time minus that offset, floored at zero, to Execute.
 */
using UnityEngine;

public class TranslationComponent : ObstacleBase
{
    public enum eTranslationMode
    {
        Once,
        PingPong
    }

    public eTranslationMode TranslationMode;
    [HideInInspector]
    public TranslationComponentData TranslationComponentData;

    private TranslationStrategy _translationStrategy;
    private float _startTime;

    #region Properties

    public TranslationStrategy Strategy
    {
        get { return _translationStrategy; }
    }

    #endregion
    #region Actions

    public void Init(bool aReset)
    {
        Transform aJointToTranslate = string.IsNullOrEmpty(TranslationComponentData.TranslationJointName) ? null : transform.Find(TranslationComponentData.TranslationJointName);

        // A reset rebuilds the strategy from the old strategy's InitialPosition, so the part keeps
        // its original starting point rather than its current one. Without a reset, an existing
        // strategy is kept.
        if (_translationStrategy == null)
            _translationStrategy = TranslationStrategyFactory.CreateTranslationStrategy(TranslationMode, TranslationComponentData, aJointToTranslate == null ? transform : aJointToTranslate, gameObject.GetComponentInChildren<AudioScript_PlaySoundOnObstacle>());
        else if (aReset)    //if we need to redo the strategy (in RestartTranslation)
            _translationStrategy = TranslationStrategyFactory.CreateTranslationStrategy(TranslationMode, TranslationComponentData, aJointToTranslate == null ? transform : aJointToTranslate, gameObject.GetComponentInChildren<AudioScript_PlaySoundOnObstacle>(), _translationStrategy.InitialPosition);
    }

    protected override void Start()
    {
        base.Start();

        Init(false);


        // Must follow Init, which creates the strategy.
        _startTime = _translationStrategy.GetStartTime();

        _translationStrategy.Start();
    }

    public override void DoUpdate()
    {
        float aCurrentTime = Time.timeSinceLevelLoad - _startTime;
        if (aCurrentTime < 0.0f)
            aCurrentTime = 0.0f;

        _translationStrategy.Execute(aCurrentTime);
    }

    public void RestartTranslation()
    {
        Init(true);

        _startTime = _translationStrategy.GetStartTime();
    }

    #endregion
}
