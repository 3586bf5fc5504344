/*
 * Wraps the Course Of The Day result screen in a context that holds only its result component.
 */
using UnityEngine;

/// <summary>
/// Context for the Course Of The Day result menu and its associated components.
/// </summary>
public class CourseOfTheDayResultContext : GameFlowSystem.Context
{
	public CourseOfTheDayResultContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		Add(new CourseOfTheDayResultComponent());
	}
}
