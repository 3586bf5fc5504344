/*
 * The trail that flies from the wiped-out avatar back to the rewind checkpoint. Start places the
 * particle trail where it is and sends it to the target over the duration; ConsumableUI calls
 * UpdatePosition every frame, which moves the trail on and, on arrival, stops it and has the avatar
 * reappear there.
 */
using UnityEngine;

public class RewindTrailVFX
{
    private ParticleSystem _trail;
    private Vector3 _from;
    private Vector3 _to;
    private float _duration;
    private float _elapsed;

    /// <summary>
    /// Starts the trail from its current position toward target, arriving after duration seconds.
    /// </summary>
    public void Start(Vector3 target, float duration, ParticleSystem trail)
    {
        _trail = trail;
        if (_trail == null)
        {
            return;
        }
        _from = _trail.transform.position;
        _to = target;
        _duration = Mathf.Max(duration, 0.0001f);
        _elapsed = 0f;
        _trail.gameObject.SetActive(true);
        _trail.Play();
    }

    /// <summary>
    /// Moves a running trail one frame along its path; at the target it stops and hides, and the
    /// avatar reappears.
    /// </summary>
    public void UpdatePosition()
    {
        if (_trail == null)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(_elapsed / _duration);
        _trail.transform.position = Vector3.Lerp(_from, _to, t);
        if (t >= 1f)
        {
            _trail.Stop();
            _trail.gameObject.SetActive(false);
            _trail = null;
            GameManager.Instance.ConsumableUI.PlayRewindSpawnVFX();
        }
    }
}
