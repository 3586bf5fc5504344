/// <summary>
/// Context for the course creator menu and its associated components.
/// </summary>
public class CourseCreatorMenuContext : MenuLoaderContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CourseCreatorMenuContext"/> class.
    /// </summary>
    /// <param name="domain">Domain.</param>
    public CourseCreatorMenuContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // Registered through AddWithDependency, so its enter step waits for the menu loader
        // component that the base constructor adds first.
        AddWithDependency(new CourseCreatorMenuComponent());
    }
}
