/*
 * Reports whether a purchase succeeded, using two static fields that callers set before the popup
 * opens. It ends the popup group on either button.
 */
using System;

/// <summary>
/// Context for the PurchaseFinished View. Shows whether the purchase of the item succeeded or failed.
/// </summary>
public class PurchaseFinishedPopupContext : BaseMainMenuPopupContext
{
	/// <summary>
	/// Static and never reset here, so it keeps the last value assigned until a caller changes it.
	/// </summary>
	public static bool IsPurchaseSuccessful = true;
	public static StoreItem item = null;
	
	
	public PurchaseFinishedPopupContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
	}

	protected override string GetTitle()
	{
		return IsPurchaseSuccessful ? Localization.Get("UI_PurchaseSuccessful_Title") : Localization.Get("UI_PurchaseFailed_Title");
	}

	protected override string GetDescription()
	{
		// With no item the description is empty, while the title still reflects the success flag.
		if (item != null) {
			return IsPurchaseSuccessful ? string.Format(Localization.Get("UI_PurchaseSuccessful_Description"), item.Title)
				: string.Format(Localization.Get("UI_PurchaseFailed_Description"), item.Title);
		}

		return string.Empty;
	}

	protected override string GetYesBtn()
	{
		return "OK";
	}
	
	protected override string GetNoBtn()
	{
		return null;
	}
	
	protected override string GetAlternateBtn()
	{
		return null;
	}

	protected override void OnYesPressed(object sender, EventArgs e)
	{
		// Because the item is cleared, a later popup opened without setting it shows no
		// description.
		item = null;
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
	
	protected override void OnNoPressed(object sender, EventArgs e)
	{
		item = null;
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
