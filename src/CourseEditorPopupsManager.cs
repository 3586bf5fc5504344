/*
 * Exposes the scene's editor popups through a static Instance that is set in Awake and cleared in
 * OnDestroy; SetAllActive shows or hides all five at once through NGUITools.
 */
using UnityEngine;

public class CourseEditorPopupsManager : MonoBehaviour
{
    public static CourseEditorPopupsManager Instance;

	public GameObject BuyPopup;
	public GameObject QuitPopup;
	public GameObject ReadyPopup;
	public GameObject SavePopup;
	public GameObject SharePopup;

	private void Awake ()
	{
		Instance = this;
	}

	private void OnDestroy ()
	{
		Instance = null;
	}

	public void SetAllActive (bool active)
	{
		NGUITools.SetActive(BuyPopup, active);
		NGUITools.SetActive(QuitPopup, active);
		NGUITools.SetActive(ReadyPopup, active);
		NGUITools.SetActive(SavePopup, active);
		NGUITools.SetActive(SharePopup, active);
	}
}
