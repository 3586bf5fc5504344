using UnityEngine;

[System.Serializable]
public class TranslationComponentData
{
    public string TranslationJointName;
    /// <summary>
    /// Full displacement at the end of the motion; ping-pong scales it by a 0–1 ratio.
    /// </summary>
    public Vector3 TranslationOffset;
    /// <summary>
    /// Used only by the one-way mode; ping-pong uses the four durations below.
    /// </summary>
    public float TranslationDuration;
    public float PingTranslationDuration;
    public float PingPauseDuration;
    public float PongTranslationDuration;
    public float PongPauseDuration;
    public bool SmoothMotion;

    public bool NoImpactOnPong;
    public bool NoImpactOnPause;

    public float InitialStartRatio; //used to determine when to begin the translation (in ratio)

    [HideInInspector]
    public bool IsFoldout = true; //for inspector
}
