/// <summary>
/// Context for the options menu and its associated components.
/// </summary>
public class OptionsMenuContext : GameFlowSystem.Context
{
	/// <summary>
	/// Initializes a new instance of the <see cref="OptionsMenuContext"/> class.
	/// </summary>
	/// <param name="domain">Domain.</param>
	public OptionsMenuContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		// Passes false to the options component, where the pause-menu options context passes true
		// to the same component.
		Add(new OptionsMenuComponent(false));
	}
}
