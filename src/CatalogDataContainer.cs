/*
 * Asset listing the store catalog: the items bought with real money (billing products) and the
 * items bought with soft or hard currency, plus a copy of each real-money item under the
 * "<id>_catalog" product id that reads the product's regular (non-sale) price.
 * Product ids in the asset that start with '.' are relative to the game's billing product prefix
 * (the part of CatalogManager.STARTER_PACK_ITEM_ID before "starterpack"), which is prepended once
 * when the catalog is set up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CatalogDataContainer : ScriptableObject
{
	public List<StoreItem> RealMoneyCatalogDataList = new List<StoreItem>();
	public List<StoreItem> InGameMoneyCatalogDataList = new List<StoreItem>();

	[NonSerialized]
	public List<StoreItem> RealMoneyRegularPriceCatalogDataList = new List<StoreItem>();

	[NonSerialized]
	private bool _filled;

	/// <summary>
	/// Completes the relative product ids and builds the regular-price list from the real-money
	/// list; runs once, later calls do nothing.
	/// </summary>
	public void FillRealMoneyRegularPriceCatalogDataList()
	{
		if (_filled)
		{
			return;
		}
		_filled = true;

		string prefix = CatalogManager.STARTER_PACK_ITEM_ID.Substring(0, CatalogManager.STARTER_PACK_ITEM_ID.LastIndexOf('.'));
		foreach (StoreItem item in RealMoneyCatalogDataList)
		{
			ResolveId(item, prefix);
		}
		foreach (StoreItem item in InGameMoneyCatalogDataList)
		{
			ResolveId(item, prefix);
		}

		RealMoneyRegularPriceCatalogDataList = RealMoneyCatalogDataList.ConvertAll(x => x.GetRealPriceStoreItem());
	}

	private static void ResolveId(StoreItem item, string prefix)
	{
		if (item.ItemId != null && item.ItemId.StartsWith(".", StringComparison.Ordinal))
		{
			item.ItemId = prefix + item.ItemId;
		}
	}
}
