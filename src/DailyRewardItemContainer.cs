/*
 * Fills one day tile of the daily reward strip. SetReward writes the localized day, status and
 * description labels, and GetDescriptionAndSetIcon picks the description text and icon sprite.
 * Both use the same order of reward kinds: soft currency, hard currency, store item, consumable. A
 * reward carrying several kinds is therefore displayed only by its first nonzero kind, and that
 * kind also decides whether the round count badge appears.
 */
using UnityEngine;

public class DailyRewardItemContainer : MonoBehaviour
{
    #region Public Variables

    public UILabel DayNumberLabel;

    public UILabel Description;

    public UISprite ItemIcon;

    public GameObject RoundItemCount;

    public UILabel CountLabel;

    public UILabel TodayLabel;

    public UILabel CollectLabel;

    public UILabel SoonLabel;

    #endregion Public Variables

    public void SetReward(int day, DailyRewardScreen.DailyReward dailyReward)
    {
        // The localized day template receives the day as its single format argument, and the
        // result is upper-cased like every other label on the tile.
        DayNumberLabel.text = string.Format(Localization.Get("UI_DailyReward_Day"), day.ToString()).ToUpper();
        Description.text = GetDescriptionAndSetIcon(dailyReward).ToUpper();

        // The collect, soon and today labels are optional on a tile, so each is filled only when
        // the prefab wires it.
        if (CollectLabel != null)
        {
            CollectLabel.text = Localization.Get("UI_DailyReward_Collect").ToUpper();
        }

        if (SoonLabel != null)
        {
            SoonLabel.text = Localization.Get("UI_DailyReward_Soon").ToUpper();
        }

        if (TodayLabel != null)
        {
            TodayLabel.text = Localization.Get("UI_DailyReward_Today").ToUpper();
        }

        if (dailyReward.SC > 0)
        {
            // Currency amounts up to 10 go into the round badge, while amounts above 10 are
            // written into the description by GetDescriptionAndSetIcon.
            if (dailyReward.SC <= 10)
            {
                RoundItemCount.SetActive(true);
                CountLabel.text = dailyReward.SC.ToString();
            }
        }
        else if (dailyReward.HC > 0)
        {
            if (dailyReward.HC <= 10)
            {
                RoundItemCount.SetActive(true);
                CountLabel.text = dailyReward.HC.ToString();
            }
        }
        else if(dailyReward.Consumable > 0 && dailyReward.Consumable <= (int)GameManager.ConsumableType.TakeTwo && dailyReward.Quantity > 1)
        {
            // Consumables use Quantity for the badge and show it only for more than one unit, for
            // ids from 1 through TakeTwo's numeric value.
            RoundItemCount.SetActive(true);
            CountLabel.text = dailyReward.Quantity.ToString();
        }
    }

    private string GetDescriptionAndSetIcon(DailyRewardScreen.DailyReward reward)
    {
        StoreItem storeItem = null;
        string spriteName = string.Empty;
        string itemDescription = string.Empty;

        if (reward.SC > 0)
        {
            // For amounts above 10 the number goes on its own line above the currency name. For
            // example, SC 500 gives 500, a line break, then the localized soft-currency name.
            if (reward.SC > 10)
            {
                itemDescription = reward.SC + "\n" + Localization.Get("Global_SoftCurrency");
            }
            else
            {
                itemDescription = Localization.Get("Global_SoftCurrency");
            }

            spriteName = "icon_coinPack1";
        }
        else if (reward.HC > 0)
        {
            if (reward.HC > 10)
            {
                itemDescription = reward.HC + "\n" + Localization.Get("Global_HardCurrency");
            }
            else
            {
                itemDescription = Localization.Get("Global_HardCurrency");
            }

            spriteName = "icon_buckPack1";
        }
        else if (!string.IsNullOrEmpty(reward.StoreItem) && reward.StoreItem != "0")
        {
            // An empty or "0" store item id counts as no store item. Any other id is looked up in
            // the in-game catalog and then the real-money catalog, and a missing entry leaves both
            // description and icon empty.
            storeItem = DailyRewardScreen.GetStoreItem(reward.StoreItem);

            if (storeItem != null)
            {
                itemDescription = storeItem.Title.ToUpper();
                spriteName = storeItem.IconSpriteName;
            }
        }
        else if (reward.Consumable >= 1 && reward.Consumable <= (int)GameManager.ConsumableType.TakeTwo)
        {
            // reward is consumable
            switch ((GameManager.ConsumableType)reward.Consumable)
            {
                case GameManager.ConsumableType.EnergyDrink:
                    storeItem = DailyRewardScreen.GetStoreItem("consumable.energydrink");
                    break;
                case GameManager.ConsumableType.Rewind:
                    storeItem = DailyRewardScreen.GetStoreItem("consumable.rewind");
                    break;
                case GameManager.ConsumableType.Teleport:
                    storeItem = DailyRewardScreen.GetStoreItem("consumable.Teleport");
                    break;
                case GameManager.ConsumableType.TakeTwo:
                    storeItem = DailyRewardScreen.GetStoreItem("consumable.taketwo");
                    break;
                default:
                    break;
            }

            if (storeItem != null)
            {
                // Consumable titles are passed through Localization.Get as keys, while store item
                // titles above are used as they are and only upper-cased.
                itemDescription = Localization.Get(storeItem.Title);
                spriteName = storeItem.IconSpriteName;
            }
        }

        // When no sprite was found the icon keeps the sprite it already had; otherwise
        // MakePixelPerfect resizes the widget to the new sprite.
        if (!string.IsNullOrEmpty(spriteName))
        {
            ItemIcon.spriteName = spriteName;
            ItemIcon.MakePixelPerfect();
        }

        return itemDescription;
    }
}
