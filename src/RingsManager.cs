/*
 * Counts the rings registered for a round and turns the collected ones into a currency amount.
 * Rings add and remove themselves through the singleton, and ClearRings empties the list.
 */
using System.Collections.Generic;

public class RingsManager
{
    private const int BUCKS_CONVERSION_RATE = 100;
    private const int PERFECT_BONUS = 15000;

    private List<Ring> _ringsList = new List<Ring>();

    private RingsManager()
    {
    }

    private static RingsManager _instance = new RingsManager();

    public static RingsManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void RegisterRing(Ring ring)
    {
        _ringsList.Add(ring);
    }

    public void UnregisterRing(Ring ring)
    {
        _ringsList.Remove(ring);
    }

    /// <summary>
    /// True when no registered ring is uncollected, so an empty list counts as perfect.
    /// </summary>
    public bool IsPerfect()
    {
        for (int i = 0; i < _ringsList.Count; ++i)
        {
            Ring ring = _ringsList[i];
            if (!ring.IsCollected)
            {
                return false;
            }
        }

        return true;
    }

    public int GetCollectedRingsCount()
    {
        int collectedRingsCount = 0;

        for (int i = 0; i < _ringsList.Count; ++i)
        {
            Ring ring = _ringsList[i];
            collectedRingsCount += ring.IsCollected ? 1 : 0;
        }

        return collectedRingsCount;
    }

    public int GetTotalRingsCount()
    {
        return _ringsList.Count;
    }

    public void ClearRings()
    {
        _ringsList.Clear();
    }

    /// <summary>
    /// Each collected ring is worth 100 and a perfect run adds 15000. So 7 of 7 gives 15700, 5 of 7
    /// gives 500, and with no rings registered the perfect bonus alone gives 15000.
    /// </summary>
    public int ConvertIntoBallsybucks()
    {
        int wagerCurrency = GetCollectedRingsCount() * BUCKS_CONVERSION_RATE;
        if (IsPerfect())
        {
            wagerCurrency += PERFECT_BONUS;
        }

        return wagerCurrency;
    }

    public string GetRingCountDisplayText()
    {
        // For example, 5 collected of 7 registered shows "5/7".
        return string.Format("{0}/{1}", GetCollectedRingsCount(), GetTotalRingsCount());
    }
}
