/*
 * Store entry for the crate doubler, counted as owned once the inventory reports it.
 */
using UnityEngine;

public class CrateDoubler : OneTimePurchase
{
    protected override bool IsOwned()
    {
        return InventoryManager.Instance.GetHasCrateDoubler();
    }
}
