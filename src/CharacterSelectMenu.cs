/*
 * Drives the character selection screen: a looping scroll list of character buttons, the selected
 * character's name, costumes, skill bars and level, a 3D preview, and the buy, continue and
 * upgrade buttons. The first SetupUI call builds the list with wrap-around copies on each side;
 * later calls and grid repositions recenter on GameManager's selected avatar. When centering ends
 * on a different character, that character is selected with its first costume and the UI is
 * rebuilt. Arrow handlers move the centered index under a cooldown; other buttons raise events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectMenu : MonoBehaviour {

	#region Event Handlers

	public event EventHandler ContinuePressed;
	public event EventHandler BackPressed;
	public event EventHandler LevelUpPressed;
	public event EventHandler BuyCharacterPressed;

	#endregion

	/// <summary>
	/// Number of padding copies placed before and after the real character buttons, so that
	/// scrolling appears to wrap.
	/// </summary>
	private const int _charEachSide = 5;
	
	[SerializeField] private UILabel LblFirstName;
	[SerializeField] private UILabel LblLastName;
	[SerializeField] private UILabel LblLevel;
	[SerializeField] private List<SkillProgressBar> SkillProgressBars;
	[SerializeField] private List<CostumeButtonComponent> CostumeButtons;
	[SerializeField] private Vector3 AvatarSpawnPosition;
	[SerializeField] private Vector3 AvatarSpawnRotation;
	[SerializeField] private GameObject CharacterUpgradeButton;
	[SerializeField] private UISprite CharacterUpgradePlusIcon;
	[SerializeField] private UIGrid CharacterGrid;
	public UIScrollView CharacterScrollView;
	public UICenterOnChild CenterOnChildItem;
	[SerializeField] private GameObject CharacterButtonPrefab;
	[SerializeField] private GameObject BtnContinue;
	[SerializeField] private GameObject BtnBuyCharacter;
	[SerializeField] private UILabel LblBuyCharacter;
	[SerializeField] private UILabel LblLockedCharacter;
	
	public Camera AvatarCamera;
	public EnergySystemUI Energy;

	/// <summary>
	/// Holds every button, padding included; real characters occupy indices _charEachSide through
	/// Count - _charEachSide - 1.
	/// </summary>
	private List<CharacterButtonComponent> _characterButtons = new List<CharacterButtonComponent>();
	private List<CharacterData> _characters;
	private GameObject _avatarObject;
	private int _currentIndex;
	private bool _setupDone;
	private float _cooldownbutton;

	void Start ()
	{
		if (CenterOnChildItem != null)
		{
			CenterOnChildItem.onFinished += OnCenteredFinished;
		}
	}

	void OnDestroy()
	{
		if (CenterOnChildItem != null)
		{
			CenterOnChildItem.onFinished -= OnCenteredFinished;
		}
	}

	/// <summary>
	/// Invoked by UICenterOnChild when a centering animation ends; only a change of character
	/// triggers a new selection, so centering on the same character does not rebuild the UI.
	/// </summary>
	private void OnCenteredFinished()
	{
		CharacterData currentChar = GameManager.Instance.SelectedAvatar;

		if (currentChar != null && CenterOnChildItem.centeredObject != null)
		{
			CharacterButtonComponent cbc = CenterOnChildItem.centeredObject.GetComponent<CharacterButtonComponent>();

			if (cbc != null &&
			    cbc.Character != null && 
			    !cbc.Character.Equals(currentChar))
			{
				GameManager.Instance.SelectedAvatar = cbc.Character;
				// Costumes are numbered from 1, so this picks the first costume.
				GameManager.Instance.SelectedCostume = cbc.Character.GetCostume(1);
				SetupUI();
			}
		}
	}
	
	public void SetupUI()
	{
		if (!_setupDone)
		{
			_characters = CharactersManager.Instance.GetAvailableCharacters();
			
			SetupScrollingList();
			
			_setupDone = true;
		}
		else
		{
			// after a power up, the first character displayed (with full alpha) is the 1st one in the list so we center on the previously selected character or 1st one if no
			// selection made.
			CenterOnSelectedCharacter();
		}

		foreach (CharacterButtonComponent cbc in _characterButtons)
		{
			cbc.SetData();
		}

		CharacterData character = GameManager.Instance.SelectedAvatar;

		Energy.SetCurrentAvatar(character.ReferenceName, false);
		
		if (LblFirstName != null && LblLastName != null)
		{
			LblFirstName.text = character.FirstName.ToUpper();
			LblLastName.text = character.LastName.ToUpper();
		}
		
		for (int i = 0; i < CostumeButtons.Count; i++)
		{
			CostumeData c = character.GetCostume(i + 1);
			
			CostumeButtons[i].Costume = c;
			CostumeButtons[i].SetData(character);
		}
		
		SkillSetManager.SkillAttributes skillSets = SkillSetManager.Instance.GetSkillsAttributes(character.ReferenceName);
		
		// The skill attributes are fetched once and shared by the preview, the skill labels and
		// the upgrade button check.
		SpawnAvatar(skillSets);
		
		CheckUpgradeButtonActive(skillSets);
	}
	
	private void SetupScrollingList()
	{
		if (CharacterScrollView != null && CharacterButtonPrefab != null)
		{
			// Creates Count + 10 buttons. With 8 characters, indices 0–4 show characters 3–7,
			// indices 5–12 show 0–7, and indices 13–17 show 0–4. Fewer than five characters would
			// give negative indices on the left side.
			for (int i = 0; i < _characters.Count + _charEachSide * 2; ++i)
			{
				GameObject item = Instantiate(CharacterButtonPrefab) as GameObject;
				item.name = string.Format("{0:00}_{1}", (i + 1), item.name);
				item.transform.parent = CharacterGrid.transform;
				item.transform.localScale = Vector3.one;
				
				CharacterButtonComponent cbc = item.GetComponent<CharacterButtonComponent>();
				if (cbc != null)
				{
					int pos = i - _charEachSide;
					if (i < _charEachSide)
					{
						pos = _characters.Count - _charEachSide + i;
					}
					else if (i >= (_characters.Count + _charEachSide))
					{
						pos = i - (_characters.Count + _charEachSide);
					}
					
					cbc.Character = _characters[pos];
					_characterButtons.Add(cbc);
					
					// Super hacky, but necessary, delay the SetData call ...
					GameManager.Instance.TimedCallbackService.AddNewTimedCallback(new TimedCallbackService.TimedCallback(cbc.SetData), 0.01f, true, false);
					
					// Lets a drag on a button scroll the shared character scroll view.
					UIDragScrollView drag = item.GetComponent<UIDragScrollView>();
					if (drag != null)
					{
						drag.scrollView = CharacterScrollView;
					}
				}
			}

			// After the grid has laid out the buttons, the view centers on the selected character;
			// repositionNow requests that layout.
			CharacterGrid.onReposition += CenterOnSelectedCharacter;

			CharacterGrid.repositionNow = true;
		}
	}

	private void CenterOnSelectedCharacter()
	{
		int oldIndex = _currentIndex;
		// Only the real middle range is searched, so the selected character is always matched to
		// its non-padding button.
		for (int i = _charEachSide; i < (_characterButtons.Count - _charEachSide); ++i)
		{
			CharacterButtonComponent cbc = _characterButtons[i];
			
			cbc.SetData();
			
			if (cbc.Character.Equals(GameManager.Instance.SelectedAvatar))
			{
				_currentIndex = i;

				CenterWithJumpSelectedCharacter(oldIndex, _currentIndex);
			}
		}
	}
	
	private void CenterWithJumpSelectedCharacter(int oldIndex, int newIndex)
	{
		// A move of more than five buttons, such as index 5 to 12, places the view at the target
		// at once and then calls CenterOn, instead of animating across the whole list; shorter
		// moves only animate.
		if (Math.Abs(oldIndex - newIndex) > _charEachSide && oldIndex != newIndex)
		{
			Vector3 localPos = CharacterScrollView.transform.localPosition;
			float targetPos = _characterButtons[newIndex].transform.localPosition.x;
			UIPanel panel = CharacterScrollView.GetComponent<UIPanel>();

			// pan scroll view
			CharacterScrollView.transform.localPosition = new Vector3(-targetPos, localPos.y, localPos.z);

			// adjust clip window in the other direction so the "center" is where we put it
			Vector3 clipOffset = panel.clipOffset;
			panel.clipOffset = new Vector3(targetPos, clipOffset.y, clipOffset.z);

			// finally center on desired
			CenterOnChildItem.CenterOn(_characterButtons[newIndex].transform);
		}
		else
		{
			CenterOnChildItem.CenterOn(_characterButtons[newIndex].transform);
		}

		_characterButtons[newIndex].SetData();
	}
	
	/// <summary>
	/// Raising an event with no subscriber throws, so the owner must subscribe to each event before
	/// the buttons are used.
	/// </summary>
	public void OnContinuePressed(object sender)
	{
		ContinuePressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnBackPressed(object sender)
	{
		BackPressed.Invoke(sender, EventArgs.Empty);
	}

	public void OnPreviousPressed(object sender)
	{
		// prevent double-messaging by pressing lefts arrow while panel is moving
		if (_cooldownbutton + 0.65f > Time.realtimeSinceStartup)
			return;
		
		// Recording the press time starts a 0.65 second lockout measured in real time, so time
		// scale does not affect it.
		_cooldownbutton = Time.realtimeSinceStartup;

		int oldIndex = _currentIndex;
		_currentIndex--;

		// Stepping left past the first real button wraps to the last real one, Count -
		// _charEachSide - 1. With 8 characters, index 4 becomes 12, a jump of more than five, so
		// the view is placed there at once.
		if (_currentIndex <_charEachSide)
		{
			_currentIndex = _characterButtons.Count - _charEachSide - 1;
		}
				
		CenterWithJumpSelectedCharacter(oldIndex, _currentIndex);
	}

	public void OnNextPressed(object sender)
	{
		// prevent double-messaging by pressing next arrow while panel is moving
		if (_cooldownbutton + 0.65f > Time.realtimeSinceStartup)
			return;

		_cooldownbutton = Time.realtimeSinceStartup;

		int oldIndex = _currentIndex;
		_currentIndex++;

		// Indices up to Count - _charEachSide are kept, which reaches the first right-hand padding
		// copy; beyond that the index becomes _charEachSide - 1, the last left-hand padding copy.
		if (_currentIndex > (_characterButtons.Count - _charEachSide))
		{
			_currentIndex = _charEachSide - 1;
		}

		CenterWithJumpSelectedCharacter(oldIndex, _currentIndex);
	}

	public void OnLevelUpPressed(object sender)
	{
		LevelUpPressed.Invoke(sender, EventArgs.Empty);
	}

	public void OnBuyCharacterPressed(object sender)
	{
		BuyCharacterPressed.Invoke(sender, EventArgs.Empty);
	}

	private void SpawnAvatar(SkillSetManager.SkillAttributes skillSet)
	{
		// Only one preview avatar exists at a time; the previous one is destroyed first.
		if (_avatarObject != null)
		{
			Destroy(_avatarObject);
		}
		
		CharacterData character = GameManager.Instance.SelectedAvatar;
		CostumeData costume = GameManager.Instance.SelectedCostume;
		
		if (character != null && costume != null)
		{
			// Buy and continue buttons are updated only for available characters, but the preview
			// is spawned either way. A locked character with no in-game money item leaves the
			// buttons in their previous state.
			if (character.IsAvailable)
			{
				var isUnlocked = UnlockablesManager.Instance.IsCharacterUnlocked(character.StoreId);
				var isCostumeUnlocked = UnlockablesManager.Instance.IsCostumeUnlocked(costume.StoreId);

				if (isUnlocked)
				{
					NGUITools.SetActive(BtnBuyCharacter, false);
					NGUITools.SetActive(LblBuyCharacter.gameObject, false);
					NGUITools.SetActive(LblLockedCharacter.gameObject, false);
					// Continue needs both the character and the chosen costume unlocked.
					NGUITools.SetActive(BtnContinue, isCostumeUnlocked);
				}
				else
				{
					StoreItem si = CatalogManager.Instance.GetInGameMoneyItem(character.StoreId);
					if (si != null)
					{
						NGUITools.SetActive(BtnBuyCharacter, true);
						NGUITools.SetActive(LblBuyCharacter.gameObject, true);
						NGUITools.SetActive(LblLockedCharacter.gameObject, true);
						NGUITools.SetActive(BtnContinue, false);

						BtnBuyCharacter.GetComponentInChildren<UILabel>().text = si.HardCurrencyPrice.ToString();
					}
				}
			}
			
			_avatarObject = Instantiate(costume.IntroductionPrefab, AvatarSpawnPosition, Quaternion.Euler(AvatarSpawnRotation)) as GameObject;
			
			if (skillSet != null)
			{
				SetSkillItems(skillSet);
			}
		}
	}
	
	private void SetSkillItems(SkillSetManager.SkillAttributes skillSet)
	{
		if (LblLevel != null)
		{
			// Level 20 is the cap and shows the localized max-level text instead of the number.
			if (skillSet.AvatarLevel >= 20)
			{
				LblLevel.text = Localization.Get("UI_CharacterSelectMenu_MaxLevel_Text").ToUpper();
			}
			else
			{
				LblLevel.text = skillSet.AvatarLevel.ToString();
			}
		}
		
		SetProgressBars(skillSet);
	}
	
	private void SetProgressBars(SkillSetManager.SkillAttributes skillSet)
	{
		if (SkillProgressBars != null && SkillProgressBars.Count > 0)
		{
			foreach (SkillProgressBar progress in SkillProgressBars)
			{
				if (progress.Sprite != null)
				{
					SkillSet.Skill skill = skillSet.GetSkill(progress.SkillName);
					if (skill != null)
					{
						progress.SetSkillLevel(skill.Level);
					}
				}
			}
		}
	}
	
	public void DestroyAvatar()
	{
		if (_avatarObject != null)
		{
			Destroy(_avatarObject);
		}
	}

	private void CheckUpgradeButtonActive(SkillSetManager.SkillAttributes skillSet)
	{
		// Missing skill data counts as max level, which hides the plus icon and disables the
		// upgrade button's collider so it cannot be pressed.
		bool maxLevel = skillSet == null || skillSet.AvatarLevel >= 20;
		
		NGUITools.SetActive(CharacterUpgradePlusIcon.gameObject, !maxLevel);
		CharacterUpgradeButton.collider.enabled = !maxLevel;
	}
}
