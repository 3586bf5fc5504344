/*
 * Asset listing the campaign seasons.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonDataContainer : ScriptableObject
{
	public List<SeasonData> Seasons = new List<SeasonData>();

	/// <summary>The season with this number, or null.</summary>
	public SeasonData GetSeason(int seasonNumber)
	{
		return Seasons.Find(x => x.Number == seasonNumber);
	}

	/// <summary>The season's colour, white for an unknown season.</summary>
	public Color GetSeasonColor(int seasonNumber)
	{
		SeasonData season = GetSeason(seasonNumber);
		return season != null ? season.Color : Color.white;
	}
}
