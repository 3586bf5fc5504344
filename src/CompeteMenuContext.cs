/*
 * Menu-loader context that registers the compete menu component through AddWithDependency.
 */
using static GameContextSystem;
using GameFlowSystem;
using UnityEngine;

public class CompeteMenuContext : MenuLoaderContext
{
    public CompeteMenuContext(Domain domain) : base(domain)
    {
        AddWithDependency(new CompeteMenuComponent());
    }
}
