/*
 * Asset listing every character (Resources/Characters/Characters). Lookups by reference name, the
 * available subset and a random available character.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDataContainer : ScriptableObject
{
	public List<CharacterData> CharacterList = new List<CharacterData>();

	/// <summary>The characters whose IsAvailable is set, in list order.</summary>
	public List<CharacterData> GetAvailableCharacters()
	{
		return CharacterList.FindAll(x => x.IsAvailable);
	}

	/// <summary>The character with this reference name, or null.</summary>
	public CharacterData GetCharacter(string referenceName)
	{
		return CharacterList.Find(x => x.ReferenceName == referenceName);
	}

	/// <summary>An available character picked at random, or null when none is available.</summary>
	public CharacterData GetRandomCharacter()
	{
		List<CharacterData> available = GetAvailableCharacters();
		return available.Count > 0 ? available[Random.Range(0, available.Count)] : null;
	}
}
