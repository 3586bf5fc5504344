/// <summary>
/// Context for the course theme select menu and its associated components.
/// </summary>
public class CourseThemeSelectContext : MenuLoaderContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CourseThemeSelectContext"/> class.
    /// </summary>
    /// <param name="domain">Domain to be loaded into.</param>
    public CourseThemeSelectContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // Added with a dependency, so the theme select component enters only after the menu loader
        // component added by the base class.
        AddWithDependency(new CourseThemeSelectComponent());
    }
}
