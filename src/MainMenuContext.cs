/// <summary>
/// Context for the main menu and its associated components.
/// </summary>
public class MainMenuContext : MenuLoaderContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MainMenuContext"/> class.
    /// </summary>
    /// <param name="domain">Domain.</param>
    public MainMenuContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // The main menu component is tied to the menu loader component, whose enter step runs
        // first.
        AddWithDependency(new MainMenuComponent());
    }
}
