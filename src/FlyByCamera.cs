/*
 * Intro camera that starts at StartPosition and StartRotation, waits TimeBeforeStart seconds, then
 * speeds up along x until it passes the end chunk position plus EndOffsetX. Init's data is a bool
 * saying whether a gift popup must close first, through GiftPopupClosed. Static delegates fire
 * once when movement begins and once when the end is passed, and a UI fade is queued at that point
 * unless SkippedTransition was called.
 */
using UnityEngine;

public class FlyByCamera : CameraBase
{
	public Vector3	StartPosition;
	public Vector3	StartRotation;

	public Vector3	TranslationPerSecond;

	public float	TimeBeforeStart;
	public float	TimeToMaxSpeed;
	public float	EndOffsetX;

	private Vector3	_endPosition;
	private bool	_isStarted;
	private bool	_isDone;
	private bool	_waitingForGiftPopup;

	private float	_timeElapsed;
	private Vector3 _currentSpeed;

	private bool	_startedCalled;

	public delegate void FlyByHasStarted();
	private static FlyByHasStarted _flyByHasStarted = null;

	public delegate void FlyByDone();
	private static FlyByDone	_flyByDone;
	/// <summary>
	/// Static, so it applies to every instance; Init resets it to false.
	/// </summary>
	private static bool			_skipped;


	public override void Init(object data, Vector3 currentCameraPosition, Quaternion currentCameraRotation)
	{
		_wantedCameraRotation = QuaternionTools.Vector3ToQuaternion(StartRotation);

		// The incoming camera pose is ignored; the fly-by always begins from StartPosition and
		// StartRotation.
		base.Init(data, StartPosition, _wantedCameraRotation);

		_endPosition = CourseGeneratorManager.Instance.GetEndChunkPosition();
		_endPosition.x += EndOffsetX;

		_timeElapsed = 0.0f;
		_currentSpeed = Vector3.zero;
		_isStarted = false;
		_startedCalled = false;
		_isDone = false;
		_skipped = false;
		// Data is unboxed as a bool; null or any other type throws.
		_waitingForGiftPopup = (bool)data;
		MoveCamera();
	}

	private void Update()
	{
		if (!_isStarted)
		{
			_timeElapsed += Time.deltaTime;
			if (_timeElapsed >= TimeBeforeStart)
			{
				_isStarted = true;
			}
		}
		else if (!_waitingForGiftPopup)
		{
			// Only x is compared, so the end is reached once the camera passes the end position
			// horizontally.
			if (_realCameraPosition.x <= _endPosition.x)
			{
				MoveCamera();

				if (!_startedCalled && _flyByHasStarted != null)
				{
					_flyByHasStarted();
					_startedCalled = true;
				}	
			}
			else if (!_isDone && !_skipped)
			{
				UIFadeManager.Instance.AddFadeTransition(1.0f, 0.5f);
				_isDone = true;
				if (_flyByDone != null)
				{
					_flyByDone();
				}				
			}
		}
	}

	private void MoveCamera()
	{
		// Speed eases toward TranslationPerSecond by deltaTime/TimeToMaxSpeed each frame; once its
		// x reaches the target x, the whole vector is set to TranslationPerSecond.
		if (_currentSpeed.x < TranslationPerSecond.x)
		{
			_currentSpeed = Vector3.Lerp(_currentSpeed, TranslationPerSecond, Time.deltaTime/TimeToMaxSpeed);
		}
		else
		{
			_currentSpeed = TranslationPerSecond;
		}

		// The wanted position is one speed step ahead, and Lerp by deltaTime covers that fraction.
		// Example: speed x 10 at 0.02 s moves the camera 0.2 units this frame.
		_wantedCameraPosition = _realCameraPosition + _currentSpeed;
		_realCameraPosition = Vector3.Lerp(_realCameraPosition, _wantedCameraPosition, Time.deltaTime);
	}

	public void GiftPopupClosed()
	{
		_waitingForGiftPopup = false;
		GameManager.Instance.ConsumableUI.ShowBuyButtons(true);
	}

	public static void AddStartedListener(FlyByHasStarted listener)
	{
		_flyByHasStarted += listener;
	}

	public static void RemoveStartedListener(FlyByHasStarted listener)
	{
		_flyByHasStarted -= listener;
	}

	public static void AddFlyByDoneListener(FlyByDone flyByDoneCallback)
	{
		_flyByDone += flyByDoneCallback;
	}

	public static void RemoveFlyByDoneListener(FlyByDone flyByDoneCallback)
	{
		_flyByDone -= flyByDoneCallback;
	}

	public static void SkippedTransition()
	{
		_skipped = true;
	}
}
