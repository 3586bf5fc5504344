/*
 * Keeps lists of unlocked and locked costume and character ids. Each unlocked list is loaded from
 * its own file in the unlocked directory, one id per line. Locked lists are the catalog ids
 * missing from the unlocked lists and are computed once at construction. When a file is missing or
 * empty, defaults are unlocked in memory: costume 1 of each available character, and the fixed
 * starting character. Unlocking either writes the whole list at once or sets a NeedToSave flag for
 * a later write call.
 */
using System.Collections.Generic;
using System.Text;



// Manages which costumes and avatars are unlocked and which are not
public class UnlockablesManager
{
	private const string COSTUMES_FILE_NAME = "Costumes";
	private const string CHARACTERS_FILE_NAME = "Characters";

	private static UnlockablesManager _instance = null;
	/// <summary>
	/// Unlocked when the characters file is missing or empty.
	/// </summary>
	private readonly string[] _defaultCharacters = { "character.SurferPirateBoy" };
	private List<string> _unlockedCostumes = new List<string>();
	private List<string> _lockedCostumes = new List<string>();
	private List<string> _unlockedCharacters = new List<string>();
	private List<string> _lockedCharacters = new List<string>();

	private UnlockablesManager()
	{
		NeedToSaveCostumes = false;
		NeedToSaveCharacters = false;

		LoadCostumesFromFile();
		LoadCharactersFromFile();

		// Runs after both files are loaded, so each catalog id not already unlocked goes to the
		// locked list.
		foreach(StoreItem costume in CatalogManager.Instance.GetCostumesCatalogData())
		{
			if(!_unlockedCostumes.Contains(costume.ItemId))
			{
				_lockedCostumes.Add(costume.ItemId);
			}
		}

		foreach(StoreItem character in CatalogManager.Instance.GetCharactersCatalogData())
		{
			// Catalog characters with empty ids are skipped.
			if (!string.IsNullOrEmpty(character.ItemId) && !_unlockedCharacters.Contains(character.ItemId))
			{
				_lockedCharacters.Add(character.ItemId);
			}
		}
	}

	public bool NeedToSaveCostumes { get; private set; }
	public bool NeedToSaveCharacters { get; private set; }

	public static UnlockablesManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UnlockablesManager();
			}

			return _instance;
		}
	}

	public int GetUnlockedCharacterCount()
	{
		return _unlockedCharacters.Count;
	}

	public List<string> GetUnlockedCharacter()
	{
		// Returns the internal list itself, so changes made by the caller affect this manager.
		return _unlockedCharacters;
	}

	/// <summary>
	/// A null or empty key counts as unlocked.
	/// </summary>
	public bool IsCostumeUnlocked(string costumeKey)
	{
		if(string.IsNullOrEmpty(costumeKey))
		{
			return true;
		}

		return _unlockedCostumes.Contains(costumeKey);
	}

	public void UnlockCostume(string costumeKey, bool writeRightNow = true)
	{
		// Only a newly unlocked costume advances the CostumeUnlocker achievement and triggers a
		// write or the save flag.
		if(!_unlockedCostumes.Contains(costumeKey))
		{
			_unlockedCostumes.Add(costumeKey);
			_lockedCostumes.Remove(costumeKey);
			AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CostumeUnlocker, 1);

			if (writeRightNow)
			{
				WriteCostumesToFile();
			}
			else
			{
				NeedToSaveCostumes = true;
			}
		}
	}

	public List<string> GetLockedCostumes()
	{
		return _lockedCostumes;
	}

	public bool IsCharacterUnlocked(string characterKey)
	{
		if (string.IsNullOrEmpty(characterKey))
		{
			return true;
		}

		return _unlockedCharacters.Contains(characterKey);
	}

	public void UnlockCharacter(string characterKey, bool writeRightNow=true)
	{
		// Null, empty or already unlocked keys are ignored; no achievement is advanced here.
		if (!string.IsNullOrEmpty(characterKey) && !_unlockedCharacters.Contains(characterKey))
		{
			_unlockedCharacters.Add(characterKey);
			_lockedCharacters.Remove(characterKey);

			if (writeRightNow)
			{
				WriteCharactersToFile();
			}
			else
			{
				NeedToSaveCharacters = true;
			}
		}
	}

	// Read and load the unlocked content from the file
	private void LoadCostumesFromFile()
	{
		// Stored lines are added without filtering; a file that exists but reads as null or with
		// no lines falls back to defaults.
		_unlockedCostumes.Clear();
		if (FileHandler.Instance.IsFileExist(COSTUMES_FILE_NAME, FileHandler.DirectoryType.eUnlocked))
		{
			List<string> costumesStored = FileHandler.Instance.ReadFrom(COSTUMES_FILE_NAME, FileHandler.DirectoryType.eUnlocked);
			if (costumesStored != null && costumesStored.Count > 0)
			{
				foreach (string path in costumesStored)
				{
					_unlockedCostumes.Add(path);
				}
			}
			else
			{
				UnlockAllDefaultCostumes();
			}
		}
		else
		{
			UnlockAllDefaultCostumes();
		}
	}

	private void UnlockAllDefaultCostumes()
	{
		foreach(CharacterData characterData in CharactersManager.Instance.GetAvailableCharacters())
		{
			// Characters without a costume at index 1 add nothing.
			CostumeData costumeData = characterData.GetCostume(1);
			if (costumeData != null)
			{
				_unlockedCostumes.Add(costumeData.StoreId);
			}
		}
	}

	private void LoadCharactersFromFile()
	{
		_unlockedCharacters.Clear();
		if (FileHandler.Instance.IsFileExist(CHARACTERS_FILE_NAME, FileHandler.DirectoryType.eUnlocked))
		{
			List<string> charactersStored = FileHandler.Instance.ReadFrom(CHARACTERS_FILE_NAME, FileHandler.DirectoryType.eUnlocked);
			if (charactersStored != null && charactersStored.Count > 0)
			{
				foreach (string path in charactersStored)
				{
					// Empty lines are skipped.
					if (!string.IsNullOrEmpty(path))
					{
						_unlockedCharacters.Add(path);
					}
				}
			}
			else
			{
				UnlockDefaultCharacters();
			}
		}
		else
		{
			UnlockDefaultCharacters();
		}
	}

	private void UnlockDefaultCharacters()
	{
		foreach(string character in _defaultCharacters)
		{
			_unlockedCharacters.Add(character);
		}		
	}

	// Write in file the unlocked costume
	// BE CAREFUL: does not take a parameter, it means you need to UnlockCostume for the un locking,
	// Then write it. However, if you only write it, it will save everything it currently has.
	public void WriteCostumesToFile()
	{
		// Writes one id per line with the trailing newline trimmed, tells the GameManager to wait
		// before saving again, and clears the pending flag.
		StringBuilder stringBuilder = new StringBuilder();
		foreach (string item in _unlockedCostumes)
		{
			stringBuilder.AppendLine(item);
		}

		FileHandler.Instance.SaveTo(COSTUMES_FILE_NAME, stringBuilder.ToString().TrimEnd(), FileHandler.DirectoryType.eUnlocked, true);
		GameManager.Instance.IncreaseFrameToWaitUntilSaveAgain();
		NeedToSaveCostumes = false;
	}

	public void WriteCharactersToFile()
	{
		// Same format as the costume file; empty ids are left out.
		StringBuilder stringBuilder = new StringBuilder();
		foreach (string item in _unlockedCharacters)
		{
			if (!string.IsNullOrEmpty(item))
			{
				stringBuilder.AppendLine(item);
			}
		}

		FileHandler.Instance.SaveTo(CHARACTERS_FILE_NAME, stringBuilder.ToString().TrimEnd(), FileHandler.DirectoryType.eUnlocked, true);
		GameManager.Instance.IncreaseFrameToWaitUntilSaveAgain();
		NeedToSaveCharacters = false;
	}
}
