/*
 * Toggles two groups of objects in opposite directions with one call.
 */
using UnityEngine;

public class PopupItemsToHide : MonoBehaviour 
{
    public GameObject[] ItemsToDeactivate;
    public GameObject[] ItemsToActivate;

    /// <summary>
    /// ItemsToDeactivate take the given state and ItemsToActivate take its opposite, so false hides
    /// the first group and shows the second. A null array is skipped.
    /// </summary>
    public void SetItemsActivated(bool state)
    {
        if (ItemsToDeactivate != null)
        {
            int length = ItemsToDeactivate.Length;
            for (int i = 0; i < length; ++i)
            {
                NGUITools.SetActive(ItemsToDeactivate[i], state);
            }
        }

        if (ItemsToActivate != null)
        {
            int length = ItemsToActivate.Length;
            for (int i = 0; i < length; ++i)
            {
                NGUITools.SetActive(ItemsToActivate[i], !state);
            }
        }
    }
}
