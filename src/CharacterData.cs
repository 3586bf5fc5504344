/*
 * One playable character as the character asset describes it: its names, the store id that unlocks
 * it, whether it is offered at all, its body type and its costumes (costume index 1 is the default
 * one every character starts with).
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterData
{
	/// <summary>
	/// Body type; characters that are neither Boy nor Girl are scaled, so their raycasts scale too.
	/// </summary>
	public enum CharacterType { Boy, Girl, Other }

	/// <summary>Key of the character in files, preferences and skill schemes.</summary>
	public string ReferenceName;
	public string FirstName;
	public string LastName;
	/// <summary>Store id ("character.&lt;ReferenceName&gt;") that unlocks the character.</summary>
	public string StoreId;
	/// <summary>False hides the character from selection, the store and the default unlocks.</summary>
	public bool IsAvailable = true;
	public CharacterType Type;
	public List<CostumeData> Costumes = new List<CostumeData>();

	/// <summary>First and last name, separated by a space when both are set.</summary>
	public string FullName
	{
		get { return string.IsNullOrEmpty(LastName) ? FirstName : FirstName + " " + LastName; }
	}

	/// <summary>
	/// The costume with the given 1-based index (1 = default costume), or null when there is none.
	/// </summary>
	public CostumeData GetCostume(int index)
	{
		return Costumes.Find(x => x.Index == index);
	}

	/// <summary>Two characters are the same when their reference names match.</summary>
	public override bool Equals(object obj)
	{
		CharacterData other = obj as CharacterData;
		return other != null && other.ReferenceName == ReferenceName;
	}

	public override int GetHashCode()
	{
		return ReferenceName != null ? ReferenceName.GetHashCode() : 0;
	}
}
