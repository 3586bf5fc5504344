/*
 * Keeps one persistent camera rig and switches between six camera behaviours that sit as
 * components on the same GameObject, with only the selected ones enabled. TransitionTo picks the
 * new behaviour, calls its Init with caller data, and restarts a blend timer. Each Update then
 * moves the transform from the pose captured when the blend began toward the active behaviour's
 * RealCameraPosition/RealCameraRotation, and follows that pose directly once the blend ends. The
 * same Update also runs the knock-out sequence of hammer, logo and glass crack, and moves those
 * objects between the overlay and environment layers while popups, the pause menu or the store are
 * open.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	public enum CameraType
	{
		SmoothSideFollow = 0,
		CourseCreatorCamera,
		TallyScreenCamera,
		FlyByCamera,
		ChunksCamera,
		WipeoutCamera,
	}

	#region Inspector data
	public TweenRotation	HammerTween;

	public WhiteScreenFade	WhiteScreenTween;

	public GameObject		WipeoutLogo;
	public GameObject		GlassCrack;
	#endregion

	/// <summary>
	/// Assigned by the first instance's Awake; any later instance destroys its own GameObject, so
	/// other scripts always reach the surviving one through this field.
	/// </summary>
	public static CameraManager		Instance			= null;

	private CameraBase				_currentCamera			= null;
	private CameraType				_currentCameraType		= CameraType.SmoothSideFollow;
	/// <summary>
	/// The behaviour that was active before the latest switch; it stays enabled while the blend
	/// runs, and Update disables it once the blend ends.
	/// </summary>
	private CameraBase				_lastCamera				= null;


	private float					_transitionTotalDuration= 0.0f;
	private float					_currentTransitionTime	= 0.0f;
	/// <summary>
	/// Vector3.zero paired with Quaternion.identity means "not captured yet"; Update stores the
	/// real transform pose on the first blending frame.
	/// </summary>
	private Vector3 				_startInterpolationPosition = Vector3.zero;
	private Quaternion				_startInterpolationRotation = Quaternion.identity;

	/// <summary>
	/// While false, TransitionTo refuses new switches; the flag is reset when the blend completes
	/// or when ClearInteruptionLock is called.
	/// </summary>
	private bool					_isTransitionBreakable	= true;

	private SmoothSideFollow		_smoothSideFollowComponent		= null;
	private CourseCreatorCamera		_courseCreatorCameraComponent	= null;
	private TallyScreenCamera		_tallyScreenCameraComponent		= null;
	private FlyByCamera				_flyByCameraComponent			= null;
	private ChunksCamera			_chunksCameraComponent			= null;
	private WipeoutCamera			_wipeoutCamera					= null;

	private Transform				_cachedTransform	= null;
	private Camera					_camera				= null;

	private GameObject				_hammerGO;
	private bool					_playingWhiteScreenTween = false;

	/// <summary>
	/// Records whether the hammer was visible when a popup opened; HideHammer then consumes this
	/// flag instead of hiding, so the effect stays on screen through that popup.
	/// </summary>
	private bool					_hammerWasActive	= false;

	private int						_gameBackgroundLayer;

	/// <summary>
	/// Set by PlayHammer, read by the next Update and always cleared there, so a request lasts one
	/// frame only.
	/// </summary>
	private bool					_shouldStartHammer				= false;

	/// <summary>
	/// Set only for WipeoutCamera; rotation then completes in 0.2 s regardless of the blend length.
	/// </summary>
	private bool					_veryFastRotationTransition		= false;

	private int						_environmentLayer;
	private int						_overlayLayer;

#region getters

	public Camera MainCamera
	{
		get { return _camera; }
	}

	public CameraBase CurrentCamera
	{
		get { return _currentCamera; }
	}

	public CameraType CurrentCameraType
	{
		get { return _currentCameraType; }
	}
	
	public Vector3 CameraPosition
	{
		get { return _cachedTransform.position; }
	}
#endregion

#region MonoBehaviour functions
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;

			_cachedTransform = transform;

			// Every behaviour must sit on this GameObject; each is disabled so only the ones
			// chosen through TransitionTo run.
			_smoothSideFollowComponent = gameObject.GetComponent<SmoothSideFollow>();
			_smoothSideFollowComponent.enabled = false;

			_courseCreatorCameraComponent = gameObject.GetComponent<CourseCreatorCamera>();
			_courseCreatorCameraComponent.enabled = false;


			_tallyScreenCameraComponent = gameObject.GetComponent<TallyScreenCamera>();
			_tallyScreenCameraComponent.enabled = false;

			_flyByCameraComponent = gameObject.GetComponent<FlyByCamera>();
			_flyByCameraComponent.enabled = false;

			_chunksCameraComponent = gameObject.GetComponent<ChunksCamera>();
			_chunksCameraComponent.enabled = false;

			_wipeoutCamera = gameObject.GetComponent<WipeoutCamera>();
			_wipeoutCamera.enabled = false;

			// The legacy Component.camera shortcut returns the Camera attached to this GameObject.
			_camera = camera;

			_hammerGO = HammerTween.gameObject;
			_hammerGO.SetActive(false);

			WipeoutLogo.SetActive(false);
			GlassCrack.SetActive(false);

			_isTransitionBreakable = true;

			_gameBackgroundLayer = LayerMask.NameToLayer("GameBackground");
			_environmentLayer = LayerMask.NameToLayer("Environment");
			_overlayLayer = LayerMask.NameToLayer("Overlay");

			// Keeps the rig, and the singleton reference to it, alive across scene loads.
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnApplicationPause(bool isPaused)
	{
		if (_camera != null)
		{
			_camera.enabled = !isPaused;
		}
	}

	public void ShowEnvironmentBackground(bool show)
	{
		if (show)
		{
			// Example: if the layer index is 9, bit 1<<9 (512) is added to or removed from the
			// culling mask; & 31 keeps the shift within 0..31.
			_camera.cullingMask |= (1 << (_gameBackgroundLayer & 31));
		}
		else
		{
			_camera.cullingMask &= ~(1 << (_gameBackgroundLayer & 31));
		}
	}
#endregion

#region public
	/// <summary>
	/// Returns the behaviour that is active afterwards. Init is always called with the data, even
	/// when the requested behaviour is already current. A duration of zero or less places the
	/// camera at once.
	/// </summary>
	public CameraBase TransitionTo(CameraType aCameraType, float aTransitionTime, object data, bool isTransitionBreakable = true)
	{
		if ( !_isTransitionBreakable )
		{
			if (_lastCamera != null)
			{
				_lastCamera.enabled = false;
			}
			return _currentCamera;
		}

		CameraBase newCamera = GetCameraFromType(aCameraType);
		if (newCamera != null)
		{
			// When the same behaviour is requested again, the blend timer and the start pose are
			// left unchanged, and only Init runs again.
			if (_currentCamera != newCamera)
			{
				_veryFastRotationTransition = false;

				_isTransitionBreakable = isTransitionBreakable;
				// A behaviour from two switches back that is still enabled because its blend did
				// not finish is turned off here, so at most the outgoing and incoming behaviours
				// run.
				if (_lastCamera != null && _lastCamera != _currentCamera)
				{
					_lastCamera.enabled = false;
				}

				// When returning to side-follow, the outgoing behaviour stops updating at once
				// instead of at the end of the blend.
				if (_currentCamera != null && aCameraType == CameraType.SmoothSideFollow)
				{
					_currentCamera.enabled = false;
				}
				else if (aCameraType == CameraType.WipeoutCamera)
				{
					_veryFastRotationTransition = true;
				}

				_lastCamera = _currentCamera;

				_currentCamera = newCamera;
				_currentCameraType = aCameraType;
				_currentTransitionTime = 0.0f;
				_transitionTotalDuration = aTransitionTime;

				_currentCamera.enabled = true;

				// Resets the capture marker so the next Update records the real transform pose as
				// the blend start.
				_startInterpolationPosition = Vector3.zero;
				_startInterpolationRotation = Quaternion.identity;
			}
			// Init receives the current transform pose so the new behaviour can begin its own
			// damping from where the view is now.
			_currentCamera.Init(data, _cachedTransform.position, _cachedTransform.rotation);

			// For a zero duration Update also takes its direct-follow branch, because elapsed time
			// is already at least the duration.
			if (_transitionTotalDuration <= 0.0f)
			{
				_cachedTransform.position = _currentCamera.WantedCameraPosition;
				_cachedTransform.rotation = _currentCamera.WantedCameraRotation;
			}
		}

		return _currentCamera;
	}

	public CameraBase GetCameraFromType(CameraType aCameraType)
	{
		switch (aCameraType)
		{
			case CameraType.CourseCreatorCamera:
				return _courseCreatorCameraComponent;

			case CameraType.TallyScreenCamera:
				return _tallyScreenCameraComponent;

			case CameraType.FlyByCamera:
				return _flyByCameraComponent;

			case CameraType.ChunksCamera:
				return _chunksCameraComponent;

			case CameraType.WipeoutCamera:
				return _wipeoutCamera;
		}

		// SmoothSideFollow and any value not listed above both map to the side-follow component.
		return _smoothSideFollowComponent;
	}

	public void SnapToTarget()
	{
		if (_currentCamera == _smoothSideFollowComponent)
		{
			_smoothSideFollowComponent.SnapToTarget();
		}
	}

	/// <summary>
	/// Only prepares the hammer; Update shows it and plays the tween on the next frame, if the
	/// avatar checks there pass.
	/// </summary>
	public void PlayHammer()
	{
		//disallow respawn for now, hammer might not hit floor.
		GameManager.Instance.AvatarController.AllowRespawn = false;
		HammerTween.ResetToBeginning();
		WipeoutLogo.layer = _overlayLayer;
		_hammerGO.layer = _overlayLayer;
		_shouldStartHammer = true; // Start tween in the next Update loop

	}

	public void HideHammer()
	{
		if (_hammerWasActive)
		{
			_hammerWasActive = false;
		}
		else
		{
			// HideHammer only hides the objects when no popup consumed the request through
			// _hammerWasActive; the start request is cancelled in every case.
			_hammerGO.SetActive(false);
			WipeoutLogo.SetActive(false);
			GlassCrack.SetActive(false);
		}
		_shouldStartHammer = false;
	}

	/// <summary>
	/// While a popup is shown, the hammer and logo move to the environment layer; they return to
	/// the overlay layer when it closes.
	/// </summary>
	public void OnPopup(bool popupShown)
	{
		if (popupShown)
		{
			_hammerWasActive = _hammerGO.activeSelf;
			WipeoutLogo.layer = _environmentLayer;
			_hammerGO.layer = _environmentLayer;
		}
		else
		{
			_hammerGO.layer = _overlayLayer;
			WipeoutLogo.layer = _overlayLayer;
			if (_hammerWasActive)
			{
				_hammerWasActive = false;
			}
		}
	}

	public void PlayWhiteScreenFade()
	{
		// Later calls are ignored until OnWhiteScreenTweenEnd clears the flag, so the fade cannot
		// restart halfway through.
		if (!_playingWhiteScreenTween)
		{
			WhiteScreenTween.FadeToWhite();
			_playingWhiteScreenTween = true;
		}
	}

	public void OnWhiteScreenTweenEnd()
	{
		_playingWhiteScreenTween = false;
	}

#endregion

#region private
	void Update()
	{
		GameManager gameManager = GameManager.Instance;
		AvatarController avatarController = gameManager.AvatarController;


		// The hammer starts only if it was requested this frame, respawn is still blocked, and the
		// avatar's wipe-out wait is above 1.
		if (avatarController != null
			&& _shouldStartHammer
			&& !avatarController.AllowRespawn
			&& avatarController.AvatarControllerData.WipeOutTimeToWait > 1)
		{
			_hammerGO.SetActive(true);
			HammerTween.PlayForward();
			SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Transition_Hammer", null);
		}

		// Cleared whether or not the checks passed, so a rejected request is dropped instead of
		// retried.
		_shouldStartHammer = false;

		if (_currentCamera != null)
		{
			_currentTransitionTime += Time.deltaTime;
			// When the blend is over, or there is nothing to blend from, the camera copies the
			// behaviour's real pose and the transition lock is released.
			if (_currentTransitionTime >= _transitionTotalDuration || _lastCamera == null)
			{
				_cachedTransform.position = _currentCamera.RealCameraPosition;
				_cachedTransform.rotation = _currentCamera.RealCameraRotation;

				if (_lastCamera != null)
				{
					_lastCamera.enabled = false;
				}
				_isTransitionBreakable = true;
			}
			else
			{
				if (   _startInterpolationPosition == Vector3.zero 
					&& _startInterpolationRotation == Quaternion.identity)
				{
					_startInterpolationPosition = _cachedTransform.position;
					_startInterpolationRotation = _cachedTransform.rotation;
				}

				// Example: duration 0.5 s, 0.25 s elapsed, factor 0.5. Vector3.Slerp treats
				// positions as vectors from the world origin, so the path curves around the origin
				// instead of going straight.
				var transition = _currentTransitionTime / _transitionTotalDuration;
				_cachedTransform.position = Vector3.Slerp(_startInterpolationPosition, _currentCamera.RealCameraPosition, transition);

				if (!_veryFastRotationTransition)
				{
					_cachedTransform.rotation = Quaternion.Slerp(_startInterpolationRotation, _currentCamera.RealCameraRotation, transition);
				}
				else
				{
					// Example: after 0.1 s the rotation factor is 0.5; from 0.2 s on it is 1 and
					// the view faces the target while the position is still blending.
					var transitionRotationTime = Mathf.Min(_currentTransitionTime, 0.2f);
					var transitionRotation = transitionRotationTime / 0.2f;
					_cachedTransform.rotation = Quaternion.Slerp(_startInterpolationRotation, _currentCamera.RealCameraRotation, transitionRotation);
				}
			}

			// Logo and crack appear once the hammer tween passes its midpoint; checking the logo's
			// active state makes this happen only once per hammer play.
			if (_hammerGO.activeSelf && !WipeoutLogo.activeSelf && HammerTween.tweenFactor > 0.5f)
			{
				WipeoutLogo.SetActive(true);
				GlassCrack.SetActive(true);
			}

			if (GlassCrack.activeSelf && gameManager != null && gameManager.UIManager != null)
			{
				
				// The crack drops to the environment layer while the pause menu or store is open,
				// and goes back to the overlay layer otherwise.
				if (gameManager.UIManager.PauseMenu.gameObject.activeSelf 
					|| gameManager.UIManager.Store.gameObject.activeSelf)
				{
					GlassCrack.layer = _environmentLayer;
				}
				else
				{
					GlassCrack.layer = _overlayLayer;
				}
			}
		}
	}

	/// <summary>
	/// Allows transitions to be interrupted again before the current blend ends.
	/// </summary>
	public void ClearInteruptionLock()
	{
		_isTransitionBreakable = true;
	}

	public void HammerTweenDone()
	{
		// At the end of the tween, the hammer and logo leave the overlay layer.
		_hammerGO.layer = _environmentLayer;
		WipeoutLogo.layer = _environmentLayer;
	}
#endregion
}
