/*
 * Base for the sliding modes: it keeps the joint, its base position, the settings and an optional
 * sound helper. It has do-nothing defaults for Start and Execute and a zero start offset.
 */
using UnityEngine;

public class TranslationStrategy
{
    protected Transform _jointToTranslate;
    /// <summary>
    /// Starting point that each mode adds its offset to; a rebuilt strategy receives it from the
    /// previous one.
    /// </summary>
    protected Vector3 _initialPosition;
    protected TranslationComponentData _translationComponentData;
    protected AudioScript_PlaySoundOnObstacle _playSoundOnObstacle;

    /// <summary>
    /// Only the ping-pong mode sets this, every frame, from the NoImpact settings.
    /// </summary>
    public bool IgnoreImpact;

    #region Constructor

    public TranslationStrategy(TranslationComponentData aTranslationComponentData, Transform aTranslationJoint, AudioScript_PlaySoundOnObstacle aPlaySoundOnObstacle, Vector3 aInitialPosition)
    {
        this._translationComponentData = aTranslationComponentData;
        this._jointToTranslate = aTranslationJoint;
        this._playSoundOnObstacle = aPlaySoundOnObstacle;
        this._initialPosition = aInitialPosition;
    }

    #endregion

    #region Properties

    public Transform JointToTranslate
    {
        get { return _jointToTranslate; }
    }

    public Vector3 InitialPosition
    {
        get { return _initialPosition; }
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
    #endregion
}
