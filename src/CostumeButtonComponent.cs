/*
 * Costume button for the character menu. SetData, given the character shown, sets scale, selection
 * highlight, bonus marker, icon and price from the unlock state and the catalog item. It hides the
 * whole button when the character or costume is null. Clicking or buying makes this costume the
 * selected one and rebuilds the menu through SetupUI.
 */
using System;
using UnityEngine;

public class CostumeButtonComponent : MonoBehaviour
{
	#region Constants

	private const float SCALE_FACTOR = 1.25f;
	#endregion
	
	#region Fields
	[NonSerialized]
	public CostumeData Costume;

	[SerializeField]
	private UILabel _lblPrice;
	[SerializeField]
	private	UISprite _selectedSprite;
	[SerializeField]
	private UISprite _iconSprite;
	[SerializeField]
	private GameObject _btnCostume;
	[SerializeField]
	private GameObject _selectedFX;
	[SerializeField]
	private GameObject _bonusGO;

	private CharacterSelectMenu _menu;

	private StoreItem _storeItem;
	
	#endregion //Fields
	
	private void Start()
	{
		_menu = MenuManager.Instance.CharacterSelectMenu.GetComponent<CharacterSelectMenu>();
	}

	public void SetData(CharacterData character)
	{
		if (character != null && Costume != null)
		{
			NGUITools.SetActive(gameObject, true);

			var isCharacterUnlocked = UnlockablesManager.Instance.IsCharacterUnlocked(character.StoreId);
			var isCostumeUnlocked = UnlockablesManager.Instance.IsCostumeUnlocked(Costume.StoreId);

			_storeItem = CatalogManager.Instance.GetInGameMoneyItem(Costume.StoreId);
			
			// The selected costume is always enlarged and shows its bonus marker, but its
			// highlight and effect appear only when the character and the costume are both
			// unlocked.
			if (GameManager.Instance.SelectedCostume.Equals(Costume))
			{
				if (_btnCostume != null)
				{
					_btnCostume.transform.localScale = Vector3.one * SCALE_FACTOR;
				}

				if (isCharacterUnlocked && isCostumeUnlocked)
				{
					// _selectedSprite is used without a null check, so it must be assigned.
					NGUITools.SetActive(_selectedSprite.gameObject, true);
					NGUITools.SetActive(_selectedFX, true);
				}
				else
				{
					NGUITools.SetActive(_selectedSprite.gameObject, false);
					NGUITools.SetActive(_selectedFX, false);
				}

				if (_bonusGO != null)
				{
					NGUITools.SetActive(_bonusGO, true);
				}
			}
			else
			{
				if (_btnCostume != null)
				{
					_btnCostume.transform.localScale = Vector3.one;
				}

				NGUITools.SetActive(_selectedSprite.gameObject, false);
				NGUITools.SetActive(_selectedFX, false);
				
				if (_bonusGO != null)
				{
					NGUITools.SetActive(_bonusGO, false);
				}
			}

			if (_storeItem!= null)
			{
				if(_iconSprite != null)
				{
					_iconSprite.spriteName = _storeItem.IconSpriteName;
					_iconSprite.MakePixelPerfect();
				}

				if(_lblPrice != null)
				{
					// The price shows only when the character is owned and the costume is not, and
					// it shows HardCurrencyPrice even while a sale is running.
					if(isCharacterUnlocked && !isCostumeUnlocked)
					{
						NGUITools.SetActive(_lblPrice.transform.parent.gameObject, true);
						_lblPrice.text = _storeItem.HardCurrencyPrice.ToString();
					}
					else
					{
						NGUITools.SetActive(_lblPrice.transform.parent.gameObject, false);
					}
				}
			
			}
			else if(_lblPrice != null)
			{
				NGUITools.SetActive(_lblPrice.transform.parent.gameObject, false);
			}
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void OnClick()
	{
		Select();
	}

	public void OnBuyPressed()
	{
		var isItemOnSale = _storeItem.IsOnSale();
		// The sale price applies only when IsOnSale is true; for example, price 50 with sale price
		// 30 checks 30 against the hard currency total.
		var price = isItemOnSale ? _storeItem.SaleHardCurrencyPrice : _storeItem.HardCurrencyPrice;

		// If the player can afford the costume, a confirmation is shown; otherwise PurchaseItem is
		// called directly with the Buy_costume source.
		if (price <= InventoryManager.Instance.GetTotalHardCurrency())
		{
			CatalogManager.Instance.ShowConfirmPurchase(_storeItem, StoreItem.CurrencyType.HardCurrency);
		}
		else
		{
			CatalogManager.Instance.PurchaseItem(_storeItem, StoreItem.CurrencyType.HardCurrency, "Buy_costume", true);
		}

		// Selection happens whether or not the purchase went ahead.
		Select ();
	}

	private void Select()
	{
		GameManager.Instance.SelectedCostume = Costume;
		_menu.SetupUI ();
	}
}
