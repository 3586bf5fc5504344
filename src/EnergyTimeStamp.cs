/*
 * Stores, for each character, the moment its energy refill timer started, as a DateTime string in
 * PlayerPrefs under the character name followed by EnergyTimeStamp. The query methods parse that
 * string and measure the time elapsed since then: as a yes/no against the refill interval, as a
 * count of whole intervals, or in seconds. An empty or missing entry means there is no timer and
 * yields false or 0.
 */
using UnityEngine;
using System;

public class EnergyTimeStamp
{
    private const string TIMESTAMP_ID = "EnergyTimeStamp";
	
	public EnergyTimeStamp()
    {
    }
	
	public bool CheckToRefill(string avatarName)
    {
        string lastDate = PlayerPrefs.GetString(avatarName+TIMESTAMP_ID, string.Empty);
        if(!string.IsNullOrEmpty(lastDate))
        {
            TimeSpan diff =  GetTimeSpanDifferenceFromNow(lastDate);
            
            // The interval is in whole minutes, derived from the configured seconds: 300 s gives
            // 5, and anything under 60 s gives 0.
            int interval = GetIntervalInMinutes();
            
            return (diff.TotalMinutes > interval);
        }
		return false;
	}
	
	public int GetHowMuchIncrementNeededFor(string avatarName)
    {
        string lastDate = PlayerPrefs.GetString(avatarName+TIMESTAMP_ID, string.Empty);
		if(!string.IsNullOrEmpty(lastDate))
        {
			TimeSpan diff =  GetTimeSpanDifferenceFromNow(lastDate);

            int interval = GetIntervalInMinutes();
			
			// Example: 23 minutes elapsed with a 5-minute interval gives 4 increments.
			return (int)(diff.TotalMinutes/interval);
		}
		return 0;
	}
	
	public int GetHowMuchTimeLeftInSecondsForNextIncrement(string avatarName)
    {
        string lastDate = PlayerPrefs.GetString(avatarName+TIMESTAMP_ID, string.Empty);
		if(!string.IsNullOrEmpty(lastDate))
        {
			TimeSpan diff =  GetTimeSpanDifferenceFromNow(lastDate);
			// Returns the seconds elapsed since the stamp.
			return (int)diff.TotalSeconds;
		}
		return 0;
	}
	
	private int GetIntervalInMinutes()
	{
		return GameManager.Instance.EnergySystem.GetRefillRateInSeconds() / 60;
	}
	
	public bool IsTimeStampExistsFor(string avatarName)
    {
        string getPath = avatarName + TIMESTAMP_ID;
        string lastDate = PlayerPrefs.GetString(getPath, string.Empty);
		return (!string.IsNullOrEmpty(lastDate));
	}
	
	public void DoTimeStampFor(string avatarName)
    {
        // Written in the current culture's default format and read back with DateTime.TryParse, so
        // both sides depend on the same culture settings.
        PlayerPrefs.SetString(avatarName + TIMESTAMP_ID, System.DateTime.Now.ToString());
	}
	
	public void ClearTimeStampFor(string avatarName)
    {
        // Clears by writing an empty string instead of deleting the key; the readers treat empty
        // as having no stamp.
        PlayerPrefs.SetString(avatarName + TIMESTAMP_ID, string.Empty);
	}

    public TimeSpan GetTimeSpanDifferenceFromNow(string lastStampString)
    {
        DateTime actualTime = DateTime.Now;
        DateTime theTime;
        // A stamp that no longer parses, e.g. after the device's date format changed, counts as
        // made now.
        if (!DateTime.TryParse(lastStampString, out theTime))
        {
            theTime = actualTime;
        }
        TimeSpan diff =  actualTime.Subtract(theTime);
        return diff;
    }

    public TimeSpan GetTimeSpanDifferenceFromNow(DateTime lastStamp)
    {
        DateTime actualTime = DateTime.Now;
        TimeSpan diff = actualTime.Subtract(lastStamp);
        return diff;
    }
}
