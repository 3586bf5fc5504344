/*
 * Changes Time.timeScale either at once or by a linear ramp driven from Update, with a callback
 * when the ramp ends. Time.fixedDeltaTime follows the stored base step times the scale. Pausing
 * saves the scale, sets it to 0 and suspends the ramp; unpausing restores the saved value.
 */
using UnityEngine;

public class TimeScaleManager : MonoBehaviour
{
	public delegate void TimeScaleDoneCB();
	
	private bool _isPause;
	
	private bool _needToLerp;
	private float _toTimeScale;
	private float _fromTimeScale;
	private float _tTimeScale;
	private float _startedTime;

	private float _prepauseTimeScaleValue;
	private float _pausedAtTime;
    private TimeScaleDoneCB _timeScaleDoneCB;

    private float _fixedDeltaTime;
	private static TimeScaleManager _instance = null;
	public static TimeScaleManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public float DefaultFixedDeltaTime
	{
		get
		{
			return _fixedDeltaTime;
		}
	}
	
	void Awake()
	{
		_instance = this;
		_fixedDeltaTime = Time.fixedDeltaTime;
	}

	public void SetFixedDeltaTime(float dt)
	{
		_fixedDeltaTime = dt;
		Time.fixedDeltaTime = _fixedDeltaTime * Time.timeScale;
	}

	void Update()
	{
		if (_needToLerp && !_isPause)
		{
			// Real time is used because scaled time slows along with the scale.
			float dt = Time.realtimeSinceStartup - _startedTime;
			if(dt >= _tTimeScale)
			{
				Time.timeScale = _toTimeScale;	
				Time.fixedDeltaTime = _fixedDeltaTime * Time.timeScale;
				_needToLerp = false;
				
				if(_timeScaleDoneCB != null)
				{
					TimeScaleDoneCB doneCB = _timeScaleDoneCB;
					_timeScaleDoneCB = null;
					doneCB();
				}
			}
			else
			{
				Time.timeScale = Mathf.Lerp(_fromTimeScale, _toTimeScale, dt/_tTimeScale);	
				Time.fixedDeltaTime = _fixedDeltaTime * Time.timeScale;
			}
		}

		// Whenever the scale is about 1, the physics step is forced to 0.03, overriding
		// SetFixedDeltaTime.
		if (Mathf.Approximately(Time.timeScale, 1.0f) && Time.fixedDeltaTime != 0.03f)
		{
			Time.fixedDeltaTime = 0.03f;
		}
	}
	
	public void SetTimeScale(float to)
	{
		SetTimeScale(0, to, 0, null);
	}

	/// <summary>
	/// Ignored while a ramp with a callback is pending. The ramp starts at the current scale and
	/// its duration is scaled by remaining distance: from 1 to 0 over 2 s with current scale 0.5
	/// gives 0.5 / 1 * 2 = 1 s.
	/// </summary>
	public void SetTimeScale(float from, float to, float t, TimeScaleDoneCB timeScaleDoneCB)
	{
		if (Mathf.Approximately(Time.timeScale, 1.0f))
		{
			_fixedDeltaTime = Time.fixedDeltaTime;
		}

		//If the manager is in middle of sequence then do not allow to set anything
		if(_timeScaleDoneCB == null) 
		{
			if (t <= 0 || Mathf.Abs(from - to) <= 0.01f)
			{	//No need to lerp
				Time.timeScale = to;	
				Time.fixedDeltaTime = _fixedDeltaTime * Time.timeScale;
				_needToLerp = false;
				
				if(timeScaleDoneCB != null)
				{
					timeScaleDoneCB();
				}
			}
			else
			{
				_needToLerp = true;
				_toTimeScale = to;
				_fromTimeScale = Time.timeScale;
				_tTimeScale = Mathf.Abs(Time.timeScale - to) / Mathf.Abs(from - to) * t;
				_startedTime = Time.realtimeSinceStartup;
				_timeScaleDoneCB = timeScaleDoneCB;
			}
		}
	}

	public void SetPause(bool isPause)
	{
		if (_isPause != isPause)
		{
			_isPause = isPause;
			if (isPause)
			{
				_prepauseTimeScaleValue = Time.timeScale;
				_pausedAtTime = Time.realtimeSinceStartup;
				Time.timeScale = 0.0f;
			}
			else
			{
				Time.timeScale = _prepauseTimeScaleValue;
				_startedTime += Time.realtimeSinceStartup - _pausedAtTime;
			}
		}
	}
	
	public bool IsPaused()
	{
		return _isPause;
	}
}
