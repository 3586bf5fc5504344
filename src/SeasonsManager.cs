/*
 * Gives access to season, chest and difficulty data held in containers passed to
 * SetDataContainers. That call must come before any lookup, because each getter reads those
 * containers directly. Season lookups fall back to a fresh SeasonData with default stars when the
 * container has no entry. UpdateFromJSON lets a dictionary override the season limit and the stars
 * needed to unlock each season.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SeasonsManager
{		
	/// <summary>
	/// The highest season number UpdateFromJSON accepts; that method can also overwrite it.
	/// </summary>
	public static int MaxSeasons = 15;
	
	// Keys for data stored in JSON for unlock levels
	public const string MAX_SEASON_KEY = "MaxSeasons";  
	public const string SEASONS_KEY = "SeasonStars";
	public const string SEASON_NUMBER_KEY = "seasonNumber";
	public const string STARS_TO_UNLOCK_KEY = "starsToUnlock";
	
	private SeasonDataContainer _seasonDataContainer;
	private ChestContentDataContainer _chestContentDataContainer;
	private SeasonDifficultyDataContainer _seasonDifficultyDataContainer;
	private Dictionary<int, SeasonData> _fallbackSeasons = new Dictionary<int, SeasonData>();
	
	private static SeasonsManager _instance;
	

	private SeasonsManager()
	{		
	}
	
	public static SeasonsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SeasonsManager();	
			}
			return _instance;
		}
	}
	
	public SeasonDifficulty DefaultSeasonDifficulty
	{
		get
		{
			return _seasonDifficultyDataContainer.DefaultSeasonDifficulty;
		}
	}
	
	public EpisodeDifficulty DefaultEpisodeDifficulty
	{
		get
		{
			return _seasonDifficultyDataContainer.DefaultEpisodeDifficulty;
		}
	}
	
	public RoundDifficulty DefaultRoundDifficulty
	{
		get
		{
			return _seasonDifficultyDataContainer.DefaultRoundDifficulty;
		}
	}
	
	public void SetDataContainers(SeasonDataContainer seasonDataContainer, ChestContentDataContainer chestContentDataContainer, SeasonDifficultyDataContainer episodeDifficultyDataContainer)
	{
		_seasonDataContainer = seasonDataContainer;
		_chestContentDataContainer = chestContentDataContainer;
		_seasonDifficultyDataContainer = episodeDifficultyDataContainer;
	}
	
	public SeasonData GetSeason(int seasonNumber)
	{
		SeasonData seasonData = _seasonDataContainer.GetSeason(seasonNumber);
		
		if (seasonData == null && !_fallbackSeasons.TryGetValue(seasonNumber, out seasonData))
		{
			// Unless UpdateFromJSON stored one, the fallback is built fresh on each call, with StarsToUnlock from
			// GameProgressManager, and this code does not add it to the container.
			seasonData = new SeasonData();
			seasonData.Number = seasonNumber;
			seasonData.StarsToUnlock = GameProgressManager.Instance.GetDefaultStarsToUnlock(seasonNumber);
		}
		
		return seasonData;
	}
	
	public Color GetSeasonColor(int seasonNumber)
	{
		return _seasonDataContainer.GetSeasonColor(seasonNumber);
	}
	
	public ChestContentData GetChestContent(int seasonNumber)
	{
		return _chestContentDataContainer.GetChestContent(seasonNumber);
	}
	
	//Episode difficulty
	public SeasonDifficulty GetSeasonDifficulty(int season)
    {
        return _seasonDifficultyDataContainer.GetSeasonDifficulty(season);
    }
	
	public RoundDifficulty GetRoundDifficulty(int season, int episode, int courseNumber)
	{
	    // Walks from season to episode to round, and each step expects an entry for the given
	    // number.
	    return _seasonDifficultyDataContainer.GetSeasonDifficulty(season).GetEpisodeDifficulty(episode).GetRoundDifficulty(courseNumber);
	}

	public void UpdateFromJSON(IDictionary json)
	{
		// False for null, so a null argument leaves everything unchanged.
		if (json is IDictionary) 
		{
			// The limit is read first, so season entries in the same dictionary are checked
			// against the new value; a missing key keeps the current limit.
			MaxSeasons      = JSONObject.GetIntValueFromDict(json, MAX_SEASON_KEY, MaxSeasons);
			ArrayList seasonList = JSONObject.GetValueFromDict<ArrayList>(json, SEASONS_KEY);
			
			if ((seasonList != null) && (seasonList.Count > 0))
			{
				// foreach casts each list element to IDictionary, so an element of another type
				// throws InvalidCastException.
				foreach (IDictionary season in seasonList)
				{
					int seasonNumber = JSONObject.GetIntValueFromDict(season, SEASON_NUMBER_KEY, 0);
					// Entries without a season number read as 0 and are skipped, as are numbers
					// above the limit, so with MaxSeasons 15, season 16 is ignored.
					if ((seasonNumber > 0) && (seasonNumber <= MaxSeasons))
					{
						SeasonData seasonData = this.GetSeason(seasonNumber);
						if (seasonData != null)
						{
							// A missing starsToUnlock keeps the season's current value.
							seasonData.StarsToUnlock = JSONObject.GetIntValueFromDict(season, STARS_TO_UNLOCK_KEY, seasonData.StarsToUnlock);
							if (_seasonDataContainer.GetSeason(seasonNumber) == null)
							{
								_fallbackSeasons[seasonNumber] = seasonData;
							}
						}
					}
				}
			}
		}
	}
}
