/// <summary>
/// Context for the store and its associated components.
/// </summary>
public class StoreContext : GameFlowSystem.Context
{
	/// <summary>
	/// Sub contexts for the store view.
	/// </summary>
	public enum Subcontext 
	{
		Default = 0,
		SoftCurrency,
		HardCurrency
	};
	
	public StoreContext(GameFlowSystem.Domain domain, Subcontext subcontext)
	: base(domain)
	{
		// The chosen sub-context (default, soft currency or hard currency) is handed to the store
		// component.
		Add(new StoreComponent(subcontext));
	}
}
