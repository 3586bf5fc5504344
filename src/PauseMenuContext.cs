/// <summary>
/// Context for the pause menu and its associated components.
/// </summary>
public class PauseMenuContext : GameFlowSystem.Context
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PauseMenuContext"/> class.
	/// </summary>
	/// <param name="domain">Domain.</param>
	public PauseMenuContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		// Holds only the pause menu component, added without an enter dependency on any other
		// component.
		Add(new PauseMenuComponent());
	}
}
