/*
 * Serializable gift definition: the level that awards it, the currency items and amounts, and a
 * claimed flag.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GiftItem
{
    [System.Serializable]
    public class Item
    {
        public string ItemType;
        public int NumItems;
    }

    public GiftItemManager.LevelInfo LevelInfo;
    public List<Item> Items = new List<Item>();
    public bool Claimed = false;
}
