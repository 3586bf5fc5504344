/*
 * One campaign season: its number, the total stars that unlock it, its colour on the episode map
 * and its rewards.
 */
using System;
using UnityEngine;

[Serializable]
public class SeasonData
{
	public int Number;
	public int StarsToUnlock;
	public Color Color = Color.white;
	public SeasonReward SeasonReward = new SeasonReward();
}
