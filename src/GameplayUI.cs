/*
 * The course's UI root, known to the game as GameManager.UIManager from its Awake until it is
 * destroyed with the gameplay scene. It holds the HUD, the clock, the fly-by, pause, options,
 * store, popup, eliminated, tutorial and tally screens, and pauses the game for them: Pause freezes
 * the game, hides the HUD and the power-up buttons and opens the pause popup; the gameplay context
 * calls ResumeFromMenu when the popups have closed. It also shows the rings counter, the level-up
 * banner of completed goals, and the tally screen when the course ends.
 */
using UnityEngine;

public class GameplayUI : MonoBehaviour
{
    /// <summary>
    /// Set while the pause popup is asked for or open; the pause popup clears it when it closes.
    /// </summary>
    public static bool RequestPause;

    /// <summary>
    /// The avatar's level when this course started; the tally screen counts level-ups from it.
    /// </summary>
    public static int AvatarStartLevel;

    public GameObject HUD;
    public GameObject Currency;
    public TimerComponent Timer;
    public FlyByMenu FlyByMenu;
    public PauseMenu PauseMenu;
    public OptionsMenu OptionsMenu;
    /// <summary>
    /// The store as shown over the course (tested for being open), and the object carrying the
    /// StoreMenu that the store context shows.
    /// </summary>
    public GameObject Store;
    public GameObject StorePopup;
    public GameObject MenuPopup;
    public GameObject TutorialPopup;
    public TutorialConsumablePopup TutorialConsumablePopup;
    public EliminatedScreenMenu EliminatedScreen;
    public TutorialUI TutorialUI;
    public TallyScreenMenu TallyScreen;
    public UILabel RingsLabel;
    public GameObject LevelUpBanner;
    public UILabel LevelUpCoinsLabel;

    private bool _pausedByMenu;
    private bool _gamePaused;
    private bool _hudWasActive;
    private bool _currencyWasActive;
    private int _levelUpCoins;

    private void Awake()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.UIManager = this;
        }
        RequestPause = false;
    }

    private void Start()
    {
        GameManager gm = GameManager.Instance;
        if (gm != null && gm.SelectedAvatar != null)
        {
            AvatarStartLevel = SkillSetManager.Instance.GetSkillsAttributes(gm.SelectedAvatar.ReferenceName).AvatarLevel;
        }
        if (LevelUpBanner != null)
        {
            LevelUpBanner.SetActive(false);
        }
        UpdateRingsCounter();
    }

    private void OnDestroy()
    {
        // A course left from the pause popup must not leave the game frozen.
        if (_gamePaused && TimeScaleManager.Instance != null)
        {
            TimeScaleManager.Instance.SetPause(false);
        }
        GameManager gm = GameManager.Instance;
        if (gm != null && gm.UIManager == this)
        {
            gm.UIManager = null;
        }
    }

    /// <summary>
    /// Freezes the game, hides the HUD and power-ups and opens the pause popup; asked again while
    /// paused (back from the store), it only reopens the popup.
    /// </summary>
    public void Pause()
    {
        RequestPause = true;
        if (!_pausedByMenu)
        {
            _pausedByMenu = true;
            PauseGameAndHideAllHudElements();
            if (GameManager.Instance.ConsumableUI != null)
            {
                GameManager.Instance.ConsumableUI.OnPause(false);
            }
        }
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.PauseMenu);
    }

    /// <summary>
    /// Undoes Pause once the popups over the course have closed, unless the pause popup was left
    /// for the store (which asks for the pause popup again when it closes).
    /// </summary>
    public void ResumeFromMenu()
    {
        if (_pausedByMenu && !RequestPause && !PauseMenuComponent.PauseToOtherMenu)
        {
            _pausedByMenu = false;
            UnPauseGameAndRestoreAllHudElements();
            if (GameManager.Instance.ConsumableUI != null)
            {
                GameManager.Instance.ConsumableUI.OnPause(true);
            }
        }
    }

    /// <summary>
    /// Stops game time and hides the HUD and currency bar (running out of time, pause).
    /// </summary>
    public void PauseGameAndHideAllHudElements()
    {
        if (_gamePaused)
            return;
        _gamePaused = true;
        TimeScaleManager.Instance.SetPause(true);
        _hudWasActive = HUD != null && HUD.activeSelf;
        _currencyWasActive = Currency != null && Currency.activeSelf;
        if (HUD != null)
            HUD.SetActive(false);
        if (Currency != null)
            Currency.SetActive(false);
    }

    /// <summary>
    /// Restarts game time and shows the HUD and currency bar as they were.
    /// </summary>
    public void UnPauseGameAndRestoreAllHudElements()
    {
        if (!_gamePaused)
            return;
        _gamePaused = false;
        TimeScaleManager.Instance.SetPause(false);
        if (HUD != null)
            HUD.SetActive(_hudWasActive);
        if (Currency != null)
            Currency.SetActive(_currencyWasActive);
    }

    /// <summary>
    /// Adds a completed goal's coins to the level-up banner's total.
    /// </summary>
    public void PushLevelUp(int coins)
    {
        _levelUpCoins += coins;
        if (LevelUpCoinsLabel != null)
        {
            LevelUpCoinsLabel.text = "+" + _levelUpCoins;
        }
    }

    /// <summary>
    /// Shows the level-up banner for three seconds; the coin total starts again after it.
    /// </summary>
    public void ShowLevelUp()
    {
        if (LevelUpBanner != null)
        {
            LevelUpBanner.SetActive(true);
            GameManager.Instance.TimedCallbackService.RemoveTimedCallback(HideLevelUp);
            GameManager.Instance.TimedCallbackService.AddNewTimedCallback(HideLevelUp, 3f, true, false);
        }
    }

    private void HideLevelUp()
    {
        _levelUpCoins = 0;
        if (LevelUpBanner != null)
        {
            LevelUpBanner.SetActive(false);
        }
    }

    /// <summary>
    /// Shows collected / total rings.
    /// </summary>
    public void UpdateRingsCounter()
    {
        if (RingsLabel != null)
        {
            RingsLabel.text = RingsManager.Instance.GetRingCountDisplayText();
        }
    }

    /// <summary>
    /// Replaces the HUD with the tally screen of the finished course.
    /// </summary>
    public void ShowTally()
    {
        if (HUD != null)
            HUD.SetActive(false);
        if (TutorialUI != null)
            TutorialUI.gameObject.SetActive(false);
        TallyScreen.PreActivate();
        TallyScreen.ActiveTally(true);
    }
}
