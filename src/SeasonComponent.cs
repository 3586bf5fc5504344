/*
 * Refreshes one season block on the episode select screen whenever Season is assigned. It asks the
 * season and progress managers whether the season is unlocked and passes that to every episode. It
 * then colors the season label, background and end trail. While the season is locked it also shows
 * a stargate with the number of stars needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeasonComponent : MonoBehaviour
{
	/// <summary>
	/// Assigning runs CheckIfUnlocked at once, so Episodes and the label references must be set
	/// before the assignment.
	/// </summary>
	public int Season
	{
		get { return _season; }
		set
		{
			_season = value;
			CheckIfUnlocked();
		}
	}
	public GameObject Stargate;
	public UILabel LblStarsRequired;
	public UILabel LblSeasonNumber;
	public UISprite Background;
	public List<EpisodeComponent> Episodes;
	public UISprite SeasonEndTrailSprite;
	private int _season;

	public void CheckIfUnlocked()
	{
		// Does nothing while Season is 0 or negative, which is also the state before any
		// assignment.
		if (Season > 0)
		{
			SeasonData seasonData = SeasonsManager.Instance.GetSeason(_season);

			bool seasonUnlocked = GameProgressManager.Instance.IsSeasonUnlocked(seasonData);

			// Check if episodes are unlocked
			foreach(EpisodeComponent episode in Episodes)
			{
				episode.CheckIfUnlocked(_season, seasonUnlocked);
			}

			Color color = SeasonsManager.Instance.GetSeasonColor(Season);

			// First, set the proper color and season text to the labels in the episode select
			if (LblSeasonNumber != null)
			{
				// Season 1 gets a fixed label and keeps its existing active state and color. Other
				// seasons use the localized format with a two-digit number, so season 4 is written
				// as "04".
				if (Season == 1)
				{
					LblSeasonNumber.text = "SEASON 01";
				}
				else
				{
					NGUITools.SetActive(LblSeasonNumber.gameObject, true);
					LblSeasonNumber.text = string.Format(Localization.Get("UI_EpisodeSelectMenu_Season_Format"), Season.ToString("D2")).ToUpper();
					// If the season is locked, the label needs to be black
					if (!seasonUnlocked)
					{
						LblSeasonNumber.color = EpisodeComponent.SEASON_LOCKED_COLOR;
					}
					else
					{
						LblSeasonNumber.color = color;
					}
				}
			}
			if (Background != null)
			{
				Background.color = color;
			}

			if (SeasonEndTrailSprite != null)
			{
				// The trail is shown at full scale only when CheckIfPlayed(Season, 3, 3) is true.
				// Otherwise its x scale is set to 0 so it collapses horizontally, while it still
				// receives the season color.
				if (GameProgressManager.Instance.CheckIfPlayed(Season, 3, 3))
				{
					SeasonEndTrailSprite.transform.localScale = Vector3.one;
				}
				else
				{
					SeasonEndTrailSprite.transform.localScale = new Vector3(0, 1, 1);
				}
				SeasonEndTrailSprite.color = color;
			}

			if (seasonUnlocked)
			{
				if (Stargate != null)
				{
					Stargate.SetActive(false);
				}
			}
			else
			{
				if (Stargate != null)
				{
					Stargate.SetActive(true);
					if (seasonData != null)
					{
						if (LblStarsRequired != null)
						{
							// The stars needed are written only when the season has data and the
							// label is assigned.
							LblStarsRequired.text = seasonData.StarsToUnlock.ToString();
						}
					}
				}
			}
		}
	}
}
