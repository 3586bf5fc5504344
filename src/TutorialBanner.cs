/*
 * Registers a banner with TutorialManager in Awake and starts with both its bottom and top groups
 * hidden; either group may be left unassigned.
 */
using UnityEngine;

public class TutorialBanner : MonoBehaviour
{
    public GameObject GroupVisibility;
    public UILabel Title;
    public UILabel Description;

    public GameObject GroupVisibilityTop;
    public UILabel TitleTop;
    public UILabel DescriptionTop;
    private void Awake()
    {
        TutorialManager.Instance.RegisterBanner(this);
        if (GroupVisibility != null)
        {
            GroupVisibility.SetActive(false);
        }
        if (GroupVisibilityTop != null)
        {
            GroupVisibilityTop.SetActive(false);
        }
    }
}
