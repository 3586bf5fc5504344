/*
 * Store entry for a soft currency bundle that adds the awarded amount to the base display. During
 * a sale the amount comes from the IAP bundle sale. Otherwise it comes from the soft currency
 * component of the single pack item.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoftCurrency : UIStoreItem {

    public override void SetData()
    {
        base.SetData();

        // The sale branch is taken only when a sale label is assigned. Without one, the regular
        // pack amount is shown even during a sale.
        if(StoreItem.IsOnSale() && ButtonTextSale != null)
        {
            IAPBundleSale sale = StoreItem.Sale as IAPBundleSale;
            if(sale != null)
            {
                NGUITools.SetActive(LblQuantity.gameObject, true);
                LblQuantity.text = sale.SoftCurrencyAwarded.ToString();
            }
        }
        else
        {
            List<PackItem> packItems = StoreItem.PackItems;
            // For now this component only supports ONE packItem, with a PurchasedItemSoftCurrency as its Item and with an amount > 1
            if(packItems.Count == 1)
            {
                PackItem packItem = packItems[0];
                if(packItem != null)
                {
                    PurchasedItemSoftCurrency purchasedItem = packItem.Item.GetComponent<PurchasedItemSoftCurrency>();
                    if(purchasedItem != null)
                    {
                        NGUITools.SetActive(LblQuantity.gameObject, true);
                        LblQuantity.text = purchasedItem.SoftCurrencyAmount.ToString();
                    }
                }
            }
        }
    }
}
