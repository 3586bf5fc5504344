/*
 * Scene singleton of the Menu_Main scene: holds the root object of every menu and popup that the
 * menu context components show and hide. Instance is set in Awake and cleared in OnDestroy, so it
 * reads as null while Menu_Main is not loaded (the components then fall back to the gameplay UI).
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
	public static MenuManager Instance;

	public GameObject MainMenu;
	public GameObject MainMenuPopUp;
	public GameObject TutorialPopup;
	public GameObject OptionsMenu;
	public GameObject InformationMenu;
	public GameObject LegalMenu;
	public GameObject Store;
	public GameObject CharacterUpgradeMenu;
	public GameObject EpisodeSelectMenu;
	public GameObject CharacterSelectMenu;
	public GameObject SeasonCompletedPopup;
	public GameObject CourseOfTheDayMenu;
	public GameObject CourseOfTheDayResult;
	public GameObject CompeteMenu;
	public GameObject CourseCreatorMenu;
	public GameObject CourseMenu;
	public GameObject CourseThemeSelectMenu;
	public GameObject CourseLayoutSelectMenu;
	public GameObject CourseDeletePopup;

	private void Awake ()
	{
		Instance = this;
	}

	private void OnDestroy ()
	{
		Instance = null;
	}

	/// <summary>
	/// Shows or hides every menu at once; MenuLoaderComponent hides them all once the scene is
	/// loaded, and each context component then shows its own.
	/// </summary>
	public void SetAllActive (bool active)
	{
		NGUITools.SetActive(MainMenu, active);
		NGUITools.SetActive(MainMenuPopUp, active);
		NGUITools.SetActive(TutorialPopup, active);
		NGUITools.SetActive(OptionsMenu, active);
		NGUITools.SetActive(InformationMenu, active);
		NGUITools.SetActive(LegalMenu, active);
		NGUITools.SetActive(Store, active);
		NGUITools.SetActive(CharacterUpgradeMenu, active);
		NGUITools.SetActive(EpisodeSelectMenu, active);
		NGUITools.SetActive(CharacterSelectMenu, active);
		NGUITools.SetActive(SeasonCompletedPopup, active);
		NGUITools.SetActive(CourseOfTheDayMenu, active);
		NGUITools.SetActive(CourseOfTheDayResult, active);
		NGUITools.SetActive(CompeteMenu, active);
		NGUITools.SetActive(CourseCreatorMenu, active);
		NGUITools.SetActive(CourseMenu, active);
		NGUITools.SetActive(CourseThemeSelectMenu, active);
		NGUITools.SetActive(CourseLayoutSelectMenu, active);
		NGUITools.SetActive(CourseDeletePopup, active);
	}
}
