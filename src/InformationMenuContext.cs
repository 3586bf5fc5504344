/// <summary>
/// Context for the information menu and its associated components.
/// </summary>
public class InformationMenuContext : GameFlowSystem.Context
{
	/// <summary>
	/// Initializes a new instance of the <see cref="InformationMenuContext"/> class.
	/// </summary>
	/// <param name="domain">Domain.</param>
	public InformationMenuContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		// Adds the information menu component with plain Add, so it has no enter dependency on a
		// menu loader component.
		Add(new InformationMenuComponent());
	}
}
