/*
 * Invite-friends screen of the compete menu. There is no invite screen or invite service, so on
 * its first active frame it only opens the no-connection popup when there is no social connection,
 * and returns to the compete menu.
 */
using GameFlowSystem;

public class InviteFriendsComponent : ContextComponent
{
    /// <summary>
    /// Set on enter, so Run acts once per visit, after the enter transition is done.
    /// </summary>
    private bool _pending;

    public InviteFriendsComponent() : base(new ActionTaskCount(0, 0, 1, 0, 0, 0), ContextRunScope.eRunWhenActive) {}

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

        if (!GameManager.IsConnectedToSocial)
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);

        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CompeteMenu);
    }
}
