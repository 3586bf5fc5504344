/*
 * One costume of a character: its store id ("costume.<character>.<index>"), its 1-based index
 * (1 = the default costume), the coin bonus it gives at the end of a round, the skill changes it
 * applies in a run, and the model shown on the character select screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CostumeData
{
	public string StoreId;
	public int Index = 1;
	/// <summary>Share of the round's coins added as a bonus (0.25 adds a quarter, floored).</summary>
	public float CoinsModifier;
	/// <summary>Model instantiated on the character select screen.</summary>
	public GameObject IntroductionPrefab;
	/// <summary>Percentages added to the avatar's skill values while the costume is worn.</summary>
	public List<SkillModifier> SkillModifiers = new List<SkillModifier>();

	/// <summary>Two costumes are the same when their store ids match.</summary>
	public override bool Equals(object obj)
	{
		CostumeData other = obj as CostumeData;
		return other != null && other.StoreId == StoreId;
	}

	public override int GetHashCode()
	{
		return StoreId != null ? StoreId.GetHashCode() : 0;
	}
}
