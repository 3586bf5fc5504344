/*
 * Editor camera placed at a target position plus the DefaultPosition offset and facing
 * DefaultRotation. Init takes a boxed Vector3 as data, or null for the origin, and sets a snap
 * flag. The next LateUpdate jumps the real pose to the wanted pose, and later frames damp toward
 * targets passed through SetCurrentTargetPosition.
 */
using UnityEngine;

public class CourseCreatorCamera : CameraBase
{

	public Vector3		DefaultPosition			= Vector3.zero;
	public Vector3		DefaultRotation			= Vector3.zero;
	public Vector3		DefaultPositionDamping	= Vector3.zero;
	public float		DefaultRotationDamping	= 1;

	private Vector3		_targetPosition;

	private bool		_forceSnap = false;

	private Vector3		_currentPosition;
	private Vector3		_currentRotation;

	public override void Init(object data, Vector3 currentCameraPosition, Quaternion currentCameraRotation)
	{
		base.Init(data, currentCameraPosition, currentCameraRotation);

		// Non-null data must be a boxed Vector3; any other type makes the unboxing cast throw
		// InvalidCastException.
		Vector3 targetPosition = (data == null ? Vector3.zero : (Vector3)data);

		_currentPosition = DefaultPosition;
		_currentRotation = DefaultRotation;

		_targetPosition = targetPosition;

		// Init itself still damps from the previous real pose; the hard snap happens in the first
		// LateUpdate afterwards.
		_forceSnap = true;

		MoveCamera();
		RotateCamera();

	}

	public void SetCurrentTargetPosition(Vector3 aTargetPosition)
	{
		_targetPosition = aTargetPosition;
	}

	void LateUpdate()
	{
		CheckForceSnapPosition();
		MoveCamera();
		RotateCamera();
	}

	private void CheckForceSnapPosition()
	{
		if (_forceSnap)
		{
			_realCameraPosition = _targetPosition + _currentPosition;
			_realCameraRotation = QuaternionTools.Vector3ToQuaternion(_currentRotation);
			_forceSnap = false;
		}
	}

	private void MoveCamera()
	{
		_wantedCameraPosition = _targetPosition + _currentPosition;

		// Same per-axis rule as the trigger camera: zero damping follows the wanted position
		// exactly, positive damping closes damping times deltaTime of the gap each frame.
		_realCameraPosition = new Vector3(   DefaultPositionDamping.x > 0.0f ? Mathf.Lerp(_realCameraPosition.x, _wantedCameraPosition.x, DefaultPositionDamping.x * Time.deltaTime) : _wantedCameraPosition.x
											,DefaultPositionDamping.y > 0.0f ? Mathf.Lerp(_realCameraPosition.y, _wantedCameraPosition.y, DefaultPositionDamping.y * Time.deltaTime) : _wantedCameraPosition.y
											,DefaultPositionDamping.z > 0.0f ? Mathf.Lerp(_realCameraPosition.z, _wantedCameraPosition.z, DefaultPositionDamping.z * Time.deltaTime) : _wantedCameraPosition.z);
	}

	private void RotateCamera()
	{
		_wantedCameraRotation = QuaternionTools.Vector3ToQuaternion(_currentRotation);
		// DefaultRotationDamping is degrees per frame; zero or less makes the rotation snap.
		_realCameraRotation = Quaternion.RotateTowards(_realCameraRotation, _wantedCameraRotation, DefaultRotationDamping > 0.0f ? DefaultRotationDamping : float.MaxValue);
	}
}
