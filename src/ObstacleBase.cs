/*
 * Base for centrally updated obstacles. Awake caches the transform and a renderer, Start registers
 * the obstacle with ObstaclesUpdateManager and OnDestroy unregisters it. Each subclass supplies
 * DoUpdate.
 */
using UnityEngine;

public abstract class ObstacleBase : MonoBehaviour
{
	#region Properties
	public Transform CachedTransform { get; private set; }
	public Renderer CachedRenderer { get; private set; }

	#endregion //Properties

	#region Methods
	
	protected virtual void Awake()
	{
		CachedTransform = gameObject.transform;
		// The search includes this object itself, and CachedRenderer stays null when no renderer
		// exists.
		CachedRenderer = GetComponentInChildren<Renderer>();
	}
	
	protected virtual void Start()
	{
		ObstaclesUpdateManager.Instance.RegisterObstacle(this);
	}

	private void OnDestroy()
	{
		ObstaclesUpdateManager.Instance.UnregisterObstacle(this);
	}
	
	public abstract void DoUpdate();
	#endregion //Methods
}
