/*
 * Store entry for consumables, using the base store item display and purchase flow unchanged.
 */
using UnityEngine;

public class Consumable : UIStoreItem
{

}
