/*
 * Asset listing the one-time gifts, each tied to the level that awards it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftItemDataContainer : ScriptableObject
{
	public List<GiftItem> GiftItems = new List<GiftItem>();

	public List<GiftItem> GetGiftItemDataList()
	{
		return GiftItems;
	}

	/// <summary>The gift of this level (season, episode and course all match), or null.</summary>
	public GiftItem GetItemData(GiftItemManager.LevelInfo levelInfo)
	{
		return GiftItems.Find(x => x.LevelInfo != null && x.LevelInfo.Equals(levelInfo));
	}
}
