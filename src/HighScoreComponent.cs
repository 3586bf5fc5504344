/*
 * Fills one leaderboard row's labels, skipping any label that is not assigned.
 */
using UnityEngine;

public class HighScoreComponent : MonoBehaviour 
{
	public UILabel LblPosition;
	public UILabel LblName;
	public UILabel LblTime;
	
	public void SetLabels(int position, string name, System.TimeSpan time) 
	{
		if (LblPosition != null) LblPosition.text = position + ".";
		if (LblName != null) LblName.text = name;
		// Shows minutes and zero-padded seconds, so 65 seconds reads "1:05"; TimeSpan.Minutes
		// leaves out whole hours.
		if (LblTime != null) LblTime.text = string.Format("{0}:{1}", time.Minutes, time.Seconds.ToString("D2"));
	}
}
