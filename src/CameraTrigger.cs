/*
 * Box trigger that switches CameraManager to ChunksCamera with this trigger's parameters when the
 * avatar's Hips collider enters, and back to SmoothSideFollow following the avatar controller when
 * it leaves. If the fly-by camera is current on entry, a flag defers the switch, and Update
 * performs it on the first frame the fly-by is no longer active.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CameraTrigger : MonoBehaviour
{
	[System.Serializable]
	public class CameraTriggerParameters
	{
		public float RotationDamping;
		public float TransitionTime = 1.0f;
		public Vector3 PositionOffset = Vector3.zero;
		public Vector3 PositionDamping = Vector3.zero;
		public Vector3 RotationOffset = Vector3.zero;
		public float AvatarMovementRatioInX = 1.0f;

		/// <summary>
		/// Not set in the inspector; it is overwritten with the trigger's position before every
		/// switch, so ChunksCamera receives where this trigger sits.
		/// </summary>
		[HideInInspector]
		public Vector3 TriggerPosition = Vector3.zero;
	};

	public CameraTriggerParameters Parameters;

	private int _avatarLayer;
	private bool _needToChangeCamera;

	void Awake()
	{
		_avatarLayer = LayerMask.NameToLayer("Avatar");
	}

	void OnTriggerEnter(Collider hit)
	{
		if (hit.gameObject.layer == _avatarLayer && hit.CompareTag("Hips"))
		{
			if (CameraManager.Instance.CurrentCameraType != CameraManager.CameraType.FlyByCamera)
			{
				Parameters.TriggerPosition = transform.position;
				CameraManager.Instance.TransitionTo(CameraManager.CameraType.ChunksCamera, Parameters.TransitionTime, Parameters);
			}
			else
			{
				_needToChangeCamera = true;
			}
		}
	}

	void Update()
	{
		if (_needToChangeCamera && CameraManager.Instance.CurrentCameraType != CameraManager.CameraType.FlyByCamera)
		{
			_needToChangeCamera = false;
			Parameters.TriggerPosition = transform.position;
			CameraManager.Instance.TransitionTo(CameraManager.CameraType.ChunksCamera, Parameters.TransitionTime, Parameters);
		}
	}

	void OnTriggerExit(Collider hit)
	{
		if (hit.gameObject.layer == _avatarLayer && hit.CompareTag("Hips"))
		{
			// Clearing the pending flag on exit means a trigger that is entered and left during
			// the fly-by never switches the camera.
			_needToChangeCamera = false;
			CameraManager.Instance.TransitionTo(CameraManager.CameraType.SmoothSideFollow, Parameters.TransitionTime, GameManager.Instance.AvatarController);
		}
	}
}
