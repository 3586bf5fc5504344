/*
 * Each frame, moves this object to the point on the assigned spline nearest the target, and takes
 * the spline's rotation when followSplineRotation is set. With no target assigned, Awake disables
 * the component, so Update never runs.
 */
using UnityEngine;

public class CameraSplineRailsComponent : MonoBehaviour 
{
	public bool			followSplineRotation;

	public GameObject	spline;
	public GameObject	target;

	private Transform	_cachedTransform;
	private Transform	_cachedTargetTransform;

	private SplineController SplineController { get; set;}

	void Awake()
	{
		_cachedTransform = transform;
		if (target != null)
		{
			_cachedTargetTransform = target.transform;
		}
		else
		{
			enabled = false;
		}
	}
	
	void Start()
	{
		SplineController = spline.GetComponent<SplineController>();
	}
	
	void Update()
	{
		if (target)
		{
			Spline.SplineNode splineNode = SplineController.Spline.GetNearestPointOnSpline(_cachedTargetTransform.position);

			_cachedTransform.position = splineNode.Position;

			if (followSplineRotation)
			{
				_cachedTransform.rotation = splineNode.Rotation;
			}
		}
	}
}
