/// <summary>
/// Context for the options menu and its associated components.
/// </summary>
public class PauseMenuOptionsContext : GameFlowSystem.Context
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PauseMenuOptionsContext"/> class.
	/// </summary>
	/// <param name="domain">Domain.</param>
	public PauseMenuOptionsContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		// Reuses the options menu component with true, where the main options context passes
		// false.
		Add(new OptionsMenuComponent(true));
	}
}
