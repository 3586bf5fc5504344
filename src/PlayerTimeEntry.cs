/*
 * Fills one leaderboard row either from a leaderboard read result or from a friend record. A row
 * flagged as the local player takes its star count from GameProgressManager and shows the player
 * frame instead of the friend frame. Leaderboard rows show rank, a name shortened to 11 characters
 * plus an ellipsis, and a time formatted by GetTimeString. Friend rows clear the rank and time
 * labels. Every label, texture and frame is optional and is skipped when unassigned.
 */
using UnityEngine;
using static Demonware;

public class PlayerTimeEntry : MonoBehaviour
{
	[SerializeField]
	private	UILabel		_positionLabel;
	[SerializeField]
	protected	UITexture	_pictureTexture;
	[SerializeField]
	private	UILabel		_nameLabel;
	[SerializeField]
	private	UILabel		_starCountLabel;
	[SerializeField]
	private	UILabel		_timeLabel;
	[SerializeField]
	private	Texture2D	_defaultPicture;
	[SerializeField]
	private UISprite    _background;
    [SerializeField]
    private GameObject  _frameFriend;
    [SerializeField]
    private GameObject  _framePlayer;

    private static string kELLIPSIS = "...";

	public void SetData(LeaderboardReadBuffer leaderboardReadBuffer,
						bool isPlayerEntry)
	{
		if (leaderboardReadBuffer != null)
		{
			if (_positionLabel != null)
			{
				_positionLabel.text = leaderboardReadBuffer.Rank.ToString();
			}
			
			if (_pictureTexture != null)
			{
				// Falls back to _defaultPicture when no friend picture is available.
				Texture2D picture = DemonwareManager.Instance.GetFriendPicture(leaderboardReadBuffer.FriendIndex);
				if (picture == null)
				{
					picture = _defaultPicture;
				}
				_pictureTexture.mainTexture = picture;
			}
			
			if (_nameLabel != null)
			{
				string playerName = leaderboardReadBuffer.Nickname;
				// With a cutoff of 11, a name of 11 characters or fewer is kept whole, and a
				// 12-character name becomes its first 11 characters plus "...".
				EllipsisCutoff(ref playerName, 11);
				_nameLabel.text = playerName;
			}
			
			if (_starCountLabel != null)
			{
				// IsHero equal to 1 marks the player's own row, whose stars come from local
				// progress rather than the leaderboard value.
				if (leaderboardReadBuffer.IsHero == 1)
				{
					_starCountLabel.text = GameProgressManager.Instance.GetTotalStarsCount().ToString();
				}
				else
				{
					_starCountLabel.text = leaderboardReadBuffer.StarNumber_LeaderboardLength.ToString();
				}
			}
            
            if (_frameFriend != null &&
                _framePlayer != null)
            {
                _frameFriend.SetActive(leaderboardReadBuffer.IsHero != 1);
                _framePlayer.SetActive(leaderboardReadBuffer.IsHero == 1);
            }
			
			if (_timeLabel != null)
			{
				_timeLabel.text = GetTimeString(leaderboardReadBuffer.ScoreTime);
			}
			
			// Only the player's row is recolored, and other rows keep the background's existing
			// color.
			if (isPlayerEntry &&
				_background != null)
			{
				_background.color = Color.white;
			}
		}
	}

	public virtual void SetData(DemonwareFriend demonwareFriend)
	{
		if (demonwareFriend != null)
		{
			if (_positionLabel != null)
			{
				// Friend records carry no rank or time, so both labels are cleared.
				_positionLabel.text = null;
			}
			
			if (_pictureTexture != null)
			{
				Texture2D picture = demonwareFriend.ProfilePicture;
				if (picture == null)
				{
					picture = _defaultPicture;
				}
				_pictureTexture.mainTexture = picture;
			}
			
			if (_nameLabel != null)
			{
				_nameLabel.text = demonwareFriend.NickName;
			}
			
			if (_starCountLabel != null)
			{
				// A FriendID of 0 is handled as the player's own entry, matching the frame choice
				// below.
				if (demonwareFriend.FriendID == 0)
				{
					_starCountLabel.text = GameProgressManager.Instance.GetTotalStarsCount().ToString();
				}
				else
				{
					_starCountLabel.text = demonwareFriend.TotalStars.ToString();
				}
			}
            
            if (_frameFriend != null &&
                _framePlayer != null)
            {
                _frameFriend.SetActive(demonwareFriend.FriendID != 0);
                _framePlayer.SetActive(demonwareFriend.FriendID == 0);
            }
			
			if (_timeLabel != null)
			{
				_timeLabel.text = null;
			}
		}
	}

	public static string GetTimeString(float time)
	{
        // Formats minutes, seconds and milliseconds. For example, 83.5 gives 1 minute, 23 seconds
        // and 500 milliseconds, which prints as "01:23:500" with milliseconds padded to three digits.
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);
        string elapsedTime =
            string.Format("{0:D2}:{1:D2}:{2:D3}",
                        t.Minutes,
                        t.Seconds,
                        t.Milliseconds
                        );

        return elapsedTime;
	}

    private void EllipsisCutoff(ref string playerName, int cutoff)
    {
        // Names no longer than the cutoff are left unchanged; longer ones are cut to cutoff
        // characters and then the ellipsis is appended.
        if (playerName.Length - 1 < cutoff)
        {
            return;
        }

        playerName = playerName.Remove(cutoff);
        playerName = playerName + kELLIPSIS;
    }
}
