/*
 * The game's analytics events. There is no analytics service here, so each event is written to
 * the log as "Analytics: <event> key=value …". The global record (session number and whether the
 * player ever paid real money) is kept through AnalyticReadWrite: GameManager starts a new session
 * as the game starts (the count is saved at once); the first revenue event marks the player as a
 * purchaser.
 */
using System;
using System.Text;

public class AnalyticManager
{
    /// <summary>The record kept across runs by AnalyticReadWrite.</summary>
    public class GlobalAnalyticData
    {
        public int SessionNumber;
        public bool PurchasedBefore;
    }

    /// <summary>The buttons whose presses are counted.</summary>
    public enum ButtonEvents
    {
        GameplayPaused_QuitLevel,
        GameplayPaused_Restart,
        GameplayPaused_Resume,
        MainMenu_CourseOfTheDay,
        MainMenu_Facebook,
        MainMenu_Info,
        MainMenu_PLAY,
        MenuCotD_Play,
        Options,
        Store
    }

    private AnalyticReadWrite _readWrite = new AnalyticReadWrite();
    private GlobalAnalyticData _globalData;

    private AnalyticManager()
    {
        _globalData = _readWrite.LoadFromFile();
    }

    private static AnalyticManager _instance;

    public static AnalyticManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnalyticManager();
            }
            return _instance;
        }
    }

    /// <summary>Counts a new session and sends SessionStart; called once, as the game starts.</summary>
    public void StartSession()
    {
        _globalData.SessionNumber++;
        _readWrite.WriteToFile(_globalData);
        Send("SessionStart", "purchased_before", _globalData.PurchasedBefore);
    }

    public void SendButtonPressedEvent(ButtonEvents button)
    {
        Send("ButtonPressed", "button", button);
    }

    public void SendAchievementEvent(Achievement achievement)
    {
        Send("AchievementUnlocked", "achievement", achievement != null ? achievement.LocalId : null);
    }

    /// <summary>A tutorial step or group started (started true) or finished (started false).</summary>
    public void SendTutorialEvent(string tutorial, bool started)
    {
        Send("Tutorial", "tutorial", tutorial, "started", started);
    }

    public void SendFrameRateAvgEvent(float averageFrameRate)
    {
        Send("FrameRateAverage", "fps", averageFrameRate);
    }

    public void SendBoostUsedEvent(string boost)
    {
        Send("BoostUsed", "boost", boost);
    }

    public void SendLevelFinishedEvent(string levelTag, string reason = "completed")
    {
        Send("LevelFinished", "level", levelTag, "reason", reason);
    }

    public void SendCotdFinishedEvent(DayOfWeek day, string reason)
    {
        Send("CourseOfTheDayFinished", "day", day, "reason", reason);
    }

    public void SendStarsScoreEvent(int stars, string levelTag)
    {
        Send("StarsScore", "stars", stars, "level", levelTag);
    }

    public void SendBeatFriendScoreEvent(string levelTag, string friendTime, string playerTime)
    {
        Send("BeatFriendScore", "level", levelTag, "friend_time", friendTime, "player_time", playerTime);
    }

    /// <summary>Currency gained by source (e.g. the coins collected in a round, whether it ended eliminated).</summary>
    public void SendCurrencyChangedEvent(StoreItem item, string source, int amount, bool eliminated = true)
    {
        Send("CurrencyChanged", "item", item, "source", source, "amount", amount, "eliminated", eliminated);
    }

    /// <summary>A real-money purchase; from now on the player counts as having purchased before.</summary>
    public void SendRevenueEvent(StoreItem item)
    {
        if (!_globalData.PurchasedBefore)
        {
            _globalData.PurchasedBefore = true;
            _readWrite.WriteToFile(_globalData);
        }
        Send("Revenue", "item", item, "price", item != null ? item.Price : 0f, "currency", item != null ? item.CurrencyCode : null);
    }

    /// <summary>A bundle bought: a hard currency pack, or a soft pack / other bundle of the given type.</summary>
    public void SendBundlePurchasedEvent(StoreItem item, bool isHardCurrency, string bundleType = "currency")
    {
        Send("BundlePurchased", "item", item, "hard_currency", isHardCurrency, "type", bundleType);
    }

    public void SendStoreItemPurchasedEvents(StoreItem item, int quantity, StoreItem.CurrencyType currencyType, string source)
    {
        Send("StoreItemPurchased", "item", item, "quantity", quantity, "currency", currencyType, "source", source);
    }

    private void Send(string eventName, params object[] keyValues)
    {
        StringBuilder line = new StringBuilder("Analytics: ").Append(eventName);
        for (int i = 0; i + 1 < keyValues.Length; i += 2)
        {
            line.Append(' ').Append(keyValues[i]).Append('=').Append(keyValues[i + 1]);
        }
        line.Append(" session=").Append(_globalData.SessionNumber);
        Logger.Log(line.ToString());
    }
}
