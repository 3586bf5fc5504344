/*
 * Sound of a moving obstacle. The obstacle's strategy hands over the joint that moves, then
 * reports its motion: a bounce, a looping rotation, or each phase change of a ping-pong or step
 * motion. A sound starts when a moving phase begins and, for loops, keeps playing; the event names
 * are set per obstacle, and an empty name plays nothing.
 */
using UnityEngine;

public class AudioScript_PlaySoundOnObstacle : MonoBehaviour
{
    /// <summary>Played by PlayBounceAudio.</summary>
    public string BounceEvent;
    /// <summary>Started by RotationLoopAudioStart and kept playing.</summary>
    public string LoopEvent;
    /// <summary>Played when a ping (outward) or step phase starts.</summary>
    public string PingEvent;
    /// <summary>Played when a pong (return) phase starts.</summary>
    public string PongEvent;

    private Transform _audioJoint;

    /// <summary>
    /// The transform the obstacle's sounds come from.
    /// </summary>
    public void SetAudioJoint(Transform joint)
    {
        _audioJoint = joint;
    }

    /// <summary>
    /// Plays the bounce sound at the bouncer.
    /// </summary>
    public void PlayBounceAudio(Transform bouncer)
    {
        Play(BounceEvent, bouncer);
    }

    /// <summary>
    /// Starts the looping sound of a continuously turning obstacle (one turn per duration seconds).
    /// </summary>
    public void RotationLoopAudioStart(float duration)
    {
        if (duration > 0f)
        {
            Play(LoopEvent, _audioJoint);
        }
    }

    /// <summary>
    /// Plays the ping or pong sound on the first frame of that phase; pauses are silent, and a
    /// phase that does not move (zero duration or angle) is too.
    /// </summary>
    public void RotationPingPongAudioUpdate(RotationStrategy_PingPong.PingPongState current, RotationStrategy_PingPong.PingPongState previous, float pingDuration, float pongDuration, float maxAngle)
    {
        if (current == previous || maxAngle == 0f)
            return;
        if (current == RotationStrategy_PingPong.PingPongState.Ping && pingDuration > 0f)
            Play(PingEvent, _audioJoint);
        else if (current == RotationStrategy_PingPong.PingPongState.Pong && pongDuration > 0f)
            Play(PongEvent, _audioJoint);
    }

    /// <summary>
    /// Plays the ping sound each time a step rotation starts.
    /// </summary>
    public void RotationStepRotationAudioUpdate(RotationStrategy_StepRotation.StepRotationState current, RotationStrategy_StepRotation.StepRotationState previous, float duration, float maxAngle)
    {
        if (current != previous && current == RotationStrategy_StepRotation.StepRotationState.Step && duration > 0f && maxAngle != 0f)
            Play(PingEvent, _audioJoint);
    }

    /// <summary>
    /// Same as the rotation ping-pong, for an obstacle that slides by offset.
    /// </summary>
    public void TranslationPingPongAudioUpdate(TranslationStrategy_PingPong.PingPongState current, TranslationStrategy_PingPong.PingPongState previous, float pingDuration, float pongDuration, Vector3 offset)
    {
        if (current == previous || offset == Vector3.zero)
            return;
        if (current == TranslationStrategy_PingPong.PingPongState.Ping && pingDuration > 0f)
            Play(PingEvent, _audioJoint);
        else if (current == TranslationStrategy_PingPong.PingPongState.Pong && pongDuration > 0f)
            Play(PongEvent, _audioJoint);
    }

    private void Play(string eventName, Transform at)
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            SellariaAudioManager.PlayEvent(eventName, at != null ? at : transform);
        }
    }
}
