/*
 * Menu-loader context that registers the character select menu component through
 * AddWithDependency.
 */
using static GameContextSystem;
using GameFlowSystem;
using UnityEngine;

public class CharacterSelectMenuContext : MenuLoaderContext
{
    public CharacterSelectMenuContext(Domain domain) : base(domain)
    {
        AddWithDependency(new CharacterSelectMenuComponent());
    }
}
