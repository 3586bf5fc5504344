using UnityEngine;

[System.Serializable]
public class RotationComponentData
{
    public Vector3 RotationAxis;
    public string RotationJointName;
    public float RotationDuration;
    public float MaxAngle;

    public float PingRotationDuration;
    public float PingPauseDuration;
    public float PongRotationDuration;
    public float PongPauseDuration;

    public bool SmoothMotion;

    /// <summary>
    /// Ping-pong only: these choose the IgnoreImpact value during the return swing and during the
    /// holds.
    /// </summary>
    public bool NoImpactOnPong;
    public bool NoImpactOnPause;

    /// <summary>
    /// Each strategy multiplies this by its cycle length to get the start offset that DoUpdate
    /// subtracts from level time.
    /// </summary>
    public float InitialStartRatio; //used to determine when to begin the rotation (in ratio)
    public float PauseTime;

    [HideInInspector]
    public bool IsFoldout = true; //for inspector
}
