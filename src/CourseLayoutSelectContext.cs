/// <summary>
/// Context for the course layout select menu and its associated components.
/// </summary>
public class CourseLayoutSelectContext : MenuLoaderContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CourseLayoutSelectContext"/> class.
    /// </summary>
    /// <param name="domain">Domain to be loaded into.</param>
    public CourseLayoutSelectContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // Added with a dependency, so its enter step follows that of the menu loader component,
        // which the base constructor has already added.
        AddWithDependency(new CourseLayoutSelectComponent());
    }
}
