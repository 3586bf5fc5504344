/*
 * End-of-season reward chest. Initialize fills a costume slot and a consumable slot, stores a
 * currency reward, then shows the chest closed. The player's pick calls Open, which marks that
 * chest Chosen, and ShowContent reveals the others as NotChosen. ClaimContent grants both slots as
 * one gift purchase and adds the currency separately. SetState alone decides which of the three
 * reward groups are visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChestButtonComponent : MonoBehaviour
{
	#region Fields
	private const string SOFT_CURRENCY_SPRITE_NAME = "Character_Item1";
	private const string HARD_CURRENCY_SPRITE_NAME = "Character_Item1";
	#endregion
	
	public int						ChestID;
	public UISprite					MainBackground;
	public UISprite					SubBackground;
	public UISprite					GreyMaskBackground;

	public GameObject				OpenButton;
	public GameObject				CheckBoxGroup;
	public GameObject				CheckBox;
	public GameObject				MisteryBox;

	/// <summary>
	/// Index 0 shows the costume slot, 1 the currency and 2 the consumable, so at least three
	/// entries are required.
	/// </summary>
	public SingleReward[]			SingleRewardItem;

	private ChestSlot				_costumeSlot;
	private ChestSlot				_consumableSlot;
	private	int						_currency;
	private StoreItem.CurrencyType	_currencyType = StoreItem.CurrencyType.SoftCurrency;
	private ChestState				_state;

	public void Initialize(ChestContentData chestContentData, StoreItem costume, StoreItem consumable, int currency, StoreItem.CurrencyType currencyType)
	{
		// Only the consumable is rebuilt into a new StoreItem. The costume slot keeps the item as
		// passed, so SetPackItemsCount later writes amounts into that item's own PackItem objects.
		consumable = new StoreItem(consumable);
		ResetVisual();
		
		if (costume.Type == StoreItem.ItemType.CharacterCostume) 
		{
			_costumeSlot = new ChestSlot(costume, ChestSlot.SlotType.Costume);
		} 
		else 
		{
			// Integer Random.Range excludes its upper bound, hence the + 1: with min 1 and max 3
			// the amount is 1, 2 or 3. A non-costume item in the costume slot gets such a random
			// amount, while a costume always gets 1.
			_costumeSlot = new ChestSlot(costume, UnityEngine.Random.Range(chestContentData.ConsumableMinAmount, chestContentData.ConsumableMaxAmount + 1), ChestSlot.SlotType.Consumable);
		}

		_consumableSlot = new ChestSlot(consumable, UnityEngine.Random.Range(chestContentData.ConsumableMinAmount, chestContentData.ConsumableMaxAmount + 1), ChestSlot.SlotType.Consumable);
		
		_currency = currency;
		_currencyType = currencyType;
	}


	public void ClaimContent()
	{
		// The gift purchase carries only the slots' pack items; currency is never part of this
		// item and is added by GiveCurrency.
		CatalogManager.Instance.PurchaseItem(GetChestStoreItem(), StoreItem.CurrencyType.Gift, "end_of_season_reward",false);
		GiveCurrency();
	}

	public void Open()
	{
		ShowRewardAsset();
		SetState(ChestState.Chosen);
	}

	public void ShowContent()
	{
		// Only a still-closed chest is revealed, so calling this on every chest after Open leaves
		// the chosen one in Chosen.
		if (_state == ChestState.Close)
		{
			ShowRewardAsset();
			SetState(ChestState.NotChosen);
		}
	}

	private void ShowRewardAsset()
	{
		SingleRewardItem[1].MainGroup.SetActive(true);
		SingleRewardItem[1].CoinIconGroup.SetActive(_currencyType == StoreItem.CurrencyType.SoftCurrency);
		SingleRewardItem[1].BallsyIconGroup.SetActive(_currencyType == StoreItem.CurrencyType.HardCurrency);
		SingleRewardItem[1].BoostIconGroup.SetActive(false);
		SingleRewardItem[1].ValueLabel.text = "x"+_currency;

		SingleRewardItem[2].MainGroup.SetActive(true);
		SingleRewardItem[2].CoinIconGroup.SetActive(false);
		SingleRewardItem[2].BallsyIconGroup.SetActive(false);
		SingleRewardItem[2].BoostIconGroup.SetActive(true);
		SingleRewardItem[2].ValueLabel.text = "x"+_consumableSlot.Amount;

		// An unlisted consumable id leaves the boost icon's previous sprite name in place.
		if(_consumableSlot.Item.ItemId.Equals("consumable.energydrink"))
		{
			SingleRewardItem[2].BoostIcon.spriteName = "HUD_icon_boost";
		}
		else if(_consumableSlot.Item.ItemId.Equals("consumable.rewind"))
		{
			SingleRewardItem[2].BoostIcon.spriteName = "HUD_icon_rewind";
		}
		else if(_consumableSlot.Item.ItemId.Equals("consumable.Teleport"))
		{
			SingleRewardItem[2].BoostIcon.spriteName = "HUD_icon_teleport";
		}
		else if(_consumableSlot.Item.ItemId.Equals("consumable.taketwo"))
		{
			SingleRewardItem[2].BoostIcon.spriteName = "HUD_icon_addTime";
		}

		SingleRewardItem[2].BoostIcon.MakePixelPerfect();

		// All three groups end inactive here; SetState, called right after, decides which
		// reappear.
		SingleRewardItem[0].MainGroup.SetActive(true);
		SingleRewardItem[0].MainIcon.spriteName = _costumeSlot.Item.IconSpriteName;
		SingleRewardItem[0].MainIcon.MakePixelPerfect();
		SingleRewardItem[0].MainGroup.SetActive(false);

		SingleRewardItem[1].MainGroup.SetActive(false);
		SingleRewardItem[2].MainGroup.SetActive(false);
	}

	private void ResetVisual()
	{
		SetState(ChestState.Close);
	}

	private void GiveCurrency()
	{
		// Zero or negative amounts grant nothing, and currency types other than soft and hard are
		// ignored.
		if (_currency > 0) 
		{
			switch (_currencyType) 
			{
				case StoreItem.CurrencyType.SoftCurrency:
					InventoryManager.Instance.AdjustSoftCurrency(_currency, null, "End_of_season_reward",false,true);
					break;
				case StoreItem.CurrencyType.HardCurrency:
					InventoryManager.Instance.AdjustHardCurrency(_currency, null, "End_of_season_reward",false);
					break;
			}
		}
	}

	private StoreItem GetChestStoreItem()
	{
		StoreItem storeItem = new StoreItem();
		storeItem.ItemId = "random_items_from_chest";

		// Every pack item of a slot gets the slot's amount; for example, a consumable slot with
		// amount 3 grants 3 of each of its pack items.
		SetPackItemsCount(_costumeSlot);
		SetPackItemsCount(_consumableSlot);

		storeItem.PackItems.AddRange(_costumeSlot.Item.PackItems);
		storeItem.PackItems.AddRange(_consumableSlot.Item.PackItems);

		return storeItem;
	}

	private void SetPackItemsCount(ChestSlot chestSlot)
	{
		foreach (var packItem in chestSlot.Item.PackItems)
		{
			packItem.Amount = chestSlot.Amount;
		}
	}


	private void SetState(ChestState state)
	{
		switch (state)
		{
			case ChestState.Close:
			{
				MainBackground.color = new Color(0.55f, 0.55f, 0.55f, 1.0f);
				SubBackground.spriteName = "pack_container";
				MisteryBox.SetActive(true);
				GreyMaskBackground.gameObject.SetActive(false);
				OpenButton.SetActive(true);
				CheckBoxGroup.SetActive(false);
				CheckBox.SetActive(false);
				
				for(int i = 0; i < SingleRewardItem.Length; i++)
				{
					SingleRewardItem[i].MainGroup.SetActive(false);
				}

				break;
			}
			case ChestState.Chosen:
			{
				MainBackground.color = new Color(0.95f, 0.59f, 0.055f, 1.0f);
				SubBackground.spriteName = "pack_containerSpecial";
				MisteryBox.SetActive(false);
				GreyMaskBackground.gameObject.SetActive(false);
				OpenButton.SetActive(false);
				CheckBoxGroup.SetActive(true);
				CheckBox.SetActive(true);
			
				SingleRewardItem[0].MainGroup.SetActive(true);
				// The currency and consumable groups show only for nonzero amounts; the costume
				// group always shows.
				SingleRewardItem[1].MainGroup.SetActive(_currency  != 0 );
				SingleRewardItem[2].MainGroup.SetActive(_consumableSlot.Amount  != 0  );
				break;
			}
			case ChestState.NotChosen:
			{
				MainBackground.color = new Color(0.55f, 0.55f, 0.55f, 1.0f);
				SubBackground.spriteName = "pack_container";
				MisteryBox.SetActive(false);
				// NotChosen shows the contents under a grey mask, without the check box or the
				// open button.
				GreyMaskBackground.gameObject.SetActive(true);
				OpenButton.SetActive(false);
				CheckBoxGroup.SetActive(true);
				CheckBox.SetActive(false);

				SingleRewardItem[0].MainGroup.SetActive(true);
				SingleRewardItem[1].MainGroup.SetActive(_currency  != 0 );
				SingleRewardItem[2].MainGroup.SetActive(_consumableSlot.Amount  != 0  );
				break;
			}
		}

		// A state not listed in the switch changes no visuals but is still stored.
		_state = state;
	}

	public class ChestSlot
	{
		public enum SlotType
		{
			Costume,
			Consumable
		}

		public	 StoreItem					Item;
		public	 int						Amount = 1;
		public   SlotType					Type = SlotType.Consumable;
		
		/// <summary>
		/// Costume slots use this constructor and always hold an amount of 1.
		/// </summary>
		public ChestSlot(StoreItem item, SlotType type)
			:this(item, 1, type)
		{
			
		}
		
		public ChestSlot(StoreItem item, int count, SlotType type)
		{
			Item = item;
			Amount = count;
			Type = type;
		}
	}

	public enum ChestState
	{
		Close,
		Chosen,
		NotChosen
	}

	[Serializable]
	public class SingleReward
	{
		public GameObject	MainGroup;

		public UILabel		ValueLabel;

		public GameObject	CoinIconGroup;
		public GameObject	BallsyIconGroup;
		public GameObject	BoostIconGroup;

		public UISprite		BoostIcon;
		public UISprite		MainIcon;
	}
}
