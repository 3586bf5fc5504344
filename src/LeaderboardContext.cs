/*
 * Menu-loader context that registers the leaderboard component through AddWithDependency.
 */
using static GameContextSystem;
using GameFlowSystem;
using UnityEngine;

public class LeaderboardContext : MenuLoaderContext
{
    public LeaderboardContext(Domain domain) : base(domain)
    {
        AddWithDependency(new LeaderboardComponent());
    }
}
