/*
 * Follows the avatar on the results screen using one of two offset and angle presets. Init selects
 * the first preset and places the camera immediately. SetSecondMode swaps in the second preset,
 * which LateUpdate then eases toward each frame after the avatar has moved.
 */
using UnityEngine;

public class TallyScreenCamera : CameraBase
{
    public Vector3 DefaultPosition1 = Vector3.zero;
    public Vector3 DefaultRotation1 = Vector3.zero;
	public Vector3 DefaultPosition2 = Vector3.zero;
    public Vector3 DefaultRotation2 = Vector3.zero;
    public Vector3 DefaultPositionDamping = Vector3.zero;
    public float DefaultRotationDamping = 1f;
    
    private AvatarController _targetToFollow;
    private Vector3 _currentPosition;
    private Vector3 _currentRotation;
	private bool _isInFirstMode;
    
    //--------------------------------------------------------------
    public override void Init(object data, Vector3 currentCameraPosition, Quaternion currentCameraRotation)
    {
        base.Init(data, currentCameraPosition, currentCameraRotation);
        AvatarController controller = data as AvatarController;
        _currentPosition = DefaultPosition1;
        _currentRotation = DefaultRotation1;
        _targetToFollow = controller;
		_isInFirstMode = true;
        // MoveCamera reads the target without a null check, so data must be an AvatarController
        // here.
        MoveCamera();
        RotateCamera();
    }
    
    public void SetSecondMode()
    {
        _currentPosition = DefaultPosition2;
        _currentRotation = DefaultRotation2;
		_isInFirstMode = false;
    }
    
    private void LateUpdate()
    {
        if (_targetToFollow != null)
        {
            MoveCamera();
            RotateCamera();
        }
    }
    
    private void MoveCamera()
    {
		_wantedCameraPosition = _targetToFollow.TransformToFollow.position + _currentPosition;
		// Each axis lerps by its damping times deltaTime, and Lerp clamps that to 1; for example,
		// damping 2 at 0.02 s moves 4% of the gap, and zero damping snaps that axis.
		_realCameraPosition = new Vector3(
            DefaultPositionDamping.x > 0.0f ? Mathf.Lerp(_realCameraPosition.x, _wantedCameraPosition.x, DefaultPositionDamping.x * Time.deltaTime) : _wantedCameraPosition.x ,
            DefaultPositionDamping.y > 0.0f ? Mathf.Lerp(_realCameraPosition.y, _wantedCameraPosition.y, DefaultPositionDamping.y * Time.deltaTime) : _wantedCameraPosition.y ,
            DefaultPositionDamping.z > 0.0f ? Mathf.Lerp(_realCameraPosition.z, _wantedCameraPosition.z, DefaultPositionDamping.z * Time.deltaTime) : _wantedCameraPosition.z);
			
    }
    
    private void RotateCamera()
    {
        _wantedCameraRotation = QuaternionTools.Vector3ToQuaternion(_currentRotation);
        // Turns at most DefaultRotationDamping degrees per call; a value of zero or below jumps
        // straight to the preset angle.
        _realCameraRotation = Quaternion.RotateTowards(_realCameraRotation, _wantedCameraRotation, (DefaultRotationDamping > 0.0f) ? DefaultRotationDamping : float.MaxValue);
    }
}
