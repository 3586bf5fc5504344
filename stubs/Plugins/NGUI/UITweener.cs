/*
 * Stands in for NGUI's UITweener: the base of the tweens, which move one value from `from` to `to` over `duration`
 * seconds after `delay`. While playing the component is enabled and each Update advances the factor (0 → 1
 * forward, 1 → 0 in reverse) and applies the value; at the end it disables itself and runs its onFinished
 * delegates. Time is real time unless ignoreTimeScale is off. Only the "play once" style with linear timing is
 * provided.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>Seconds to wait after starting before the value moves.</summary>
	public float delay;
	/// <summary>Seconds from one end to the other.</summary>
	public float duration = 1f;
	/// <summary>Run on real time, not game time.</summary>
	public bool ignoreTimeScale = true;
	/// <summary>Run when the tween reaches its end (either way).</summary>
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float _factor;
	private float _amountPerDelta = 1000f;
	private float _duration;
	private bool _started;
	private float _startTime;
	private bool _finishing;

	/// <summary>Change of the factor per second; its sign is the direction.</summary>
	private float amountPerDelta
	{
		get
		{
			if (_duration != duration)
			{
				_duration = duration;
				_amountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(_amountPerDelta);
			}
			return _amountPerDelta;
		}
	}

	/// <summary>How far along the tween is, 0 (from) to 1 (to).</summary>
	public float tweenFactor { get { return _factor; } set { _factor = Mathf.Clamp01(value); } }

	protected void Start() { Update(); }

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!_started) { _started = true; _startTime = time + delay; }
		if (time < _startTime) return;
		_factor += amountPerDelta * delta;
		if (duration == 0f || _factor > 1f || _factor < 0f)
		{
			_factor = Mathf.Clamp01(_factor);
			Sample(_factor, true);
			enabled = false;
			if (_finishing) return;
			// Delegates run from a fresh list, so one may re-arm or replay this tween; afterwards the
			// ones that ran (not one-shot) are kept beside any added meanwhile.
			_finishing = true;
			List<EventDelegate> ran = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(ran);
			foreach (EventDelegate d in ran) if (d != null && !d.oneShot) EventDelegate.Add(onFinished, d);
			_finishing = false;
		}
		else Sample(_factor, false);
	}

	/// <summary>Plays toward `to` (true) or back toward `from` (false) from where the tween is.</summary>
	public void Play(bool forward)
	{
		_amountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) _amountPerDelta = -_amountPerDelta;
		enabled = true;
		Update();
	}

	/// <summary>Plays toward `to`.</summary>
	public void PlayForward() { Play(true); }

	/// <summary>Plays back toward `from`.</summary>
	public void PlayReverse() { Play(false); }

	/// <summary>Goes back to the start of the current direction (factor 0, or 1 when reversed), applies that
	/// value, and restarts the delay.</summary>
	public void ResetToBeginning()
	{
		_started = false;
		_factor = amountPerDelta < 0f ? 1f : 0f;
		Sample(_factor, false);
	}

	/// <summary>Applies the value at <paramref name="factor"/>.</summary>
	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	/// <summary>Makes <paramref name="callback"/> the only finished delegate.</summary>
	public void SetOnFinished(EventDelegate.Callback callback) { EventDelegate.Set(onFinished, callback); }

	/// <summary>Adds <paramref name="callback"/> to the finished delegates (once).</summary>
	public void AddOnFinished(EventDelegate.Callback callback) { EventDelegate.Add(onFinished, callback); }

	/// <summary>Applies the tweened value for <paramref name="factor"/> (0 to 1).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}
