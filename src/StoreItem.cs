/*
 * Describes a store entry: its id, texts, store prices, in-game currency prices, pack contents,
 * type and an optional timed sale. Store-side values such as price strings, currency and the
 * server flag are NonSerialized, so Unity keeps only the configured fields and
 * SetDataFromServerItem fills the rest at runtime. Localized title and description are looked up
 * lazily and cached unless the item came from the server. Each item also has a second store id
 * formed by adding the "_catalog" suffix.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class StoreItem
{
	public string ItemId;
	public string Title;
	public string Description;
    [NonSerialized] public float Price;
    /// <summary>
    /// Displayed until SetDataFromServerItem overwrites it with the store's string.
    /// </summary>
    [NonSerialized] public string FormattedPrice = "$0.00";
	[NonSerialized] public string FormattedRegularPrice;
	public float RegularPrice;
	public float HardCurrencyPrice;
	public float SoftCurrencyPrice;
	[NonSerialized] public string CurrencyCode;
	[NonSerialized] public string CurrencySymbol;
	[NonSerialized] public bool LoadedFromServer;
	public List<PackItem> PackItems = new List<PackItem>();
	public bool IsServerItem = false;
	public bool IsFoldout = false;
	public string IconSpriteName;
	public bool ShowInStore = true;

	public ItemType Type;

	private static readonly string catalogItemIdExtension = "_catalog";

	private string _titleLocalized;
	/// <summary>
	/// Server-loaded items return Title unchanged. Otherwise Title goes through Localization.Get
	/// once and the result is cached. An empty Title gives an empty string without a lookup, and an
	/// empty result is not cached, so it is looked up again next time.
	/// </summary>
	public string TitleLocalized
	{
		get
		{
			if(LoadedFromServer)
			{
				return Title;
			}
			else
			{
				if (string.IsNullOrEmpty(_titleLocalized))
				{
					_titleLocalized = !string.IsNullOrEmpty(Title)
						? Localization.Get(Title)
						: string.Empty;
				}
				return _titleLocalized;
			}
		}
	}

	private string _descriptionLocalized;
	/// <summary>
	/// Unlike the title, Localization.Get is called even when Description is empty, and an empty
	/// result is looked up again on each read.
	/// </summary>
	public string DescriptionLocalized
	{
		get
		{
			if(LoadedFromServer)
			{
				return Description;
			}
			else
			{
				if (string.IsNullOrEmpty(_descriptionLocalized))
				{
					// both Description and default item needs localization
					_descriptionLocalized = Localization.Get(Description);
				}
				return _descriptionLocalized;
			}
		}
	}

	public StoreItemSale Sale;

	public StoreItem() {}

	/// <summary>
	/// Copies the fields one by one and makes new PackItem and sale objects. The localization
	/// caches are not copied, so the copy looks its texts up again.
	/// </summary>
	public StoreItem(StoreItem item)
	{
		this.ItemId = item.ItemId;
		this.Title = item.Title;
		this.Description = item.Description;
		this.FormattedPrice = item.FormattedPrice;
		this.Price = item.Price;
		this.FormattedRegularPrice = item.FormattedRegularPrice;
		this.RegularPrice = item.RegularPrice;
		this.HardCurrencyPrice = item.HardCurrencyPrice;
		this.SoftCurrencyPrice = item.SoftCurrencyPrice;
		this.CurrencyCode = item.CurrencyCode;
		this.CurrencySymbol = item.CurrencySymbol;
		this.LoadedFromServer = item.LoadedFromServer;
		this.IsServerItem = item.IsServerItem;
		this.IsFoldout = item.IsFoldout;
		this.IconSpriteName = item.IconSpriteName;

		this.Type = item.Type;

		foreach (PackItem packItem in item.PackItems)
		{
			this.PackItems.Add(new PackItem(packItem));
		}

		if(item.Sale != null)
		{
			// The runtime type is checked so that an IAPBundleSale is copied as that subtype
			// rather than as a plain StoreItemSale.
			if (item.Sale is IAPBundleSale)
			{
				this.Sale = new IAPBundleSale((IAPBundleSale)item.Sale);
			}
			else
			{
				this.Sale = new StoreItemSale(item.Sale);
			}
		}
	}

	//call when item is not the default setup item but the one received from server
	public void SetDataFromServerItem(StoreItem storeItem)
	{
		// A null item marks this entry as not loaded from the server, so the localized getters go
		// back to local texts, and the price fields keep their current values.
		if(storeItem != null)
		{
			// Cuts the title from the last " (" onward, so "Gems (Extra)" becomes "Gems"; titles
			// without " (" are kept whole.
			int suffixIndex = storeItem.Title.LastIndexOf(" (");
			Title = suffixIndex >= 0 ? storeItem.Title.Remove(suffixIndex) : storeItem.Title;

			Description = storeItem.Description;
			Price = storeItem.Price;
			FormattedPrice = storeItem.FormattedPrice;

			LoadedFromServer = true;
		}
		else
		{
			LoadedFromServer = false;
		}
	}

	/// <summary>
	/// Takes only the price fields, as the regular price. storeItem is dereferenced without a
	/// check, so it must not be null.
	/// </summary>
	public void SetDataFromServerItemRegularPrice(StoreItem storeItem)
	{
		FormattedRegularPrice = storeItem.FormattedPrice;
		RegularPrice = storeItem.Price;
	}

	/// <summary>
	/// Returns a copy whose ItemId carries the "_catalog" suffix and leaves this item unchanged.
	/// </summary>
	public StoreItem GetRealPriceStoreItem()
	{
		StoreItem storeItemCatalog = new StoreItem(this);
		storeItemCatalog.ItemId = GetCurrentPriceItemId();
		return storeItemCatalog;
	}

	public bool IsRealPriceItem()
	{
		// True if "_catalog" appears anywhere in ItemId, not only at its end.
		return (ItemId.IndexOf(catalogItemIdExtension) >= 0);
	}

	public string GetCurrentPriceItemId()
	{
		return ItemId + catalogItemIdExtension;
	}

	/// <summary>
	/// True when a regular price is known and differs exactly from Price. For example, RegularPrice
	/// 4.99 with Price 2.99 gives true, and RegularPrice 0 always gives false.
	/// </summary>
	public bool IsTodaysSpecial()
	{
		return (RegularPrice > 0f) && (RegularPrice != Price);
	}

	public bool IsOnSale()
	{
		if (Sale == null) 
		{
			return false;
		}
		else
		{
			// Current UTC time is tested against the sale window, with both ends inclusive.
			DateTime todayDate = DateTime.UtcNow;
			return todayDate >= Sale.StartingSaleDate && todayDate <= Sale.EndingSaleDate;			
		}
	}

	/// <summary>
	/// Falls back to the base price when there is no sale or the current time is outside the sale
	/// window.
	/// </summary>
	public float SaleSoftCurrencyPrice
	{
		get
		{
			if (!IsOnSale())
			{
				return SoftCurrencyPrice;
			}
			else
			{
				return Sale.SoftCurrencyPrice;
			}
		}
	}

	/// <summary>
	/// Same rule as SaleSoftCurrencyPrice, for the hard currency price.
	/// </summary>
	public float SaleHardCurrencyPrice
	{
		get
		{
			if (!IsOnSale())
			{
				return HardCurrencyPrice;
			}
			else
			{
				return Sale.HardCurrencyPrice;
			}
		}
	}

	public override string ToString()
	{
		return ItemId;
	}

	public enum ItemType
	{
		HardCurrency, 
		Character,
		CharacterCostume,
		CharacterUpgrade,
		CrateDoubler,
		Consumable,
		SoftCurrency,
		CoinDoubler,
		UnlockNextSeason,
		CourseOfTheDayRetry,
		UltimatePack,
		Gift,
		StarterPack
	};

	public enum CurrencyType
	{
		HardCurrency,
		SoftCurrency,
		RealMoney,
		Gift
	};
}
