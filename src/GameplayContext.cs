/// <summary>
/// Gameplay context that chains its three components through enter dependencies, so they are
/// entered strictly in order: loading first, then the fly-by, then the game. Removing a dependency
/// would let a later component be entered before the earlier one.
/// </summary>
public class GameplayContext : GameFlowSystem.Context
{
    public GameplayContext(GameFlowSystem.Domain domain)
        : base (domain)
    {
        var loading = new GameplayLoadingComponent(); // Loads gameplay-environment      
        var flyby   = new FlyByComponent();           // Allows gameplay-environment to run some kind of pre-pass
        var game    = new GameplayComponent();        // Initializes gameplay and allows player to start the run

        Add(loading);
        Add(flyby);
        Add(game);

        CreateDependency(GameFlowSystem.ContextAction.eEnter, loading, flyby);
        CreateDependency(GameFlowSystem.ContextAction.eEnter, flyby,   game);
    }
}
