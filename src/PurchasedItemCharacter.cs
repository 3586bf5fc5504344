/*
 * Unlocks a character and advances the CharacterOwner achievement group. It advances once per key,
 * the first time the key's "Owned" PlayerPrefs flag is set, plus one extra step when exactly two
 * characters are unlocked.
 */
using UnityEngine;

public class PurchasedItemCharacter : PurchasedItem
{
	public string CharacterKey;

	public override void ApplyItemEffect( bool saveRightAway = true )
	{
		PurchaseCharacter(CharacterKey);
	}

	/// <summary>
	/// Static, so the starter pack can unlock characters by key without an instance.
	/// </summary>
	public static void PurchaseCharacter(string key)
	{
		UnlockablesManager.Instance.UnlockCharacter(key, true);
		
		//increase the purchased count if needed
		int alreadyOwned = PlayerPrefs.GetInt(key + "Owned", 0);
		if( alreadyOwned == 0 )
		{
			PlayerPrefs.SetInt(key + "Owned", 1);
			AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CharacterOwner, 1);
		}
		
		int nbCharacters = UnlockablesManager.Instance.GetUnlockedCharacterCount();
		if( nbCharacters == 2 )
		{
			AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CharacterOwner, 1);//also achievement for second one!
		}

	}
}
