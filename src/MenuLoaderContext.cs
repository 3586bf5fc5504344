/// <summary>
/// Base context for all menu contexts.
/// </summary>
public abstract class MenuLoaderContext : GameFlowSystem.Context
{
    /// <summary>
    /// Created in the base constructor, so it already exists when a subclass constructor calls
    /// AddWithDependency.
    /// </summary>
    protected MenuLoaderComponent _menuLoaderComponent;

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuLoaderContext"/> class.
    /// </summary>
    /// <param name="domain">Domain.</param>
    public MenuLoaderContext(GameFlowSystem.Domain domain)
    : base(domain)
    {
        _menuLoaderComponent = new MenuLoaderComponent();
        Add(_menuLoaderComponent);
    }

    /// <summary>
    /// Adds a context component and sets the dependency to the MenuLoaderComponent.
    /// Useful when adding components to contexts that depends on the MenuLoaderComponent to run before the component.
    /// </summary>
    /// <param name="contextComponent">Component to add.</param>
    protected void AddWithDependency(GameFlowSystem.ContextComponent contextComponent)
    {
        Add(contextComponent);
        // Makes the given component's enter step depend on the loader component's, so the loader
        // enters first. Components added with plain Add get no such ordering.
        CreateDependency(GameFlowSystem.ContextAction.eEnter, _menuLoaderComponent, contextComponent);
    }
}
