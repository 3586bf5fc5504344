/// <summary>
/// Context for the course menu and its associated components.
/// </summary>
public class CourseMenuContext : MenuLoaderContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CourseMenuContext"/> class.
    /// </summary>
    /// <param name="domain">Domain.</param>
    public CourseMenuContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // Goes through AddWithDependency, so the menu loader component enters before this course
        // menu component does.
        AddWithDependency(new CourseMenuComponent());
    }
}
