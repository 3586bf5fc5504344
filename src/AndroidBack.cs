/*
 * Routes the Android back key (Escape) to the screen on top. Screens register a handler when they
 * show or gain focus and unregister it when they hide or lose focus; a press calls only the most
 * recent registration. Presses are ignored while a tutorial step locks the hardware back key.
 * Like UnityServiceManager it is a persistent GameObject created on first access, so it gets its
 * own Update and survives scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidBack : MonoBehaviour
{
	private static AndroidBack _instance;

	/// <summary>
	/// Registered handlers, most recent last; each handler appears at most once.
	/// </summary>
	private List<EventHandler> _handlers = new List<EventHandler>();

	public static AndroidBack Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject androidBackGameObject = new GameObject("AndroidBack");
				DontDestroyOnLoad(androidBackGameObject);
				_instance = androidBackGameObject.AddComponent<AndroidBack>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Puts the handler on top. A handler that is already registered (equal delegate: same
	/// target and method) moves to the top instead of being added twice, so screens that register
	/// both on bind and on focus need only one unregister.
	/// </summary>
	public void Register(EventHandler handler)
	{
		_handlers.Remove(handler);
		_handlers.Add(handler);
	}

	/// <summary>
	/// Removes the handler, compared by delegate equality, so a new delegate for the same method
	/// and object removes the registered one.
	/// </summary>
	public void Unregister(EventHandler handler)
	{
		_handlers.Remove(handler);
	}

	private void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape) || _handlers.Count == 0)
			return;

		if (TutorialManager.Instance.LockHardwareBack)
			return;

		_handlers[_handlers.Count - 1](this, EventArgs.Empty);
	}
}
