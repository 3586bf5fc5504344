/*
 * Asset listing the season-end chest contents per season.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestContentDataContainer : ScriptableObject
{
	public List<ChestContentData> ChestContents = new List<ChestContentData>();

	/// <summary>
	/// The contents for the season; a season without its own entry gets the entry of the highest
	/// season below it (or the first entry), null only when the list is empty.
	/// </summary>
	public ChestContentData GetChestContent(int season)
	{
		ChestContentData result = ChestContents.Count > 0 ? ChestContents[0] : null;
		foreach (ChestContentData content in ChestContents)
		{
			if (content.Season <= season && content.Season >= result.Season)
			{
				result = content;
			}
		}
		return result;
	}
}
