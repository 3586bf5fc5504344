/*
 * Builds the consumable tutorial context from one TutorialConsumableComponent.
 */
using UnityEngine;

/// <summary>
/// Context for the TutorialConsumable view.
/// </summary>
public class TutorialConsumableContext : GameFlowSystem.Context
{
	public TutorialConsumableContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		Add(new TutorialConsumableComponent());
	}
}
