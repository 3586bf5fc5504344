/*
 * One entry of a pack: a GameObject and its count, with a copy constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class PackItem
{
    public GameObject Item;
    public int Amount = 1;

    public PackItem()
    {
        
    }

    public PackItem(PackItem item)
    {
        Item = item.Item;
        Amount = item.Amount;
    }
}
