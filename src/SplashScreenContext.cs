/*
 * Builds the splash screen context from a single SplashScreenComponent.
 */
using UnityEngine;

/// <summary>
/// Context for the SplashScreen and its associated components.
/// </summary>
public class SplashScreenContext : GameFlowSystem.Context
{
	public SplashScreenContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		Add(new SplashScreenComponent());
	}
}
