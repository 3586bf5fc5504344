/*
 * Friend score entry with an info bubble. Pressing opens the bubble with an alpha fade-in;
 * TweeningDone after that fade starts a display timer, DisplayTimeDone fades it out, and the next
 * TweeningDone hides it. The static _sLastOpen keeps at most one bubble open across all entries by
 * force-closing the previous one.
 */
using UnityEngine;

public class PlayerLevelSelectEntry : PlayerTimeEntry
{

    [SerializeField]
    UITexture _popupPictureTexture = null;

    [SerializeField]
    GameObject _popupInfoGO = null;
	
    TweenAlpha _popupInfoTweenAlpha = null;

    [SerializeField]
    float _popupInfoDisplayTime = 3f;

    [SerializeField]
    float _popupInfoFadeTime = 0.5f;

    bool _tweeningIn = false;

	#region MonoBehaviour
    void Awake()
    {
        // The static field outlives individual entries, so it is cleared on creation and
        // destruction. This keeps a new entry from force-closing an entry from an earlier scene.
        _popupInfoTweenAlpha = (_popupInfoGO != null) ? _popupInfoGO.GetComponent<TweenAlpha>() : null;

        // tager fejl hvis man forlader scenen imens info panelet vises
        _sLastOpen = null;
    }

    void OnDestroy()
    {
        _sLastOpen = null;
    }
    #endregion

    public override void SetData(DemonwareFriend demonwareFriend)
    {
        if (demonwareFriend != null)
        {
            base.SetData(demonwareFriend);

            if (_popupPictureTexture != null)
            {
                // The bubble reuses the picture texture that the base SetData loaded; a null
                // friend leaves the entry unchanged.
                _popupPictureTexture.mainTexture = _pictureTexture.mainTexture;
            }
        }
    }


	#region User Methods
    void OnOpenPressed()
    {
        // Pressing while the bubble is already active does nothing. With no tween or a zero fade
        // time, the bubble just appears, and _tweeningIn is still set.
        if (_popupInfoGO != null && !_popupInfoGO.activeSelf)
        {
            NGUITools.SetActive(_popupInfoGO, true);
            _tweeningIn = true;

            if (_popupInfoTweenAlpha != null && _popupInfoFadeTime > 0f)
            {
                _popupInfoTweenAlpha.from = 0f;
                _popupInfoTweenAlpha.to = 1f;
                _popupInfoTweenAlpha.duration = _popupInfoFadeTime;

                _popupInfoTweenAlpha.ResetToBeginning();
                _popupInfoTweenAlpha.enabled = true;
            }

            if (_sLastOpen != null)
            {
                _sLastOpen.ForceClose();
            }

            _sLastOpen = this;
        }
    }

    public void TweeningDone()
    {
        // After the fade-in, the bubble stays for _popupInfoDisplayTime (3 seconds by default)
        // before DisplayTimeDone runs. After the fade-out, it is hidden and releases the static
        // slot if it still holds it.
        if (_tweeningIn)
        {
            GameManager.Instance.TimedCallbackService.AddNewTimedCallback(DisplayTimeDone, _popupInfoDisplayTime, true, false);
        }
        else
        {
            NGUITools.SetActive(_popupInfoGO, false);

            if (_sLastOpen == this)
            {
                _sLastOpen = null;
            }
        }
    }

	public void ForceClose()
	{
		NGUITools.SetActive(_popupInfoGO, false);
	}
	#endregion
	
	#region Properties
    static PlayerLevelSelectEntry _sLastOpen = null;
	#endregion

	#region private User Methods
    void DisplayTimeDone()
    {
        _tweeningIn = false;

        // With no tween or a zero fade time, the bubble closes at once instead of fading.
        if (_popupInfoTweenAlpha != null && _popupInfoFadeTime > 0f)
        {
            _popupInfoTweenAlpha.from = 1f;
            _popupInfoTweenAlpha.to = 0f;
            _popupInfoTweenAlpha.duration = _popupInfoFadeTime;

            _popupInfoTweenAlpha.ResetToBeginning();
            _popupInfoTweenAlpha.enabled = true;
        }
        else
        {
            NGUITools.SetActive(_popupInfoGO, false);
        }
    }
    #endregion
}
