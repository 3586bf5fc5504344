/// <summary>
/// Context for the episode select menu and its associated components.
/// </summary>
public class EpisodeSelectMenuContext : MenuLoaderContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EpisodeSelectMenuContext"/> class.
    /// </summary>
    /// <param name="domain">Domain.</param>
    public EpisodeSelectMenuContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        // Added through AddWithDependency, so the episode select component enters only once the
        // menu loader component has entered.
        AddWithDependency(new EpisodeSelectMenuComponent());
    }
}
