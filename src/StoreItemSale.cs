/*
 * Timed sale data with sale prices. The copy constructor copies all four fields, and the end date
 * is derived rather than stored.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreItemSale
{
    public DateTime StartingSaleDate = EpochConverter.EpochDate;
    public float Duration;
    public float SoftCurrencyPrice;
    public float HardCurrencyPrice;

    public StoreItemSale()
    {
    }

    public StoreItemSale(StoreItemSale storeItemSale)
    {
        StartingSaleDate = storeItemSale.StartingSaleDate;
        Duration = storeItemSale.Duration;
        SoftCurrencyPrice = storeItemSale.SoftCurrencyPrice;
        HardCurrencyPrice = storeItemSale.HardCurrencyPrice;
    }

    /// <summary>
    /// Duration counts seconds, so a duration of 3600 ends one hour after StartingSaleDate.
    /// </summary>
    public DateTime EndingSaleDate { get { return StartingSaleDate.AddSeconds(Duration); } }
}
