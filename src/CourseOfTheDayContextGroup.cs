/*
 * Registers the two Course of the Day screens with the flow domain and builds a new context for
 * either one on request. The enum values 1 and 2 are the ids passed as uint, and any other id
 * throws InvalidOperationException.
 */
using System;
using GameFlowSystem;
using UnityEngine;

public class CourseOfTheDayContextGroup : ContextGroup
{
    public enum ContextUid : uint
    {
        CourseOfTheDay = 1,
        CourseOfTheDayResult
    }

    public CourseOfTheDayContextGroup(Domain domain) : 
    base(domain)
    {
        RegisterContextUid((uint)ContextUid.CourseOfTheDay);
        RegisterContextUid((uint)ContextUid.CourseOfTheDayResult);
    }

    protected override Context CreateContext(uint aContextUid)
    {
        Context context = null;

        switch ((ContextUid)aContextUid)
        {
            case ContextUid.CourseOfTheDay:
                context = new CourseOfTheDayMenuContext(Domain);
                break;
			case ContextUid.CourseOfTheDayResult:
                context = new CourseOfTheDayResultContext(Domain);
                break;
			default:
			throw new InvalidOperationException("Invalid context uid");
        }

        return context;
    }
}
