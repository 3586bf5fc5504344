/*
 * Keeps an in-memory cache of SkillAttributes per avatar name. An entry is filled on first
 * request, either from defaults built from the SkillSet resource or by reading the avatar's
 * player-settings file, of which only the level on the first line and an "Energy:" line are
 * parsed. Skill levels are never read from disk: SkillAttributes recomputes them whenever the
 * level or scheme changes. Writes are queued by SaveSkillsFor and drained one file per SaveSkills
 * call, while SaveAllSkills writes every cached avatar at once. Energy is clamped on every
 * assignment to the range 0 to the energy system's initial value.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


// Manages everything that has to do with skill sets for avatars: Creation of the file, writing of values into the file, reading of files from assets...
public class SkillSetManager
{
	/// <summary>
	/// Upper bound for AvatarLevel; reaching it also triggers the one-time LevelUp achievement step
	/// in SkillAttributes.
	/// </summary>
	public const int MAX_LEVEL_UPGRADE_AVAILABLE = 20;
	private const string DEFAULT_SKILLSET_NAME = "Default";
	private const int DEFAULT_STARTING_LEVEL = 1;
	/// <summary>
	/// Marks the energy line of an avatar file, written as the prefix followed by the integer, e.g.
	/// "Energy:3"; reading splits on ':' and parses the second part.
	/// </summary>
	private const string ENERGY_ID = "Energy:";

	private GameManager _gameManager;
	private EnergySystemManager _energySystem;
	private SkillSet _defaultSkillSet;
	private SkillScheme _skillScheme;
	/// <summary>
	/// True while avatar names are queued; cleared once SaveSkills has written the last one.
	/// </summary>
	public bool NeedToSave { get; private set; }
	/// <summary>
	/// Avatar names waiting to be written, without duplicates; SaveSkills takes them from the end,
	/// so the last queued is written first.
	/// </summary>
	private List<string> _filesToSave = new List<string>(10);
	private Dictionary<string, SkillAttributes> _skillPerAvatar = new Dictionary<string, SkillAttributes>();
	/// <summary>
	/// Static so the nested SkillAttributes can turn scheme entries into display names; the
	/// constructor fills one entry per skill.
	/// </summary>
	private static Dictionary<SkillSet.SkillNames, string> _localizedSkillNames;

	/// <summary>
	/// Runs when the static _instance field is initialized, and CheckManagers reads
	/// GameManager.Instance.EnergySystem right away, so the GameManager must be reachable at that
	/// point.
	/// </summary>
	private SkillSetManager()
	{
		NeedToSave = false;
		_defaultSkillSet = (SkillSet)Resources.Load("SkillSet/SkillSet");
		_skillScheme = (SkillScheme)Resources.Load("SkillSet/SkillScheme");

		_localizedSkillNames = new Dictionary<SkillSet.SkillNames, string>();
		_localizedSkillNames[SkillSet.SkillNames.BackwardSpeed] = Localization.Get("SkillName_BackwardSpeed");
		_localizedSkillNames[SkillSet.SkillNames.WalkingSpeed] = Localization.Get("SkillName_WalkingSpeed");
		_localizedSkillNames[SkillSet.SkillNames.RunningSpeed] = Localization.Get("SkillName_RunningSpeed");
		_localizedSkillNames[SkillSet.SkillNames.Recovery] = Localization.Get("SkillName_Recovery");
		_localizedSkillNames[SkillSet.SkillNames.Agility] = Localization.Get("SkillName_Agility");
		_localizedSkillNames[SkillSet.SkillNames.Stamina] = Localization.Get("SkillName_Stamina");
		_localizedSkillNames[SkillSet.SkillNames.Sliding] = Localization.Get("SkillName_Sliding");
		_localizedSkillNames[SkillSet.SkillNames.AirControl] = Localization.Get("SkillName_AirControl");

		CheckManagers();
	}


	/// <summary>
	/// Fills each manager reference only while it is still null, so repeated calls cost two null
	/// checks.
	/// </summary>
	private void CheckManagers()
	{
		// Get the GameManager, because we will use it
		if (_gameManager == null)
		{
			_gameManager = GameManager.Instance;
		}

		if (_energySystem == null)
		{
			_energySystem = _gameManager.EnergySystem;
		}
	}


	// Singleton pattern
	private static SkillSetManager _instance = new SkillSetManager();
	public static SkillSetManager Instance
	{
		get
		{
			return _instance;
		}
	}

	// Retreive the level/skill structure, as it is needed, in the menu, for instance to get the names of the skills
	// But also in game to make edit your level/skill.
	public SkillAttributes GetSkillsAttributes(string avatarName)
	{
		// On a cache miss, a missing file leads to default skills plus a newly written file, and
		// an existing file is parsed; both paths store the avatar in the cache, so the indexer
		// below finds it.
		if (!_skillPerAvatar.ContainsKey(avatarName))
		{
			if (!FileHandler.Instance.IsFileExist(avatarName, FileHandler.DirectoryType.ePlayerSettings))
			{
				CreateStructureFor(avatarName);
			}
			else
			{
				LoadAvatarSkills(avatarName);
			}
		}
		return _skillPerAvatar[avatarName];
	}

	public float GetSkillValueOf(string avatarName, SkillSet.SkillNames skillName)
	{
		SkillAttributes skillsAttributes = GetSkillsAttributes(avatarName);
		SkillSet.Skill skill = skillsAttributes.GetSkill(skillName);
		return skill.GetCurrentSkillValue();
	}

	// Define the level/skill structure, as it is read. This way we have a cache in memory and only use the hard drive when we change level
	public void SetSkillsTo(string avatarName, SkillAttributes skills)
	{
		// Only replaces the cached entry; nothing reaches disk until the avatar is queued with
		// SaveSkillsFor or SaveAllSkills runs.
		_skillPerAvatar[avatarName] = skills;
	}


	public void SaveSkillsFor(string avatarName)
	{
		// Queuing the same avatar again has no effect, so one write covers several changes.
		if (!_filesToSave.Contains(avatarName))
		{
			_filesToSave.Add(avatarName);
			NeedToSave = true;
		}
	}

	/// <summary>
	/// Writes at most one queued file per call and tells the GameManager to wait before saving
	/// again, spreading a backlog over several calls. Example: with queue [A, B] the first call
	/// writes B and leaves NeedToSave true, the second writes A and clears it.
	/// </summary>
	public void SaveSkills()
	{
		CheckManagers();

		if (NeedToSave)
		{
			int numberOfFilesToSave = _filesToSave.Count;
			if (numberOfFilesToSave > 0)
			{
				_gameManager.IncreaseFrameToWaitUntilSaveAgain();

				string keyAvatar = _filesToSave[numberOfFilesToSave - 1];
				WriteAvatarSkillsFile(keyAvatar);
				_filesToSave.RemoveAt(numberOfFilesToSave - 1);
				if ((numberOfFilesToSave - 1) <= 0)
				{
					NeedToSave = false;
				}
			}
			else
			{
				// A set flag with an empty queue is simply reset.
				NeedToSave = false;
			}
		}
	}

	public void SaveAllSkills()
	{
		// Writes every cached avatar immediately, leaving the queue and NeedToSave untouched.
		foreach(string keyAvatar in _skillPerAvatar.Keys)
		{
			WriteAvatarSkillsFile(keyAvatar);
		}
	}

	// Default set of skills when setting an avatar for the first time
	private void CreateDefaultSkillList(string avatarName)
	{
		// Overwrites any cached entry. The scheme is assigned after construction, so the level
		// setter skips its recompute and achievement check, and the SkillScheme setter then
		// derives skill levels from level 1; energy starts at the maximum.
		CheckManagers();

		List<SkillSet.Skill> skillList = new List<SkillSet.Skill>();
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.BackwardSpeed));
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.WalkingSpeed));
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.RunningSpeed));
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.Recovery));
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.Agility));
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.Stamina));
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.Sliding));
		skillList.Add(new SkillSet.Skill(_defaultSkillSet.AirControl));
		_skillPerAvatar[avatarName] = new SkillAttributes(DEFAULT_STARTING_LEVEL, skillList);
		_skillPerAvatar[avatarName].SkillScheme = FindAvatarSkillScheme(avatarName);

		_skillPerAvatar[avatarName].Energy = _energySystem.GetInitialEnergy();
	}

	/// <summary>
	/// Unlike GetSkillsAttributes, an avatar that is not cached yet gives null instead of being
	/// loaded.
	/// </summary>
	public string GetSkillNameAtLevel(string avatarName, int level)
	{
		if (_skillPerAvatar.ContainsKey(avatarName))
		{
			return _skillPerAvatar[avatarName].GetSkillNameForLevel(level);
		}

		return null;
	}

	/// <summary>
	/// Uses the scheme whose Owner equals the avatar name; with no match the first scheme in the
	/// list is used, and null only when the list is empty, in which case ComputeLevelScheme leaves
	/// the skill levels as created.
	/// </summary>
	private SkillScheme.AvatarSkillScheme FindAvatarSkillScheme(string avatarName)
	{
		SkillScheme.AvatarSkillScheme scheme = _skillScheme.AvatarSkillSchemes.Find(x => x.Owner.Equals(avatarName));
		if (scheme == null)
		{
			if (_skillScheme.AvatarSkillSchemes.Count > 0)
			{
				return _skillScheme.AvatarSkillSchemes[0];
			}
			else
			{
				return null;
			}
		}
		else
		{
			return scheme;
		}
	}


	// Create the structure and write it to the hard drive
	public void CreateStructureFor(string avatarName)
	{
		// Create the default list of skills
		CreateDefaultSkillList(avatarName);
		WriteAvatarSkillsFile(avatarName);
	}

	// Load the skills for the avatar (read from the hard drive)
	private void LoadAvatarSkills(string avatarName)
	{
		// Skills are rebuilt from defaults and their levels derived from the stored level through
		// the scheme. Example: a file "5\nEnergy:3\n" gives level 5 and energy 3, each clamped by
		// the SkillAttributes setters.
		List<string> pathSplit = null;
		if (FileHandler.Instance.IsFileExist(avatarName, FileHandler.DirectoryType.ePlayerSettings))
		{
			pathSplit = FileHandler.Instance.ReadFrom(avatarName, FileHandler.DirectoryType.ePlayerSettings);
			if (pathSplit != null)
			{
				int avatarLevel = int.Parse(pathSplit[0]);
				int energy = 0;
				// Every line is scanned, so if several lines contain the marker the last one wins.
				for (int i = 0; i < pathSplit.Count; i++)
				{
					if (pathSplit[i].Contains(ENERGY_ID))
					{
						char[] separator = { ':' };
						string[] str = pathSplit[i].Split(separator);
						energy = int.Parse(str[1]);
					}
				}

				CreateDefaultSkillList(avatarName);
				// The level is assigned after the scheme is set, so this recomputes the skill
				// levels and runs the max-level achievement check.
				GetSkillsAttributes(avatarName).AvatarLevel = avatarLevel;
				GetSkillsAttributes(avatarName).Energy = energy;

			}
			else
			{
				// error in the file, delete it, create it then retry
				FileHandler.Instance.DeleteFile(avatarName, FileHandler.DirectoryType.ePlayerSettings);
				CreateStructureFor(avatarName);
			}
		}
	}

	// Write the level file with every formated skill: structure in the hard drive
	private void WriteAvatarSkillsFile(string avatarName)
	{
		// The avatar is already cached on every path that reaches here, so this lookup does not
		// create files again.
		SkillAttributes attributes = GetSkillsAttributes(avatarName);
		int avatarLevel = attributes.AvatarLevel;
		int energy = attributes.Energy;
		StringBuilder stringBuilder = new StringBuilder();

		List<string> actualFileContent = null;
		if (FileHandler.Instance.IsFileExist(avatarName, FileHandler.DirectoryType.ePlayerSettings))
		{
			actualFileContent = FileHandler.Instance.ReadFrom(avatarName, FileHandler.DirectoryType.ePlayerSettings);
		}

		// The file is rebuilt as: the current level, then the old file's other lines except any
		// energy line, then a fresh energy line. Empty lines are dropped and SanityCheck ends each
		// kept line with a newline so copied lines do not run together. Example:
		// "3\nfoo\nEnergy:2" with level 4 and energy 5 becomes "4\nfoo\nEnergy:5\n".
		if (actualFileContent != null)
		{
			actualFileContent.RemoveAll(x => string.IsNullOrEmpty(x));
			SanityCheck(actualFileContent);
			stringBuilder.Append(avatarLevel + "\n");

			for (int i = 1; i < actualFileContent.Count; i++)
			{
				if (!actualFileContent[i].Contains(ENERGY_ID) && !string.IsNullOrEmpty(actualFileContent[i]))
				{
					stringBuilder.Append(actualFileContent[i]);
				}
			}

			stringBuilder.Append(ENERGY_ID + energy + "\n");
		}
		else
		{
			stringBuilder.Append(avatarLevel + "\n");
			stringBuilder.Append(ENERGY_ID + energy + "\n");
		}

		FileHandler.Instance.SaveTo(avatarName, stringBuilder.ToString(), FileHandler.DirectoryType.ePlayerSettings, true);
	}

	/// <summary>
	/// Deletes the settings file of every available character; the in-memory cache and save queue
	/// stay as they are, so a later save of a cached avatar writes its current values again.
	/// </summary>
	public void DeleteAllCharacterProgression() 
	{
		List<CharacterData> characters = CharactersManager.Instance.GetAvailableCharacters();
		string cCharacterName = null;
		FileHandler.DirectoryType eType = FileHandler.DirectoryType.ePlayerSettings;

        foreach (CharacterData key in characters) 
		{
			cCharacterName = key.ReferenceName;
            FileHandler.Instance.DeleteFile(cCharacterName, eType);
        }
	}

	/// <summary>
	/// Edits the list in place, appending a newline to every non-empty entry that lacks one.
	/// </summary>
	private void SanityCheck(List<string> list)
	{
		for (int i = 0, nb = list.Count; i < nb; ++i)
		{
			if (!string.IsNullOrEmpty(list[i]) && !list[i].EndsWith("\n", StringComparison.Ordinal))
			{
				list[i] += "\n";
			}
		}
	}

	#region Energy

	/// <summary>
	/// Only positive amounts are applied, and only to cached avatars; each result is clamped at the
	/// maximum and queued for saving.
	/// </summary>
	public void RefillAllEnergyWith(int quantity)
	{
		if(quantity > 0)
		{
			foreach(string key in _skillPerAvatar.Keys)
			{
				AdjustEnergyFor(key, quantity);
			}
		}
	}

	/// <summary>
	/// Avatars not cached are ignored. A negative quantity subtracts and the Energy setter clamps,
	/// e.g. energy 2 adjusted by -5 becomes 0.
	/// </summary>
	public void AdjustEnergyFor(string avatarName, int quantity)
	{
		if(_skillPerAvatar.ContainsKey(avatarName))
		{
			_skillPerAvatar[avatarName].Energy += quantity;
			SaveSkillsFor(avatarName);
		}
	}

	public void SetEnergyFor(string avatarName, int value)
	{
		if(_skillPerAvatar.ContainsKey(avatarName))
		{
			_skillPerAvatar[avatarName].Energy = value;
			SaveSkillsFor(avatarName);
		}
	}

	/// <summary>
	/// Starts from the maximum, so with no cached avatars the maximum is returned.
	/// </summary>
	public int GetLowestEnergy()
	{
		CheckManagers();

		int result = _energySystem.GetInitialEnergy();
		SkillAttributes cCurrentAttributes;
		int cCurrentEnergy;

		foreach(string key in _skillPerAvatar.Keys)
		{
			cCurrentAttributes = _skillPerAvatar[key];
			cCurrentEnergy = cCurrentAttributes.Energy;

			if(cCurrentEnergy < result)
			{
				result = cCurrentEnergy;
			}
		}

		return result;
	}

	/// <summary>
	/// Gives 0 for an avatar that is not cached.
	/// </summary>
	public int GetEnergyOf(string avatarName)
	{
		if(_skillPerAvatar.ContainsKey(avatarName))
		{
			return _skillPerAvatar[avatarName].Energy;
		}

		return 0;
	}

	public bool HasEnoughEnergy(string avatarName, int value)
	{
		if(_skillPerAvatar.ContainsKey(avatarName))
		{
			return _skillPerAvatar[avatarName].Energy >= value;
		}

		return false;
	}

	/// <summary>
	/// An avatar that is not cached counts as full.
	/// </summary>
	public bool IsEnergyFull(string avatarName)
	{
		CheckManagers();

		if(_skillPerAvatar.ContainsKey(avatarName))
		{
			return _skillPerAvatar[avatarName].Energy == _energySystem.GetInitialEnergy();
		}

		return true;
	}	

	#endregion


	// Class for skill attribute
	public class SkillAttributes
	{
		/// <summary>
		/// Level every skill is reset to before the scheme is replayed.
		/// </summary>
		private const int DEFAULT_SKILL_LEVEL = 0;
		private int _avatarLevel;
		private SkillScheme.AvatarSkillScheme _skillScheme;
		private int _energy;
		public List<SkillSet.Skill> SkillList;

		/// <summary>
		/// Level 0 is clamped up to 1 by the AvatarLevel setter; the skill list starts empty.
		/// </summary>
		public SkillAttributes() : this(0, new List<SkillSet.Skill>())
		{
		}

		public SkillAttributes(int avatarLevel, List<SkillSet.Skill> skillList)
		{
			AvatarLevel = avatarLevel;
			SkillList = skillList;
		}


		public int AvatarLevel
		{
			get
			{
				return _avatarLevel;
			}
			set
			{
				// Clamps to 1..MAX_LEVEL_UPGRADE_AVAILABLE, e.g. 25 becomes 20 and 0 becomes 1.
				value = Mathf.Clamp(value, DEFAULT_STARTING_LEVEL, MAX_LEVEL_UPGRADE_AVAILABLE);
				if (value <= MAX_LEVEL_UPGRADE_AVAILABLE)
				{
					_avatarLevel = value;
					ComputeLevelScheme();

					// Advance local achievement progression on LevelUp
					if(_skillScheme != null)
					{
						// The PlayerPrefs flag keyed by the scheme owner plus "LevelMax" lets the
						// achievement advance once per owner, across sessions too.
						string cronoName = _skillScheme.Owner;
						int hasBeenMaxed = PlayerPrefs.GetInt(cronoName + "LevelMax", 0);
						if(hasBeenMaxed == 0 && _avatarLevel >= MAX_LEVEL_UPGRADE_AVAILABLE)
						{
							PlayerPrefs.SetInt(cronoName + "LevelMax", 1);
							AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.LevelUp, 1);
						}
					}
				}
			}
		}


		public int Energy
		{
			get
			{
				return _energy;
			}
			set
			{
				// Every assignment is clamped to 0..initial energy, e.g. 12 with an initial energy
				// of 10 stores 10.
				_energy = value;
				int initialEnergy = GameManager.Instance.EnergySystem.GetInitialEnergy();
				_energy = Mathf.Clamp(_energy, 0, initialEnergy);
			}
		}


		public SkillScheme.AvatarSkillScheme SkillScheme
		{
			get { return _skillScheme; }
			// Setting the scheme recomputes the skill levels from the current level.
			set
			{
				_skillScheme = value;
				ComputeLevelScheme();
			}
		}

        // Gets a skill by it's name, be careful, THIS is the name, not the dispay name
        public SkillSet.Skill GetSkill(SkillSet.SkillNames name)
		{
			// Compares the enum name as a string with Skill.Name; gives null when no skill
			// matches.
			return SkillList.Find(x => x.Name.Equals(name.ToString()));
		}

        // Sets a skill 
        public void SetSkill(SkillSet.Skill skill)
		{
			// Replaces the skill with the same Name; a skill whose name is not in the list is
			// ignored.
			int nIndex = SkillList.FindIndex(x => x.Name.Equals(skill.Name));
			if (nIndex >= 0)
			{
                SkillList[nIndex] = skill;
			}
		}

		// Reset levels for each skill to 0
		private void ResetSkillsLevel()
		{
			foreach (SkillSet.Skill skill in SkillList)
			{
				skill.Level = DEFAULT_SKILL_LEVEL;
			}
		}

		// Given the avatar's level and the skill scheme, applies the skill in the order the pattern is written in the skillScheme
		private void ComputeLevelScheme()
		{
			// Rebuilds levels from scratch: all are reset, each predetermined skill gets +1, then
			// the first N entries of LevelOrder get +1 each, N being the avatar level capped at
			// the order's length. Example: level 3, predetermined [Agility], order [Stamina,
			// Agility, Sliding, ...] gives Agility 2, Stamina 1, Sliding 1.
			if(_skillScheme != null)
			{
				SkillSet.SkillNames[] scheme = _skillScheme.Scheme.LevelOrder;
				ResetSkillsLevel();

				SkillSet.SkillNames[] preDeterminedSkill = _skillScheme.Scheme.PreDeterminedSkills;
				foreach(SkillSet.SkillNames skillName in preDeterminedSkill)
				{
					ApplySkill(skillName);
				}

				int nbSkillsToApply = Mathf.Clamp(_avatarLevel, 0, scheme.Length);
				for (int i = 0; i < nbSkillsToApply; ++i)
				{
					ApplySkill(scheme[i]);
				}
			}
		}

		public string GetSkillNameForLevel(int level)
		{
			// LevelOrder is indexed from 0; an index out of range or a missing scheme gives null.
			if (_skillScheme != null)
			{
				SkillSet.SkillNames[] scheme = _skillScheme.Scheme.LevelOrder;
				if(level >= 0 && level < scheme.Length)
				{
					return _localizedSkillNames[scheme[level]];
				}
			}
			return null;
		}

		//apply skills to skillList
		private void ApplySkill(SkillSet.SkillNames skillName)
		{
			SkillSet.Skill skill = SkillList.Find(x => x.Name.Equals(skillName.ToString()));
			// Each skill level is capped at 7; further applications are ignored.
			if (skill != null && skill.Level < 7)
			{
				skill.Level += 1;
			}
		}
	}
}
