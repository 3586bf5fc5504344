/*
 * Grants the ultimate pack. Every character from CharactersManager is maxed out and unlocked along
 * with its goals and costumes, then fixed amounts of both currencies and of four consumables are
 * added. Unlike the starter pack it has no purchased-once guard, so each application adds the
 * currencies and consumables again. saveRightAway is ignored, and saving is requested throughout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchasedItemUltimatePack : PurchasedItem
{
	public int SoftCurrencyQuantity = 5000;
	public int HardCurrencyQuantity = 5000;
	public int ConsumablesQuantity = 200;

	public override void ApplyItemEffect( bool saveRightAway = true )
	{
		UnlockAllCharacters();
		AddInGameMoney();
		AddConsumables();
	}

	private void UnlockAllCharacters()
	{
		List<CharacterData> characters = CharactersManager.Instance.GetAllCharacter();
		int characterCount = characters.Count;

		string className = null;
		SkillSetManager skillSetManager = SkillSetManager.Instance;

		SkillSetManager.SkillAttributes skillAttr = null;
		SecondaryGoalManager goalManager = SecondaryGoalManager.Instance;
		GoalID[] goalIds = (GoalID[])Enum.GetValues(typeof(GoalID));
		UnlockablesManager unlocksManager = UnlockablesManager.Instance;

		for (int i = 0; i < characterCount; i++)
		{
			CharacterData character = characters[i];
			className = character.ReferenceName;
			skillAttr = skillSetManager.GetSkillsAttributes(className);
			
			if( skillAttr != null )
			{
				// Assigns level 20 outright rather than adding to it, so applying the pack twice
				// leaves the level at 20.
				skillAttr.AvatarLevel = 20;
				skillSetManager.SaveSkillsFor(className);
			}

			// For each character, goals are monitored first, then force-unlocked, then progression
			// is saved.
			goalManager.MonitorPlayerGoals(className);
			// Unlocks every GoalID value except the last one declared; with 5 values, j runs from
			// 0 to 3.
			for (int j = 0; j < goalIds.Length - 1; j++)
            {
				goalManager.ForceUnlockGoal(goalIds[j]);
            }
			goalManager.SaveProgression();

			// Characters are unlocked by StoreId, passing false where PurchasedItemCharacter
			// passes true. The owned flag and first-time achievement step follow that class.
			string key = character.StoreId;
			unlocksManager.UnlockCharacter(key, false);

			//increase the purchased count if needed
			int alreadyOwned = PlayerPrefs.GetInt(key + "Owned", 0);
			if( alreadyOwned == 0 )
			{
				PlayerPrefs.SetInt(key + "Owned", 1);
				AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CharacterOwner, 1);
			}

			// Checked after every unlock, so any iteration that ends with exactly two unlocked
			// characters adds one more step.
			int nbCharacters = UnlockablesManager.Instance.GetUnlockedCharacterCount();
			if( nbCharacters == 2 )
			{
				AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CharacterOwner, 1);//also achievement for second one!
			}

			// Every costume of the character is unlocked by StoreId, also passing false.
			foreach (CostumeData data in character.Costumes)
			{
				unlocksManager.UnlockCostume(data.StoreId, false);
			}
		}
	}

	private void AddInGameMoney()
	{
		InventoryManager inventory = InventoryManager.Instance;

		// Soft currency is added with its extra flag false, whereas the starter pack passes true.
		inventory.AdjustSoftCurrency(SoftCurrencyQuantity, "com.wipeout2.ultimate_pack", CurrencySphereGainManager.EventType.Bundle_purchased.ToString(), false, true);
		inventory.AdjustHardCurrency(HardCurrencyQuantity, "com.wipeout2.ultimate_pack", CurrencySphereGainManager.EventType.Bundle_purchased.ToString(), true);
	}

	private void AddConsumables()
	{
		InventoryManager inventory = InventoryManager.Instance;

		inventory.AdjustEnergyDrink(ConsumablesQuantity, true);
		inventory.AdjustRewind(ConsumablesQuantity, true);
		inventory.AdjustTeleport(ConsumablesQuantity, true);
		inventory.AdjustTakeTwo(ConsumablesQuantity, true);
	}
}
