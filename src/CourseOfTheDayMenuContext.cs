/*
 * Builds the Course Of The Day menu context from a single Course Of The Day menu component.
 */
using UnityEngine;

/// <summary>
/// Context for the Course Of The Day menu and its associated components.
/// </summary>
public class CourseOfTheDayMenuContext : GameFlowSystem.Context
{
	public CourseOfTheDayMenuContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		Add(new CourseOfTheDayMenuComponent());
	}
}
