/*
 * Course button on the episode select screen. Season and Episode must be set before
 * CheckIfUnlocked runs. CheckIfUnlocked re-enables the button, marks it if it is the current
 * course, shows earned stars for played courses and locks every unplayed course except the next
 * one. It then shows friends when social features are on. Friend pictures are spawned under the
 * button and destroyed on each refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CourseButtonComponent : MonoBehaviour
{
	#region Constants
	private const string ONE_STAR_SPRITE = "EpSelect_icon_stars01";
	private const string TWO_STARS_SPRITE = "EpSelect_icon_stars02";
	private const string THREE_STARS_SPRITE = "EpSelect_icon_stars03";
	private const string REGULAR_BALL_SPRITE = "EpSelect_btn_rounds_idle";
	private const string SELECTED_BALL_SPRITE = "EpSelect_btn_rounds_pressed";
	private const string LOCKED_BALL_SPRITE = "EpSelect_btn_rounds_disable";
	#endregion

	#region Fields
	public int CourseNumber;
	public UISprite BallSprite;
	public UISprite StarsSprite;
	public UISprite SelectedSprite;

	private int _season;
	private int _episode;
	private CourseData _componentCourse;
	private GameObject _friendPrefab;
	/// <summary>
	/// Loaded once from the episode menu, together with the prefab, on the first ShowFriendPictures
	/// call.
	/// </summary>
	private Vector3 _pictureRelativePosition = Vector3.zero;
	private Vector3 _twoFriendsOffset = Vector3.zero;

	private List<GameObject> _friendsPictures = new List<GameObject>();
	#endregion Fields
	
	#region Properties
	
	public int Season
	{
		get
		{
			return _season;
		}		
		set
		{
			_season = value;
		}
	}

	public int Episode
	{
		get
		{
			return _episode;
		}		
		set
		{
			_episode = value;
		}
	}

	#endregion
	
	#region Methods

	private void ShowStars(int starsCount)
	{
		StarsSprite.gameObject.SetActive (true);
		// A count outside 1 to 3 hides the stars and sets an empty sprite name.
		var spriteName = string.Empty;

		switch (starsCount) {
			case 1:
				spriteName = ONE_STAR_SPRITE;
				break;
			case 2:
				spriteName = TWO_STARS_SPRITE;
				break;
			case 3:
				spriteName = THREE_STARS_SPRITE;
				break;
			default:
				StarsSprite.gameObject.SetActive (false);
				break;
		}

		if (StarsSprite.spriteName != spriteName)
		{
			StarsSprite.spriteName = spriteName;
		}
	}

	public void CheckIfUnlocked(bool seasonUnlocked=true)
	{
		StarsSprite.gameObject.SetActive (false);
		// Re-enabled first, so a button locked earlier becomes clickable again unless this pass
		// locks it.
		gameObject.GetComponent<UIButtonMessage>().enabled = true;
		_componentCourse = new CourseData (Season, Episode, CourseNumber);

		if (seasonUnlocked) 
		{
			CheckIfSelected ();
			
			if (GameProgressManager.Instance.CheckIfPlayed (Season, Episode, CourseNumber)) 
			{
				// Example: season 1, episode 2, course 3 reads its stars under S1E2C3.
				var courseKey = string.Format ("S{0}E{1}C{2}", Season, Episode, CourseNumber);
				ShowStars (GameProgressManager.Instance.GetStarsCount (courseKey));
			} 
			else if (!_componentCourse.Equals (GameProgressManager.Instance.GetNextCourseProgress ()))
			{
				SetAsLocked ();
			}
		} 
		else 
		{
			SetAsLocked();
		}

		if (DemonwareManager.Instance.SocialEnabled)
		{
			ShowFriendPictures();
		}
	}

	public void ShowFriendPictures()
	{
		// Previous pictures are destroyed first so that repeated refreshes don't stack them.
		foreach(var c in _friendsPictures)
		{
			Destroy(c);
		}
		
		_friendsPictures.Clear();

		if(_friendPrefab == null)
		{
			EpisodeSelectMenu menu = MenuManager.Instance.EpisodeSelectMenu.GetComponent<EpisodeSelectMenu>();
			_friendPrefab = menu.PlayerLevelSelectEntryPrefab;
			_pictureRelativePosition = menu.PictureRelativePosition;
			_twoFriendsOffset = menu.TwoFriendsOffset;
		}

		// Friends are grouped by an overall course index, not by season, episode and course.
		var totalCourseNumber = CoursesManager.Instance.GetTotalCourseNumber(Season, Episode, CourseNumber);

		if (DemonwareManager.Instance.FriendsByHighestCoursePlayed != null && DemonwareManager.Instance.FriendsByHighestCoursePlayed.ContainsKey(totalCourseNumber))
		{
			var friends = DemonwareManager.Instance.FriendsByHighestCoursePlayed[totalCourseNumber];

			if (friends != null && friends.Count > 0)
			{
				// At most two friends appear. One friend sits at the base position; two sit at
				// base minus and plus the offset, e.g. base (0,40,0) with offset (20,0,0) gives
				// (-20,40,0) and (20,40,0). Any further friends are not shown.
				if (friends.Count == 1)
				{
					SpawnFriendPicture(friends[0], _pictureRelativePosition);
				}
				else if (friends.Count >= 2)
				{
					SpawnFriendPicture(friends[0], _pictureRelativePosition - _twoFriendsOffset);
					SpawnFriendPicture(friends[1], _pictureRelativePosition + _twoFriendsOffset);
				}
			}
		}
	}

	private void SpawnFriendPicture(DemonwareFriend demonwareFriend, Vector3 position)
	{
		GameObject picture = Instantiate(_friendPrefab) as GameObject;
		picture.transform.parent = gameObject.transform;
		picture.transform.localScale = Vector3.one;
		picture.transform.localPosition = position;
		picture.GetComponent<PlayerLevelSelectEntry>().SetData(demonwareFriend);
		_friendsPictures.Add(picture);
	}

	private void CheckIfSelected()
	{
		if (CourseGeneratorManager.Instance.CurrentCourseData != null && CourseGeneratorManager.Instance.CurrentCourseData.Equals (_componentCourse))
		{
			BallSprite.spriteName = SELECTED_BALL_SPRITE;
			NGUITools.SetActive (SelectedSprite.gameObject, true);
			// The menu keeps a reference to the current course's button.
			MenuManager.Instance.EpisodeSelectMenu.GetComponent<EpisodeSelectMenu>().SelectedCourseButton = this;
		} 
		else 
		{
			NGUITools.SetActive (SelectedSprite.gameObject, false);
			BallSprite.spriteName = REGULAR_BALL_SPRITE;
		}
	}

	public void SetAsLocked()
	{
		BallSprite.spriteName = LOCKED_BALL_SPRITE;
		NGUITools.SetActive (StarsSprite.gameObject, false);
		NGUITools.SetActive (SelectedSprite.gameObject, false);
		// Disabling UIButtonMessage stops clicks on the button from sending its message.
		gameObject.GetComponent<UIButtonMessage>().enabled = false;
	}
	#endregion Methods
}
