/*
 * Decides whether finishing a level should show a one-time gift and remembers which levels have
 * already paid out. The lazy singleton loads the received list from disk on first access, and
 * SetGiftItemDataContainer must be called before CheckForGift or SetAllGifts use the gift data.
 * CheckForGift opens the popup with a callback, and that callback records the level, saves the
 * list and notifies the fly-by camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftItemManager
{
    [System.Serializable]
    public class LevelInfo
    {
        public int Season;
        public int Episode;
        public int CourseNumber;

        public LevelInfo(int season, int episode, int courseNumber)
        {
            Season = season;
            Episode = episode;
            CourseNumber = courseNumber;
        }

        // Override the Object.Equals method
        public override bool Equals(object obj)
        {
            // Two LevelInfo values are equal when season, episode and course number all match; the
            // Contains check in CheckForGift depends on this comparison.
            LevelInfo temp = obj as LevelInfo;
            if (temp == null)
            {
                return false;
            }
            else
            {
                return (temp.Season == Season && temp.Episode == Episode && temp.CourseNumber == CourseNumber);
            }
        }

        // Override the Object.GetHashCode method
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    
    private GiftItemDataContainer _giftItemDataContainer;
    private GiftItemReadWrite _giftItemReadWrite;
    private List<LevelInfo> _received;

    /// <summary>
    /// INSTANCE
    /// </summary>
    private static GiftItemManager _instance = null;
    public static GiftItemManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GiftItemManager();
            }
            return _instance;
        }
    }

    private GiftItemManager()
    {
        _giftItemReadWrite = new GiftItemReadWrite();
        _received = _giftItemReadWrite.LoadFromFile();
    }

    public void SetGiftItemDataContainer(GiftItemDataContainer giftItemDataContainer)
    {
        _giftItemDataContainer = giftItemDataContainer;
    }

    /// <summary>
    /// Clears the received list and, when received is true, fills it with every configured gift's
    /// level before saving. With false, the list is empty, and WriteToFile writes nothing for an
    /// empty list.
    /// </summary>
    public void SetAllGifts(bool received)
    {
        _received.Clear();
        if (received)
        {
            foreach (GiftItem giftItem in _giftItemDataContainer.GetGiftItemDataList())
            {
                _received.Add(giftItem.LevelInfo);
            }            
        }

        _giftItemReadWrite.WriteToFile(_received);
    }

    /// <summary>
    /// Returns true only when the level has not been rewarded yet and has gift data; the level is
    /// recorded as received when the popup closes, not here.
    /// </summary>
    public bool CheckForGift(LevelInfo levelInfo)
    {
        if (!_received.Contains(levelInfo))
        {
            GiftItem giftItemLocal = _giftItemDataContainer.GetItemData(levelInfo);
            if (giftItemLocal != null)
            {
                GameManager.Instance.ConsumableUI.GiftItemPopup.SetPopupData(giftItemLocal, levelInfo, GiftItemPopupClosed);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs from the popup's close path after the rewards are granted, so a level is recorded only
    /// once its gift has been paid out.
    /// </summary>
    void GiftItemPopupClosed(GiftItemManager.LevelInfo levelInfo)
    {
        _received.Add(levelInfo);
        _giftItemReadWrite.WriteToFile(_received);

        FlyByCamera flyByCamera = CameraManager.Instance.CurrentCamera as FlyByCamera;
        if (flyByCamera != null) 
        {
            flyByCamera.GiftPopupClosed();
        }
    }
}
