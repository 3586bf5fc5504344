/*
 * Persistent GameObject, created on first access and kept across scene loads, that drives
 * registered plain services: each frame it counts the frame, calls Start once on newly registered
 * services, then Update on each unpaused one, and forwards application pause and quit.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityServiceManager : MonoBehaviour
{
	private static UnityServiceManager _instance;
	private List<IUnityService> _services;
	private List<IUnityService> _servicesToStart;

	public List<string> Services;

	public static UnityServiceManager Instance
	{
		get
		{
			return GetInstance();
		}
	}

	private uint _frameCount;

	public uint FrameCount
	{
		get
		{
			return _frameCount;
		}
	}

	private static UnityServiceManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject unityServiceManagerGameObject = new GameObject("UnityServiceManager");
			DontDestroyOnLoad(unityServiceManagerGameObject);
			_instance = unityServiceManagerGameObject.AddComponent<UnityServiceManager>();
		}

		return _instance;
	}

	public void Awake()
	{
		_services = new List<IUnityService>();
		_servicesToStart = new List<IUnityService>();
		Services = new List<string>();
	}

	/// <summary>
	/// Null services are logged and not added; a new service gets Start at the next Update, before
	/// its first Update there.
	/// </summary>
	public void Register(IUnityService service)
	{
		if (service != null)
		{
			_services.Add(service);
			_servicesToStart.Add(service);
			Services.Add(service.GetType().ToString());
		}
		else
		{
			Logger.LogError("Trying to register a null service");
		}
	}

	private void Update()
	{
		_frameCount++;

		if (_servicesToStart.Count != 0)
		{
			for (int i = 0; i < _servicesToStart.Count; i++)
			{
				_servicesToStart[i].Start();
			}
			_servicesToStart.Clear();
		}

		int serviceCount = _services.Count;
		for (int i = 0; i < serviceCount; i++)
		{
			IUnityService service = _services[i];
			if (!service.IsPaused)
			{
				service.Update();
			}
		}		
	}

	private void OnApplicationPause()
	{
		foreach (IUnityService service in _services)
		{
			service.OnApplicationPauseOrQuit(true);
		}
	}

	private void OnApplicationQuit()
	{
		foreach (IUnityService service in _services)
		{
			service.OnApplicationPauseOrQuit(false);
		}
	}	
}
