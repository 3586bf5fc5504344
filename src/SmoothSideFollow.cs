/*
 * Keeps a camera beside an avatar, springing its position toward the avatar plus a fixed offset
 * and turning toward a fixed angle. Init stores the target and arms a one-shot snap. After that,
 * only one of Update or FixedUpdate drives DoUpdate each frame, chosen by whether the avatar is
 * ragdolled, and neither runs once it is wiped out. Each step snaps if armed, then moves, rotates
 * and advances the shake, which works on the same _realCameraPosition through the IShakeableObject
 * members. While moving, the camera also reveals the energy drink button inside a small x window
 * past its starting position.
 */
using UnityEngine;

public class SmoothSideFollow : CameraBase, IShakeableObject
{
    public Vector3 PositionOffset = Vector3.zero;
    public Vector3 Rotation = Vector3.zero;
    public Vector3 PositionDamping = Vector3.zero;
	
	public float RotationDamping;
	
	public float FloorHeightLimit = 4.5f;
	
	private AvatarController _targetToFollow;
	
	private ShakeableObject _shakeableObject = new ShakeableObject();
	
	private bool _forceSnap;
	
	/// <summary>
	/// Camera position at Init; the drink-button window is measured from its x.
	/// </summary>
	private Vector3 _initialPosition = Vector3.zero;
	
    //--------------------------------------------------------------
    public override void Init(object data, Vector3 currentCameraPosition, Quaternion currentCameraRotation)
    {
        base.Init(data, currentCameraPosition, currentCameraRotation);
		_initialPosition.Set(currentCameraPosition.x, currentCameraPosition.y, currentCameraPosition.z);
        AvatarController controller = data as AvatarController;
		_forceSnap = true;
        _targetToFollow = controller;

        if(_targetToFollow != null)
        {
            // Uses the same time step the later updates will use, the fixed step while ragdolled.
            // The snap armed above only takes effect on the next DoUpdate.
            MoveCamera(_targetToFollow.IsRagdolled ? Time.fixedDeltaTime : Time.deltaTime);
            RotateCamera();
        }
    }

    private void FixedUpdate()
    {
        if (_targetToFollow != null && _targetToFollow.IsRagdolled && !_targetToFollow.IsWipedOut) 
        {
            // Ragdoll physics moves the avatar in fixed steps, so the camera follows here using
            // the manager's default fixed delta.
            DoUpdate(TimeScaleManager.Instance.DefaultFixedDeltaTime);
        }
    }
    
    private void Update()
    {
        if (_targetToFollow != null && !_targetToFollow.IsRagdolled && !_targetToFollow.IsWipedOut) 
        {
            DoUpdate(Time.deltaTime);
        }	
    }
    
    private void DoUpdate(float deltaTime)
    {
        if (_targetToFollow != null)
        {
            CheckForceSnapPosition();
            MoveCamera(deltaTime);
            RotateCamera();

            // Shaking runs after the spring, so what it writes through ISetPosition is applied
            // after this frame's spring step.
            _shakeableObject.Update(deltaTime);
        }
    }

	private void CheckForceSnapPosition()
	{
		if(_forceSnap && _targetToFollow != null) 
		{
	        // Jumps straight to target plus offset with no spring and no floor clamp; clearing the
	        // flag makes this happen once per request.
	        _realCameraPosition = _targetToFollow.TransformToFollow.position + PositionOffset;
	        _realCameraRotation = QuaternionTools.Vector3ToQuaternion(Rotation);
			_forceSnap = false;
		}       
	}
    
    public void SnapToTarget()
    {
        _forceSnap = true;
    }
    
    private void MoveCamera(float deltaTime)
    {
        if (_targetToFollow == null)
        {
            return;
        }

        _wantedCameraPosition = PositionOffset + _targetToFollow.TransformToFollow.position;

        // Example: target y 1 with offset y 2 gives 3, which is raised to the default limit 4.5.
        if (_wantedCameraPosition.y < FloorHeightLimit)
        {
            _wantedCameraPosition.y = FloorHeightLimit;
        }

        MathUtils.CriticallyDampedSpring(out _realCameraPosition, PositionDamping, _realCameraPosition, _wantedCameraPosition, deltaTime);
		
		// Example: with an initial x of 10 the button is shown while x lies strictly between 10.15
		// and 10.85; this path only ever shows it, never hides it.
		if(_realCameraPosition.x > _initialPosition.x + .15f && _realCameraPosition.x < _initialPosition.x + .85f  && GameManager.Instance.ConsumableUI && !TimeScaleManager.Instance.IsPaused() && !GameManager.Instance.ConsumableUI.IsButtonVisible(ConsumableUI.eButtons.EnergyDrink))
    	{
    		GameManager.Instance.ConsumableUI.SetButtonVisble(ConsumableUI.eButtons.EnergyDrink, true);
    	}
    }
    
    private void RotateCamera()
    {
        _wantedCameraRotation = QuaternionTools.Vector3ToQuaternion(Rotation);
        // The step is in degrees per call, with no deltaTime, so a value of 2 closes a 10 degree
        // gap in five steps; zero or below jumps at once.
        _realCameraRotation = Quaternion.RotateTowards(_realCameraRotation, _wantedCameraRotation, (RotationDamping > 0.0f) ? RotationDamping : float.MaxValue);
    }

    public void StopShaking()
    {
        _shakeableObject.Stop();
    }

    public override void StartShaking(float duration, float intensity, float frequency, float minimumIntensity, bool loopInfinitely)
    {
        _shakeableObject.Start(duration, intensity, frequency, minimumIntensity, loopInfinitely, this);
    }

    #region IShakeableObject

    public void ISetPosition(Vector3 position)
    {
        _realCameraPosition = position;
    }
    
    public Vector3 IGetPosition()
    {
        return _realCameraPosition;
    }

    #endregion
}
