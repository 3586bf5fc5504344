/*
 * Builds the season-completed popup context from a single SeasonCompletedPopupComponent.
 */
using UnityEngine;

/// <summary>
/// Context for the SeasonCompletedPopup view.
/// </summary>
public class SeasonCompletedPopupContext : GameFlowSystem.Context
{
	public SeasonCompletedPopupContext(GameFlowSystem.Domain domain)
	: base(domain)
	{
		Add(new SeasonCompletedPopupComponent());
	}
}
