/*
 * Belt obstacle that animates its belt through the shared obstacle update loop and gives the
 * displacement speed along the belt through GetDeplacement.
 */
using UnityEngine;

public class ConveyorComponent : ObstacleBase
{
	#region Fields
	private ConveyorBeltAnimation _animatedScript;
	protected Transform _cachedTransform;

	public float ConveyorSpeed = 2.0f;
	#endregion
	private Vector3 _deplacementSpeed = Vector3.zero;

	protected override void Awake()
	{
		base.Awake();
		
		_cachedTransform = transform;
		_animatedScript = gameObject.GetComponentInChildren<ConveyorBeltAnimation>();

		AudioScript_PlaySoundOnObstacle aps = gameObject.GetComponentInChildren<AudioScript_PlaySoundOnObstacle>();
		if (aps) {
			aps.SetAudioJoint(transform);
			aps.RotationLoopAudioStart(4.0f);
		}
	}

	protected override void Start()
	{
		base.Start();
		if (_animatedScript != null)
		{
			var angle = _cachedTransform.eulerAngles.z;
			// Belt animation speed is the absolute cosine of the z rotation times ConveyorSpeed.
			// It is set once in Start, so later rotation or speed changes don't reach it.
			_animatedScript.Speed = Mathf.Abs(Mathf.Cos(angle * Mathf.Deg2Rad) * ConveyorSpeed);
			_animatedScript.Init();
		}
	}
	
	public Vector3 GetDeplacement()
	{
		// -(forward × up) is the transform's right axis; with no rotation it is (1,0,0), so the
		// result is (2,0,0) at the default speed.
		var perp = -Vector3.Cross(_cachedTransform.forward, _cachedTransform.up);
		var angle = _cachedTransform.eulerAngles.z;
		var cosAngle = Mathf.Abs(Mathf.Cos(angle * Mathf.Deg2Rad));
		var sinAngle = Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad));
		_deplacementSpeed.Set(cosAngle * ConveyorSpeed * perp.x, sinAngle * ConveyorSpeed * perp.y, 0);
		return _deplacementSpeed;
	}
	
	public override void			DoUpdate ()
	{
		if (_animatedScript != null)
		{
			_animatedScript.Execute();
		}
	}
}
