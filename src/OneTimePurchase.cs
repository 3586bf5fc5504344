/*
 * Base for items bought only once. After the base display is set, the subclass's IsOwned decides
 * whether to show the owned sprite, hide all three price buttons and tint the background gold.
 */
using UnityEngine;

public abstract class OneTimePurchase : UIStoreItem
{
	public UISprite OwnedSprite;
		
	public override void SetData()
	{
		base.SetData();
		
		ShowAsOwned(IsOwned());
	}
	
	/// <summary>
	/// Only the owned case changes the price buttons and background. When the item is not owned
	/// they stay as the base SetData left them.
	/// </summary>
	private void ShowAsOwned(bool owned)
	{
		if (OwnedSprite != null)
		{
			OwnedSprite.gameObject.SetActive(owned);
		}

		if (owned)
		{		
			if (HardCurrencyText != null)
			{
				HardCurrencyText.transform.parent.gameObject.SetActive(false);
			}
			
			if (SoftCurrencyText != null)
			{
				SoftCurrencyText.transform.parent.gameObject.SetActive(false);
			}
			
			if (RealCurrencyText != null)
			{
				RealCurrencyText.transform.parent.gameObject.SetActive(false);
			}
			
			if (BackgroundSprite != null)
			{
				// 255 211 25
				BackgroundSprite.color = new Color(255 / 255.0f, 211 / 255.0f, 25 / 255.0f);
			}
		}
	}
	
	protected abstract bool IsOwned();
}
