/*
 * Game-flow context holding the character upgrade menu component for its domain.
 */
using UnityEngine;

using static GameContextSystem;
using GameFlowSystem;

public class CharacterUpgradeContext : Context
{
    public CharacterUpgradeContext(Domain domain) 
        : base(domain) 
    {
        Add(new CharacterUpgradeMenuComponent());
    }
}
