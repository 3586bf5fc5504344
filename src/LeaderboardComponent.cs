/*
 * Leaderboard screen of the compete menu. The game has no leaderboard menu of its own: on its
 * first active frame it asks the game platform to show its total-stars leaderboard screen and then
 * returns to the compete menu. Without a connection it opens the no-connection popup instead.
 */
using GameFlowSystem;

public class LeaderboardComponent : ContextComponent
{
    /// <summary>
    /// Set on enter, so Run acts once per visit, after the enter transition is done.
    /// </summary>
    private bool _pending;

    public LeaderboardComponent() : base(new ActionTaskCount(0, 0, 1, 0, 0, 0), ContextRunScope.eRunWhenActive) {}

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        _pending = true;
        return Domain.DoneTaskHandle;
    }

    protected override void Run(float aDeltaTime)
    {
        if (!_pending)
            return;
        _pending = false;

        if (GameManager.IsConnectedToSocial)
            GamePlatformServicesManager.Instance.ShowLeaderboardScreen(GamePlatformServicesManager.STARS_TOTAL_TYPE);
        else
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);

        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CompeteMenu);
    }
}
