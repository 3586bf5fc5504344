/*
 * Shows the upgrade list for the selected character and disables the last entries as the
 * character's level rises. Enabling the screen subscribes to purchase confirmations and rebuilds
 * the list; a purchase only sets a flag, and LateUpdate applies it on the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterUpgradeMenu : MonoBehaviour {

	#region Event Handlers
	
	public event EventHandler ClosePressed;

	#endregion

	public List<CharacterUpgrade> CharacterUpgradeList;
	public UILabel LblTitle;
	public GameObject Currency;

	private bool _needToUpdate;
	private bool _isSetup;


	private void OnEnable()
	{
		ConfirmPurchaseContext.AddPurchaseItemListener(OnBuyUpgrade);
		
		SetupUI();
	}

	private void OnDisable()
	{
		ConfirmPurchaseContext.RemovePurchaseItemListener(OnBuyUpgrade);
	}

	private void SetupUI()
	{
		if (!_isSetup)
		{
			StoreItem[] levelUpgradeData = CatalogManager.Instance.GetCharacterLevelUpgradeData();

			// Upgrade slots get store items by position, only once; the catalog array must have at
			// least as many entries as the list.
			for (int i = 0; i < CharacterUpgradeList.Count; ++i)
			{
				CharacterUpgradeList[i].StoreItem = levelUpgradeData[i];
			}
			
			_isSetup = true;
		}

		// All entries are re-enabled before UpdateUI disables the ones the level excludes.
		foreach (CharacterUpgrade cu in CharacterUpgradeList)
		{
			cu.EnabledState = true;
			cu.SetData();
		}

		_needToUpdate = true;
		UpdateUI();
	}

	private void LateUpdate()
	{
		if (_needToUpdate)
		{
			UpdateUI();
		}

		if (Currency != null &&
		    Currency.transform.localPosition != Vector3.zero)
		{
			// The currency widget is pinned to its parent's origin every frame.
			Currency.transform.localPosition = Vector3.zero;
		}
	}
	
	private void UpdateUI()
	{
		if (_needToUpdate)
		{
			if (LblTitle != null)
			{
				LblTitle.text = string.Format(Localization.Get("UI_CharacterSelectMenu_Upgrade_Title"), GameManager.Instance.SelectedAvatar.FirstName);
			}

			SkillSetManager.SkillAttributes skills = SkillSetManager.Instance.GetSkillsAttributes(GameManager.Instance.SelectedAvatar.ReferenceName);

			if (skills != null)
			{
				int level = skills.AvatarLevel;

				int activated = 0;

				// Level 20 or more disables three entries, levels 16–19 disable two, and levels
				// 11–15 disable one, counting from the end of the list; level 16, for example,
				// disables the last two.
				if (level >= 20)
				{
					activated = 3;
				}
				else if (level > 15)
				{
					activated = 2;
				}
				else if (level > 10)
				{
					activated = 1;
				}
				
				int first = CharacterUpgradeList.Count - 1;
				
				for (int i = first; activated > 0 && i > -1; --i, --activated)
				{
					CharacterUpgradeList[i].EnabledState = false;
					CharacterUpgradeList[i].SetData();
				}
			}
			
			_needToUpdate = false;
			
		}
	}

	public void OnClosePressed(object sender)
	{
		ClosePressed.Invoke(sender, EventArgs.Empty);
	}

	public void OnBuyUpgrade()
	{
		_needToUpdate = true;
	}
}
