/*
 * What the reward chests of a completed season hold: the soft currency of the two soft chests
 * (minimum and maximum), the hard currency of the third, the range of consumable counts, and
 * whether the stronger costumes may be offered.
 */
using System;

[Serializable]
public class ChestContentData
{
	public int Season;
	public int SoftCurrencyMinAmount;
	public int SoftCurrencyMaxAmount;
	public int HardCurrencyAmount;
	public int ConsumableMinAmount = 1;
	public int ConsumableMaxAmount = 1;
	public bool IncludePowerfulCostumes;
}
