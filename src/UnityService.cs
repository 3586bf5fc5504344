/*
 * Base for lazily created singleton services: the first access to Instance or Instantiate builds T
 * through its parameterless constructor and registers it with UnityServiceManager, which then
 * calls its hooks; coroutines run on the manager's GameObject.
 */
using System.Collections;
using System;

public class UnityService<T> : IUnityService where T : class, IUnityService
{
	private static T _instance;

	public bool IsPaused { get; set; }

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				NewInstance();
			}

			return _instance;
		}
	}

	public static bool IsInstantiated()
	{
		return _instance != null;
	}

	public static void Instantiate()
	{
		if (_instance == null)
		{
			NewInstance();
		}
	}

	public virtual void Start()
	{}

	public virtual void Update()
	{}

	public virtual void OnApplicationPauseOrQuit(bool pause)
	{}

	static void NewInstance()
	{
		_instance = Activator.CreateInstance<T>();
		UnityServiceManager.Instance.Register(_instance);
	}

	protected void StartCoroutine(IEnumerator coroutine)
	{
		UnityServiceManager.Instance.StartCoroutine(coroutine);
	}
}
