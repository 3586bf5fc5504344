/*
 * Camera for trigger zones: Init combines CameraTrigger parameters with SmoothSideFollow's offset
 * and rotation and records the avatar's x on entry. LateUpdate then recomputes a wanted pose from
 * the avatar and eases the real pose toward it, and CameraManager reads that real pose to place
 * the camera.
 */
using UnityEngine;

public class ChunksCamera : CameraBase
{
	private float			_rotationDamping;

	private AvatarController _targetToFollow;
	/// <summary>
	/// Horizontal motion is scaled around this entry x. Example: entry 10, avatar at 20, ratio 0.5,
	/// offset 0 gives camera x 15, so the camera moves half as far as the avatar.
	/// </summary>
	private float			_avatarEnteredPositionInX;

	private Vector3			_positionOffset		= Vector3.zero;
	private Vector3			_rotation			= Vector3.zero;
	private Vector3			_positionDamping	= Vector3.zero;
	private float			_avatarMovementRatioInX = 1.0f;

	public float			FloorHeightLimit = 4.5f;	

	public override void Init(object data, Vector3 currentCameraPosition, Quaternion currentCameraRotation)
	{
		base.Init(data, currentCameraPosition, currentCameraRotation);

		CameraTrigger.CameraTriggerParameters parameters = data as CameraTrigger.CameraTriggerParameters;

		// Data that is null or of another type leaves the earlier settings and target unchanged,
		// so LateUpdate keeps using them.
		if (parameters != null)
		{
			_targetToFollow = GameManager.Instance.AvatarController;
			
			if (_targetToFollow != null)
			{
				SmoothSideFollow smoothSidewayCamera = CameraManager.Instance.GetCameraFromType(CameraManager.CameraType.SmoothSideFollow) as SmoothSideFollow;

				_positionOffset = parameters.PositionOffset + smoothSidewayCamera.PositionOffset;
				_rotation = parameters.RotationOffset + smoothSidewayCamera.Rotation;
				_positionDamping = parameters.PositionDamping;
				_rotationDamping = parameters.RotationDamping;
				_avatarMovementRatioInX = parameters.AvatarMovementRatioInX;
				_avatarEnteredPositionInX = _targetToFollow.CachedTransform.position.x;

				MoveCamera();
				RotateCamera();
			}
		}
	}

	void LateUpdate()
	{
		if (_targetToFollow != null)
		{
			MoveCamera();
			RotateCamera();
		}
	}

	private void MoveCamera()
	{
		_wantedCameraPosition = new Vector3(   _positionOffset.x + _avatarEnteredPositionInX + (_targetToFollow.TransformToFollow.position.x - _avatarEnteredPositionInX) * _avatarMovementRatioInX
											,  _positionOffset.y + _targetToFollow.TransformToFollow.position.y
											,  _positionOffset.z + _targetToFollow.TransformToFollow.position.z);

		// The wanted height never goes below FloorHeightLimit, even when the avatar drops lower.
		if (_wantedCameraPosition.y < FloorHeightLimit)
		{
			_wantedCameraPosition.y = FloorHeightLimit;
		}

		// Per axis, damping of zero or less snaps to the wanted value; a positive value closes
		// damping times deltaTime of the gap. Example: 5 at 0.02 s closes 10% of it.
		_realCameraPosition = new Vector3(   _positionDamping.x > 0.0f ? Mathf.Lerp(_realCameraPosition.x, _wantedCameraPosition.x, _positionDamping.x * Time.deltaTime) : _wantedCameraPosition.x
											,_positionDamping.y > 0.0f ? Mathf.Lerp(_realCameraPosition.y, _wantedCameraPosition.y, _positionDamping.y * Time.deltaTime) : _wantedCameraPosition.y
											,_positionDamping.z > 0.0f ? Mathf.Lerp(_realCameraPosition.z, _wantedCameraPosition.z, _positionDamping.z * Time.deltaTime) : _wantedCameraPosition.z);
	}

	private void RotateCamera()
	{
		_wantedCameraRotation = QuaternionTools.Vector3ToQuaternion(_rotation);
		// RotationDamping is the most degrees turned per frame; zero or less passes
		// float.MaxValue, so the rotation snaps.
		_realCameraRotation = Quaternion.RotateTowards(_realCameraRotation, _wantedCameraRotation, _rotationDamping > 0.0f ? _rotationDamping : float.MaxValue);
	}
}
