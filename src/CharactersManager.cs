/*
 * Creates a singleton when the type is first used, loading the character data asset from
 * Resources, and forwards every query to that asset. GetAllCharacter returns the container's own
 * list, so callers that change it change the shared data.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharactersManager
{
    private CharacterDataContainer _dataContainer;
    private CharactersManager() 
    {
        // A missing asset makes Resources.Load return null, so every later query would throw; an
        // asset of another type fails the cast here.
        _dataContainer = (CharacterDataContainer)Resources.Load("Characters/Characters");
    }

	private static CharactersManager _instance = new CharactersManager();
	public static CharactersManager Instance
	{
		get
		{
			return _instance;
		}
	}
    

    /********************************************************************
	 *  Characters methods
	 */   

    public List<CharacterData> GetAvailableCharacters() 
    {
		return _dataContainer.GetAvailableCharacters();
	}

    public List<CharacterData> GetAllCharacter()
    {
        return _dataContainer.CharacterList;
    }

    public CharacterData GetCharacter(string referenceName) 
    {
		return _dataContainer.GetCharacter(referenceName);
	}

	public CharacterData GetRandomCharacter()
	{
		return _dataContainer.GetRandomCharacter();
	}
}//class
