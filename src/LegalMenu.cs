/*
 * Pages through an array of legal-text labels, showing one at a time inside a scroll view with a
 * "( n/total )" counter. Start opens the first page, and NextPage and PreviousPage step within the
 * array bounds.
 */
using System;
using UnityEngine;

public class LegalMenu : MonoBehaviour
{
    public UILabel[] TextPage = null;
    public UIScrollView ScrollBox = null;
    public UILabel PageNumber = null;


    private int _currentPage = 0;


    #region Events
    public event System.EventHandler BackPressed;
    #endregion

    #region User Methods
    public void OnBackPressed(object sender)
    {
        BackPressed(sender, System.EventArgs.Empty);
    }
    #endregion

    #region private User Methods
    private void Start()
    {
        SetPage(0);
    }

    /// <summary>
    /// Hides every page and shows the requested one if it is below the array length. It then resets
    /// the scroll to the top and updates the counter; with 3 labels, page 1 reads "( 2/3 )".
    /// </summary>
    public void SetPage(int page)
    {
        foreach (UILabel label in TextPage)
        {
            label.gameObject.SetActive(false);
        }

        if (TextPage != null &&
            page < TextPage.Length)
        {
            TextPage[page].gameObject.SetActive(true);
        }

        if (ScrollBox != null)
        {
            ScrollBox.ResetPosition();
        }

        _currentPage = page;


        if (PageNumber != null)
        {
            PageNumber.text = "( " + (page + 1).ToString() + "/" + TextPage.Length.ToString() + " )";
        }
    }

    public void NextPage()
    {
        if (TextPage == null)
        {
            return;
        }

        // Stepping stops at the last page, and PreviousPage stops at 0, so these only pass
        // in-range indices to SetPage.
        if (_currentPage < TextPage.Length - 1)
        {
            SetPage(_currentPage + 1);
        }
    }

    public void PreviousPage()
    {
        if (TextPage == null)
        {
            return;
        }

        if (_currentPage > 0)
        {
            SetPage(_currentPage - 1);
        }
    }

    public void ReturnToMenu()
    {
        this.OnBackPressed(this);
    }
    #endregion
}
