/*
 * Declares the today and yesterday sub-context values. The constructor passes only the domain to
 * the base context and adds no components.
 */
using UnityEngine;

/// <summary>
/// Context for the Course of the day and its components.
/// </summary>
public class CourseOfTheDayContext : GameFlowSystem.Context
{
	/// <summary>
	/// Sub contexts for the Course of the day view.
	/// </summary>
	public enum Subcontext 
	{
		TodaysCourse = 0,
		YesterdayCourse
	};
	
	public CourseOfTheDayContext(GameFlowSystem.Domain domain, Subcontext subcontext)
	: base(domain)
	{
	}
}
