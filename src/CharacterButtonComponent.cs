/*
 * Character carousel button. SetData, called after Character is assigned, shows the lock overlay,
 * the energy widget, the catalog icon, and a larger scale for the selected avatar. A click centers
 * the character menu on this button.
 */
using System;
using UnityEngine;

public class CharacterButtonComponent : MonoBehaviour
{
	#region Constants

	private const float SCALE_DOWN_FACTOR = 0.75f;
	private const float SCALE_UP_FACTOR = 1.25f;
	#endregion

	#region Fields
	
	[SerializeField]
	private	UISprite _iconSprite;
	[SerializeField]
	private GameObject _lockedCharacterGO;
	[NonSerialized]
	public CharacterData Character;

	StoreItem _storeItem;
	private CharacterSelectMenu _menu;

	[SerializeField]
	private GameObject _energy;

	#endregion //Fields

	#region MonoBehaviour
	
	private void Start()
	{
		_menu = MenuManager.Instance.CharacterSelectMenu.GetComponent<CharacterSelectMenu>();

		if (_energy != null)
		{
			// Stays hidden until SetData finds the character unlocked.
			_energy.SetActive(false);
		}
	}
	#endregion
	
	#region Methods

	public void SetData()
	{
		if (Character != null)
		{
			var isUnlocked = UnlockablesManager.Instance.IsCharacterUnlocked(Character.StoreId);
			NGUITools.SetActive(_lockedCharacterGO, !isUnlocked);

			if (_energy != null)
			{
				var comp = _energy.GetComponent<EnergySystemUI>();

				if(comp != null)
				{
					// The widget is moved and shrunk on every SetData call, not only the first.
					comp.gameObject.transform.localPosition = new Vector3(60,0,0);
					comp.gameObject.transform.localScale = new Vector3(0.8f,0.8f,1);
					comp.SetCurrentAvatar(Character.ReferenceName, false);
				}
				NGUITools.SetActive(_energy, isUnlocked);
			}

			_storeItem = CatalogManager.Instance.GetInGameMoneyItem(Character.StoreId);

			if(_storeItem != null)
			{
				_iconSprite.spriteName = _storeItem.IconSpriteName;
				_iconSprite.MakePixelPerfect();
			}

			// The selected avatar gets 1.25 scale and all others 0.75, so each refresh resizes
			// every button.
			if (Character.Equals(GameManager.Instance.SelectedAvatar))
			{
				transform.localScale = Vector3.one * SCALE_UP_FACTOR;
			}
			else
			{
				transform.localScale = Vector3.one * SCALE_DOWN_FACTOR;
			}
		}
	}

	public void OnClick ()
	{
		if(TutorialManager.Instance.InputBlock)
			return;

		// _menu is assigned in Start, so this depends on Start having run.
		_menu.CenterOnChildItem.CenterOn(transform);
	}

	#endregion

}
