/*
 * Writes text into the title and description labels of the pause confirmation popup. An unassigned
 * label is skipped, so callers can set one field or both.
 */
using UnityEngine;

public class PauseMenuConfirmationPopupData : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel DescriptionLabel;

	#region Public User Methods
	public void SetPopupData(string title, string description)
	{
		if (TitleLabel != null)
		{
            TitleLabel.text = title;
		}

		if (DescriptionLabel != null)
		{
			DescriptionLabel.text = description;
		}
	}

    public void SetTitle(string title)
    {
        if (TitleLabel != null)
        {
            TitleLabel.text = title;
        }
    }

    public void SetDescription(string description)
    {
        if (DescriptionLabel != null)
        {
            DescriptionLabel.text = description;
        }
    }
	#endregion
}
