/*
 * Asset listing the secondary goals in the order characters meet them, with each goal's
 * threshold (how many times its event must happen), coin value and description key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SecondaryGoalDataContainer : ScriptableObject
{
	[Serializable]
	public class GoalValues
	{
		public GoalID GoalId;
		/// <summary>Times the goal's event must happen; the description key may show it as {0}.</summary>
		public int Threshold = 1;
		/// <summary>Coins paid when the goal is completed.</summary>
		public int CoinValue;
		/// <summary>Localization key of the goal's text.</summary>
		public string Description;
	}

	public List<GoalValues> Goals = new List<GoalValues>();

	/// <summary>The goal definitions in order.</summary>
	public List<GoalValues> GetGoalsListContainer()
	{
		return Goals;
	}

	/// <summary>The definition of the goal, or null when the asset has none.</summary>
	public GoalValues GetGoalValues(GoalID goalId)
	{
		return Goals.Find(x => x.GoalId == goalId);
	}
}
