/*
 * Menu-loader context that registers the invite-friends component through AddWithDependency.
 */
using static GameContextSystem;
using GameFlowSystem;
using UnityEngine;

public class InviteFriendsContext : MenuLoaderContext
{
    public InviteFriendsContext(Domain domain) : base(domain)
    {
        AddWithDependency(new InviteFriendsComponent());
    }
}
