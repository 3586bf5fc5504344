/// <summary>
/// Context for the Course Editor delete popup.
/// </summary>
public class CourseDeletePopupContext : GameFlowSystem.Context
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CourseDeletePopupContext"/> class.
    /// </summary>
    /// <param name="domain">Domain to set up this context in.</param>
    public CourseDeletePopupContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // Plain Add with no enter ordering against other components; this context holds only the
        // delete popup component.
        Add(new CourseDeletePopupComponent());
    }
}
