/*
 * A base camera that stores a real pose, recorded by Init, and a wanted pose. The base never
 * writes the wanted pose, so only derived classes can set it through the protected fields. Init
 * ignores its data argument.
 */
using UnityEngine;


public class CameraBase : MonoBehaviour
{
	#region Attributes
	protected Vector3 _realCameraPosition;
	protected Quaternion _realCameraRotation;
	
	protected Vector3 _wantedCameraPosition;
	protected Quaternion _wantedCameraRotation;
	#endregion

	#region Getters
	public Vector3 RealCameraPosition
	{
		get
		{
			return _realCameraPosition;
		}
	}

	public Quaternion RealCameraRotation
	{
		get
		{
			return _realCameraRotation;
		}
	}
	#endregion

	#region Getters
	public Vector3 WantedCameraPosition
	{
		get
		{
			return _wantedCameraPosition;
		}
	}
	public Quaternion WantedCameraRotation
	{
		get
		{
			return _wantedCameraRotation;
		}
	}
	#endregion

	#region Instance Methods
	public virtual void Init(object data, Vector3 currentCameraPosition, Quaternion currentCameraRotation)
	{
		_realCameraPosition = currentCameraPosition;
		_realCameraRotation = currentCameraRotation;
	}

	/// <summary>
	/// Empty here, so calling it on a camera type that does not override it has no effect.
	/// </summary>
	public virtual void StartShaking( float duration, float intensity, float frequency, float minimumIntensity, bool loopInfinitely )
	{}

	#endregion
}
