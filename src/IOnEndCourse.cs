/*
 * Listener for the end of a course: GameManager.OnEndCourse calls EndCourseTriggered on every
 * listener added with AddCourseEndedListener, in the order they were added.
 */
public interface IOnEndCourse
{
    /// <summary>
    /// Called once per listener when the avatar has been centred on the end trigger.
    /// </summary>
    void EndCourseTriggered();
}
