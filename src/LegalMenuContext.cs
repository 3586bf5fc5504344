/// <summary>
/// Context for the legal menu and its associated components.
/// </summary>
public class LegalMenuContext : MenuLoaderContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LegalMenuContext"/> class.
    /// </summary>
    /// <param name="domain">Domain to this context in.</param>
    public LegalMenuContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // Added with a dependency on the menu loader component, so the legal menu enters after the
        // loader has entered.
        AddWithDependency(new LegalMenuComponent());
    }
}
