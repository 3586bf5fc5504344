/*
 * Drives the in-race power-up buttons. It reads counts from the inventory and shows each button
 * with its count, or with a "+" and a price when none are owned. On a press it either spends one
 * owned unit or tries to buy one through TryBuyStoreItem, then applies the effect. Game events
 * decide what is visible: OnOutOfTime, the course-ended and eliminated handlers and OnWipedOut all
 * route through SetButtonVisble, which combines each request with inventory and state. Running out
 * of time starts a countdown in which TakeTwo can restore time; UpdateCountDown reschedules itself
 * every two seconds, and Update restarts the offer when the game is unpaused or the shop popup
 * closes. Store items are looked up lazily in ShowBuyButtons, and speed-boost activation is
 * deferred to Update so it only applies on the course screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IOnEndCourse so GameManager can call EndCourseTriggered once Start has registered
/// this instance with AddCourseEndedListener.
/// </summary>
public class ConsumableUI : MonoBehaviour, IOnEndCourse
{
    public GameObject EnergyDrinkButton;
    public GameObject RewindButton;
    public GameObject TeleportButton;
    public GameObject TakeTwoButton;
    /// <summary>
    /// Root of the buy-button group, switched off directly by ShowBuyButtons(false) and switched on
    /// one timed callback later by SetBuyButtonActive.
    /// </summary>
    public GameObject BuyButtons;
    public GameObject ReadyLabel;
    public GameObject OutOfTimeLabel;
    public GiftItemPopup GiftItemPopup;

    /// <summary>
    /// Buy labels show the owned count, or "+" when the count is zero, and are refreshed after
    /// every purchase and in OnEnable.
    /// </summary>
    public UILabel EnergyDrinkBuyLbl;
    public UILabel RewindBuyLbl;
    public UILabel TeleportBuyLbl;
    public UILabel EnergyDrinkCostLbl;
    public UILabel RewindCostLbl;
    public UILabel TeleportCostLbl;
    public UILabel TakeTwoCostLbl;
    public UILabel TakeTwoQuantityLbl;

    /// <summary>
    /// A cost group is shown only when no units are owned and the matching store item has been
    /// loaded. Update also hides the rewind and teleport buttons whenever their cost group is up
    /// and the avatar is not wiped out.
    /// </summary>
    public GameObject EnergyDrinkCostGroup;
    public GameObject RewindCostGroup;
    public GameObject TeleportCostGroup;
    public GameObject TakeTwoCostGroup;

    /// <summary>
    /// OnPause walks these values as ints from EnergyDrink up to COUNT, so COUNT must stay last and
    /// any new button must be declared before it.
    /// </summary>
    public enum eButtons
    {
        EnergyDrink,
        Rewind,
        Teleport,
        TakeTwo,

        COUNT,
    }

    /// <summary>
    /// The sprite name is built as "icon_number_" plus the current countdown value on each tick, so
    /// sprites must exist for every value the countdown shows.
    /// </summary>
    public UISprite CountDownNumberSprite;

    /// <summary>
    /// Templates supply tuning values. When one is missing, the code falls back to a 2x speed
    /// multiplier for 7 seconds, a 3-second wipeout countdown and 61.5 seconds of time given back.
    /// </summary>
    public PurchasedItemEnergyDrink EnergyDrinkItemTemplate;
    public PurchasedItemRewind RewindItemTemplate;
    public PurchasedItemTeleport TeleportItemTemplate;
    public PurchasedItemTakeTwo TakeTwoItemTemplate;
    /// <summary>
    /// ReappearRewindVFX, SpawnRewindVFX, TrailRewindVFX and ReappearTeleportVFX are prefabs cloned
    /// once in CreateVFXGameObjects; the Play methods move and replay those clones.
    /// </summary>
    public GameObject StepGroundSpeedBoostVFX;
    public GameObject ActivateSpeedBoostVFX;
    public GameObject TrailSpeedBoostVFX;
    public GameObject WeakerTrailSpeedBoostVFX;
    public GameObject ReappearRewindVFX;
    public GameObject SpawnRewindVFX;
    public GameObject TrailRewindVFX;
    public GameObject GiveBackTimeTakeTwoVFX;
    public GameObject ReappearTeleportVFX;
    public GameObject SkipCameraButton;
    /// <summary>
    /// Set by OnEnergyDrink and consumed by Update, so the boost starts on the first frame where
    /// the current screen is Course rather than at the moment of the tap.
    /// </summary>
    private bool _needToActivateEnergyDrink = false;
    /// <summary>
    /// Once set by OnCourseEnded it is never cleared here, so the energy drink button stays hidden
    /// for the rest of this component's life.
    /// </summary>
    private bool _courseEnded = false;
    private GameManager _gameManager;
    private InventoryManager _inventoryManager;
    /// <summary>
    /// Together with _nbTimesWipedOutAtCurrentCheckPoint, this counts consecutive wipeouts since
    /// the same checkpoint so OnWipedOut can hold back the teleport button until enough have
    /// happened.
    /// </summary>
    private Checkpoint _lastCheckpointWipedOut;
    private ParticleSystem _reappearRewindVFX;
    private ParticleSystem _spawnRewindVFX;
    private ParticleSystem _trailRewindVFX;
    private ParticleSystem _reappearTeleportVFX;
    private int _nbTimesWipedOutAtCurrentCheckPoint;

    /// <summary>
    /// Advanced every frame by Update; PlayRewindTrailVFX starts it.
    /// </summary>
    private RewindTrailVFX _rewindTrailSystem = new RewindTrailVFX();
    /// <summary>
    /// These stay null until ShowBuyButtons(true) fetches them from the catalog. Cost groups and
    /// the TakeTwo offer are only shown once they are loaded.
    /// </summary>
    private StoreItem _energyDrinkStoreItem;
    private StoreItem _rewindStoreItem;
    private StoreItem _teleportStoreItem;
    private StoreItem _takeTwoStoreItem;
    /// <summary>
    /// Static, so the flag is shared by every instance. While it is true, every quantity reads as 1
    /// and the use handlers neither consume nor buy anything.
    /// </summary>
    public static bool CheatAlwaysHaveConsumable = false;

    /// <summary>
    /// _countDownMode is true while the TakeTwo offer is counting down. _countDownTime is set to 4
    /// when the offer opens, so the immediate first UpdateCountDown call drops it to 3, matching
    /// the "icon_number_3" sprite set alongside it.
    /// </summary>
    private bool _countDownMode;
    private int _countDownTime = 4;
    /// <summary>
    /// Set when TakeTwo is pressed with none owned, so Update can restart the out-of-time offer
    /// once the menu popup closes.
    /// </summary>
    private bool _askForShop = false;

    /// <summary>
    /// Set by OnOutOfTime and cleared when TakeTwo is used or the eliminated screen is shown. While
    /// it is true, SetButtonVisble still toggles buttons but skips refreshing their labels and
    /// price groups.
    /// </summary>
    public bool OutOfTime
    {
        get; private set;
    }

    public bool EnergyDrinkActivated
    {
        get; set;
    }

    public bool RewindActivated
    {
        get; set;
    }
    public bool TeleportActivated
    {
        get; set;
    }
    /// <summary>
    /// Set by OnTakeTwo when the avatar is about to wipe out. While it is set, OnWipedOut hides
    /// rewind and teleport instead of showing them, and OnRewind applies the TakeTwo time span to
    /// the snapshot it restores.
    /// </summary>
    public bool TakeTwoActivated
    {
        get; set;
    }

    /// <summary>
    /// Filled by OnPause(false) with the buttons that were showing at that moment, then replayed
    /// and cleared by OnPause(true).
    /// </summary>
    private Dictionary<eButtons, bool> _buttonVisibilityForPause;
    private bool _tutorialHideEnergyDrink = false;

    /// <summary>
    /// Caches the singletons, registers this instance on GameManager and subscribes to its events;
    /// OnDestroy undoes each subscription, so any new listener added here needs a matching removal
    /// there.
    /// </summary>
    void Start()
    {
        _gameManager = GameManager.Instance;
        _gameManager.ConsumableUI = this;
        _inventoryManager = InventoryManager.Instance;

        EnergyDrinkActivated = false;
        RewindActivated = false;
        TeleportActivated = false;
        _countDownMode = false;
        // This overrides the field initializer of 4. OnOutOfTime and SetButtonVisble set the value
        // back to 4 before any countdown runs.
        _countDownTime = 0;
        OutOfTime = false;
        _rewindTimeToWaitSet = false;
        _teleportTimeToWaitSet = false;
        _gameManager.AddOutOfTimeListener(OnOutOfTime);
        _gameManager.AddCourseEndedListener(this);
        _gameManager.AddEliminatedListener(OnCourseEnded);

        // The course-of-the-day listener is added only in that mode; OnDestroy repeats the same
        // mode check before removing it.
        if ( _gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay )
        {
            _gameManager.AddCourseOfTheDayTimeListener( OnCourseOfTheDayOutOfTime );
        }

        _buttonVisibilityForPause = new Dictionary<eButtons, bool>();

        // The VFX clones are created once here and reused by every Play call instead of being
        // instantiated per use.
        CreateVFXGameObjects();
    }

    /// <summary>
    /// The bool test on _gameManager uses Unity's object check, so nothing is unregistered when the
    /// manager has already been destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (_gameManager)
        {
            if (_gameManager.AvatarController)
                _gameManager.AvatarController.RemoveOnWipeoutListener(OnWipedOut);
            _gameManager.RemoveOutOfTimeListener(OnOutOfTime);
            _gameManager.RemoveCourseEndedListener(this);
            _gameManager.RemoveEleminatedListener(OnCourseEnded);

            if ( _gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay )
            {
                _gameManager.RemoveCourseOfTheDayTimeListener( OnCourseOfTheDayOutOfTime );
            }

            _gameManager.ConsumableUI = null;
        }
    }

    /// <summary>
    /// The interface callback shares OnCourseEnded with the eliminated listener, so both paths hide
    /// the energy drink the same way.
    /// </summary>
    public void EndCourseTriggered()
    {
        OnCourseEnded();
    }

    /// <summary>
    /// Each prefab is cloned, its ParticleSystem cached, and the clone deactivated until a Play
    /// method positions and activates it.
    /// </summary>
    private void CreateVFXGameObjects()
    {
        GameObject vfxGameObject = Instantiate(ReappearRewindVFX) as GameObject;
        _reappearRewindVFX = vfxGameObject.GetComponent<ParticleSystem>();
        vfxGameObject.SetActive(false);

        vfxGameObject = Instantiate(SpawnRewindVFX) as GameObject;
        _spawnRewindVFX= vfxGameObject.GetComponent<ParticleSystem>();
        vfxGameObject.SetActive(false);

        vfxGameObject = Instantiate(TrailRewindVFX) as GameObject;
        _trailRewindVFX= vfxGameObject.GetComponent<ParticleSystem>();
        vfxGameObject.SetActive(false);

        vfxGameObject = Instantiate(ReappearTeleportVFX) as GameObject;
        _reappearTeleportVFX = vfxGameObject.GetComponent<ParticleSystem>();
        vfxGameObject.SetActive(false);
    }

    /// <summary>
    /// Pauses the game, hides the HUD, the skip button, the three race buttons and the tutorial UI.
    /// It then either opens the TakeTwo offer, which starts the countdown through SetButtonVisble,
    /// or goes straight to the eliminated screen. Update calls it again to reopen the offer after a
    /// pause or a shop visit.
    /// </summary>
    private void OnOutOfTime()
    {
        _gameManager.UIManager.PauseGameAndHideAllHudElements();
        SetCameraSkippable(false);
        OutOfTime = true;
        _askForShop = false;
        _countDownTime = 4;
        TakeTwoActivated = false;
        SetButtonVisble(eButtons.EnergyDrink, false);
        SetButtonVisble(eButtons.Rewind, false);
        SetButtonVisble(eButtons.Teleport, false);

        _gameManager.UIManager.TutorialUI.gameObject.SetActive(false);

        // Because the test is >= 0, a count of zero still opens the offer, showing "+" and a
        // hard-currency price.
        int takeTwoQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetTakeTwoQty();
        // The offer also needs the TakeTwo store item to have been loaded by ShowBuyButtons and
        // GameProgressManager.CheckIfPlayed(1, 1, 1) to return true; otherwise the player is
        // eliminated at once.
        if (takeTwoQty >= 0 && _takeTwoStoreItem != null && GameProgressManager.Instance.CheckIfPlayed(1, 1, 1))
        {
            SetButtonVisble(eButtons.TakeTwo, true);
        }
        else
        {
            _gameManager.UIManager.EliminatedScreen.SetVisible(true);
        }
    }

    void Update()
    {
        // The deferred boost is applied only once the course screen is current, and the flag is
        // cleared first so it fires a single time.
        if (_needToActivateEnergyDrink && _gameManager.CurrentScreen == GameManager.ScreenName.Course)
        {
            _needToActivateEnergyDrink = false;
            EnergyDrinkActivated = true;
            // The 7-second duration and the 2x multiplier in the else branch apply only when
            // EnergyDrinkItemTemplate is missing; otherwise both come from the template.
            float duration = 7.0f;
            if (EnergyDrinkItemTemplate)
            {
                SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Power_SpeedBoost");
                _gameManager.AvatarController.EnergyDrinkSpeedMutiplier = EnergyDrinkItemTemplate.SpeedMultiplier;
                _gameManager.AvatarController.PlayTrailSpeedboostVFX();
                duration = EnergyDrinkItemTemplate.EffectDuration;
            }
            else
            {
                Logger.LogError("EnergyDrinkItemTemplate is null");
                _gameManager.AvatarController.EnergyDrinkSpeedMutiplier = 2;
            }

            // EnergyDrinkEffectDone runs after the duration, restoring normal speed and showing
            // the button again.
            _gameManager.TimedCallbackService.AddNewTimedCallback(EnergyDrinkEffectDone, duration, true, false);
        }

        // Outside a wipeout, any rewind or teleport button still showing a price is hidden each
        // frame; buttons for owned items are not touched by this check.
        if (_gameManager.AvatarController != null && !_gameManager.AvatarController.IsWipedOut)
        {
            if (RewindCostGroup != null && RewindCostGroup.activeSelf)
            {
                SetButtonVisble(eButtons.Rewind, false);
            }

            if (TeleportCostGroup != null && TeleportCostGroup.activeSelf)
            {
                SetButtonVisble(eButtons.Teleport, false);
            }
        }

        // The energy drink button is forced off every frame while the TakeTwo countdown runs,
        // overriding any other call that showed it.
        if (_countDownMode)
        {
            if( EnergyDrinkButton != null )
            {
                EnergyDrinkButton.SetActive( false );
            }

            // The offer restarts if the player went to the shop and the menu popup has since
            // closed, or if the game is no longer paused. The pending UpdateCountDown is removed
            // first so two countdown chains never run at once.
            if ((_askForShop && !_gameManager.UIManager.MenuPopup.activeSelf) || !TimeScaleManager.Instance.IsPaused())
            {
                _gameManager.TimedCallbackService.RemoveTimedCallback(UpdateCountDown);
                OnOutOfTime();
            }
        }

        _rewindTrailSystem.UpdatePosition();
    }

    /// <summary>
    /// Each tick decrements the counter. From 4 the first call shows 3, then 2 and 1 at two-second
    /// intervals, and the fourth call reaches 0, plays the horn and shows the eliminated screen
    /// unless TakeTwoActivated is set, about six seconds after the offer opens. A stale tick
    /// returns early once _countDownMode has been cleared.
    /// </summary>
    private void UpdateCountDown()
    {
        if (!_countDownMode)
        {
            return;
        }

        _countDownTime--;
        if (_countDownTime <= 0)
        {
            AudioController.Play("SFX_Horn_CheckpointFinal");
            ShowEliminatedIfTakeTwoInactive();
            TakeTwoActivated = false;
        }
        else
        {
            if (CountDownNumberSprite != null)
            {
                AudioController.Play("SFX_UI_Timer");
                CountDownNumberSprite.spriteName = "icon_number_" + _countDownTime.ToString();
                CountDownNumberSprite.MakePixelPerfect();
            }

            // The next tick is scheduled only while the counter is still positive, so the chain
            // ends by itself at zero.
            _gameManager.TimedCallbackService.AddNewTimedCallback(UpdateCountDown, 2.0f, false, false);
        }
    }

    /// <summary>
    /// Buys one unit through the catalog with soft currency, then rereads the inventory to refresh
    /// the label. It does nothing until ShowBuyButtons has loaded the store item.
    /// </summary>
    public void OnEnergyDrinkBuyButton()
    {
        if (EnergyDrinkBuyLbl && _energyDrinkStoreItem != null)
        {
            CatalogManager.Instance.PurchaseItem(_energyDrinkStoreItem, StoreItem.CurrencyType.SoftCurrency, "Boost_purchased", false);
            int energyDrinkQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetEnergyDrinkQty();
            EnergyDrinkBuyLbl.text = energyDrinkQty == 0 ? "+" : energyDrinkQty.ToString();
        }
    }

    public void OnRewindBuyButton()
    {
        if (RewindBuyLbl && _rewindStoreItem != null)
        {
            CatalogManager.Instance.PurchaseItem(_rewindStoreItem, StoreItem.CurrencyType.SoftCurrency, "Boost_purchased", false);
            int rewindQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetRewindQty();
            RewindBuyLbl.text = rewindQty == 0 ? "+" : rewindQty.ToString();

            // The race timer is paused here; in this class HideReadyLabel is where it is unpaused.
            _gameManager.UIManager.Timer.Paused = true;
        }
    }

    public void OnTeleportBuyButton()
    {
        if (TeleportBuyLbl && _teleportStoreItem != null)
        {
            CatalogManager.Instance.PurchaseItem(_teleportStoreItem, StoreItem.CurrencyType.SoftCurrency, "Boost_purchased", false);
            int teleportQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetTeleportQty();
            TeleportBuyLbl.text = teleportQty == 0 ? "+" : teleportQty.ToString();

            _gameManager.UIManager.Timer.Paused = true;
        }
    }

    /// <summary>
    /// While the flag is set, SetButtonVisble refuses to show the energy drink button, whatever
    /// else requests it.
    /// </summary>
    public void TutorialHideEnergyDrink()
    {
        _tutorialHideEnergyDrink = true;
        SetButtonVisble(eButtons.EnergyDrink, false);
    }

    /// <summary>
    /// Re-shows the button only if TutorialHideEnergyDrink hid it, so it never overrides a hide
    /// that came from elsewhere.
    /// </summary>
    public void TutorialShowEnergyDrink()
    {
        if (_tutorialHideEnergyDrink)
        {
            _tutorialHideEnergyDrink = false;
            SetButtonVisble(eButtons.EnergyDrink, true);
        }
    }

    /// <summary>
    /// Showing loads any missing store items, schedules BuyButtons to activate, refreshes the
    /// quantity and price labels, and starts the consumable tutorial group. Hiding just deactivates
    /// BuyButtons.
    /// </summary>
    public void ShowBuyButtons(bool show)
    {
        if (show)
        {
            // init if needed
            if (_energyDrinkStoreItem == null)
            {
                _energyDrinkStoreItem = CatalogManager.Instance.GetInGameMoneyItem("consumable.energydrink");
                // The first pack entry's amount is set to 1, so each purchase through this item
                // grants a single unit.
                _energyDrinkStoreItem.PackItems[0].Amount = 1;
            }
            if (_rewindStoreItem == null)
            {
                _rewindStoreItem = CatalogManager.Instance.GetInGameMoneyItem("consumable.rewind");
                _rewindStoreItem.PackItems[0].Amount = 1;
            }
            if (_teleportStoreItem == null)
            {
                _teleportStoreItem = CatalogManager.Instance.GetInGameMoneyItem("consumable.Teleport");
                _teleportStoreItem.PackItems[0].Amount = 1;
            }
            if (_takeTwoStoreItem == null)
            {
                _takeTwoStoreItem = CatalogManager.Instance.GetInGameMoneyItem("consumable.taketwo");
                _takeTwoStoreItem.PackItems[0].Amount = 1;
            }

            // BuyButtons is activated through a timed callback about 0.033 seconds later rather
            // than in this call.
            _gameManager.TimedCallbackService.AddNewTimedCallback(SetBuyButtonActive, 0.033f, true, false);
            if (EnergyDrinkBuyLbl)
            {
                int energyDrinkQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetEnergyDrinkQty();
                EnergyDrinkBuyLbl.text = energyDrinkQty == 0 ? "+" : energyDrinkQty.ToString();
            }
            if (EnergyDrinkCostLbl && _energyDrinkStoreItem != null)
            {
                EnergyDrinkCostLbl.text = _energyDrinkStoreItem.SoftCurrencyPrice.ToString();
            }

            if (RewindBuyLbl)
            {
                int rewindQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetRewindQty();
                RewindBuyLbl.text = rewindQty == 0 ? "+" : rewindQty.ToString();
            }
            if (RewindCostLbl && _rewindStoreItem != null)
            {
                RewindCostLbl.text = _rewindStoreItem.SoftCurrencyPrice.ToString();
            }

            if (TeleportBuyLbl)
            {
                int teleportQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetTeleportQty();
                TeleportBuyLbl.text = teleportQty == 0 ? "+" : teleportQty.ToString();
            }
            if (TeleportCostLbl && _teleportStoreItem != null)
            {
                TeleportCostLbl.text = _teleportStoreItem.SoftCurrencyPrice.ToString();
            }

            TutorialManager.Instance.StartGroupTutorial(TutorialManager.TutorialGroupIDs.GroupConsumable, true);
        }
        else
        {
            BuyButtons.SetActive(false);
        }
    }

    public void SetBuyButtonActive()
    {
        BuyButtons.SetActive(true);
    }

    /// <summary>
    /// Uses InventoryManager.Instance directly because Unity runs OnEnable before Start, when
    /// _inventoryManager may not be assigned yet.
    /// </summary>
    public void OnEnable()
    {
        if (EnergyDrinkBuyLbl)
        {
            int energyDrinkQty = CheatAlwaysHaveConsumable ? 1 : InventoryManager.Instance.GetEnergyDrinkQty();
            EnergyDrinkBuyLbl.text = energyDrinkQty == 0 ? "+" : energyDrinkQty.ToString();
        }

        if (RewindBuyLbl)
        {
            int rewindQty = CheatAlwaysHaveConsumable ? 1 : InventoryManager.Instance.GetRewindQty();
            RewindBuyLbl.text = rewindQty == 0 ? "+" : rewindQty.ToString();
        }

        if (TeleportBuyLbl)
        {
            int teleportQty = CheatAlwaysHaveConsumable ? 1 : InventoryManager.Instance.GetTeleportQty();
            TeleportBuyLbl.text = teleportQty == 0 ? "+" : teleportQty.ToString();
        }
    }

    /// <summary>
    /// When state is false, every visible button is recorded and hidden and the skip button is
    /// turned off. When state is true, the recorded buttons are shown again through
    /// SetButtonVisble, which re-applies the inventory and state checks, and the record is cleared.
    /// </summary>
    public void OnPause(bool state)
    {
        if (!state)
        {
            int buttonID = (int)eButtons.EnergyDrink;
            while (buttonID < (int)eButtons.COUNT)
            {
                if (IsButtonVisible((eButtons)buttonID))
                {
                    _buttonVisibilityForPause[(eButtons)buttonID] = true;
                    SetButtonVisble((eButtons)buttonID, false);
                }

                ++buttonID;
            }

            // The skip button is turned off here and re-enabled on restore, where
            // SetCameraSkippable again requires a positive wipeout wait.
            SetCameraSkippable(false);
        }
        else
        {
            foreach (eButtons key in _buttonVisibilityForPause.Keys)
            {
                if (_buttonVisibilityForPause[key])
                {
                    SetButtonVisble(key, true);
                }
            }

            SetCameraSkippable(true);
            _buttonVisibilityForPause.Clear();
        }
    }

    /// <summary>
    /// Reports whether a button is actually active, using the real inventory counts without the
    /// cheat flag. The energy drink additionally counts as hidden while active or after the course
    /// ends.
    /// </summary>
    public bool IsButtonVisible(eButtons button)
    {
        bool returnValue = false;

        switch (button)
        {
            case eButtons.EnergyDrink:
            {
                int energyDrinkQty = _inventoryManager.GetEnergyDrinkQty();
                returnValue = NGUITools.GetActive(EnergyDrinkButton) && !EnergyDrinkActivated && energyDrinkQty >= 0 && !_courseEnded;
                break;
            }
            case eButtons.Rewind:
            {
                int rewindQty = _inventoryManager.GetRewindQty();
                returnValue = NGUITools.GetActive(RewindButton) && rewindQty >= 0;
                break;
            }
            case eButtons.Teleport:
            {
                int teleportQty = _inventoryManager.GetTeleportQty();
                returnValue = NGUITools.GetActive(TeleportButton) && teleportQty >= 0;
                break;
            }
            case eButtons.TakeTwo:
            {
                int takeTwoQty = _inventoryManager.GetTakeTwoQty();
                returnValue = NGUITools.GetActive(TakeTwoButton) && takeTwoQty >= 0;
                break;
            }
            default:
                break;
        }

        return returnValue;
    }

    private bool _rewindTimeToWaitSet = false;
    private bool _teleportTimeToWaitSet = false;

    /// <summary>
    /// Central visibility switch. A request to show is combined with inventory and state, so it can
    /// still end up hidden. When a button ends up visible and time has not run out, its count label
    /// and price group are refreshed. The rewind, teleport and TakeTwo branches also set up the
    /// wipeout wait or the countdown.
    /// </summary>
    public void SetButtonVisble(eButtons button, bool isVisible)
    {
        CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;

        // On a tutorial level every call is ignored, hides included, unless the SpeedBoost
        // tutorial of the tutorial-level group is in progress.
        if (courseData != null && !string.IsNullOrEmpty(courseData.Code))
        {
            bool isTutoritalteVel = courseData.IsTutoritalteVel();
            if (isTutoritalteVel && !TutorialManager.Instance.IsInProgress(TutorialManager.TutorialIDs.SpeedBoost,
                    TutorialManager.TutorialGroupIDs.GroupTutoritalteVel))
            {
                return;
            }
        }

        switch (button)
        {
            case eButtons.EnergyDrink:
            {
                int energyDrinkQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetEnergyDrinkQty();
                // A request to show the energy drink is dropped while the boost is running, after
                // the course has ended, or while the tutorial hides it.
                isVisible = isVisible && !EnergyDrinkActivated && energyDrinkQty >= 0 && !_courseEnded && !_tutorialHideEnergyDrink;
                NGUITools.SetActive(EnergyDrinkButton, isVisible);

                if (isVisible && !OutOfTime)
                {
                    if(EnergyDrinkButton != null)
                    {
                        var label = EnergyDrinkButton.GetComponentInChildren<UILabel>();

                        if (label)
                        {
                            label.text = energyDrinkQty == 0 ? "+" : energyDrinkQty.ToString();
                        }
                    }

                    if (EnergyDrinkCostGroup != null)
                    {
                        // The price replaces the count only when none are owned, and only if the
                        // store item is loaded; otherwise the price group is hidden.
                        if (energyDrinkQty <= 0)
                        {
                            if (_energyDrinkStoreItem != null)
                            {
                                EnergyDrinkCostGroup.SetActive(true);
                                var energyDrinkCostLabel = EnergyDrinkCostGroup.GetComponentInChildren<UILabel>();
                                if (energyDrinkCostLabel)
                                {
                                    energyDrinkCostLabel.text = _energyDrinkStoreItem.SoftCurrencyPrice.ToString();
                                }
                            }
                            else
                            {
                                EnergyDrinkCostGroup.SetActive(false);
                            }
                        }
                        else
                        {
                            EnergyDrinkCostGroup.SetActive(false);
                        }
                    }
                }

                break;
            }
            case eButtons.Rewind:
            {
                int rewindQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetRewindQty();
                isVisible = isVisible && rewindQty >= 0;
                NGUITools.SetActive(RewindButton, isVisible);

                UILabel rewindButtonQtyLabel;

                if (isVisible && !OutOfTime)
                {
                    rewindButtonQtyLabel = RewindButton.GetComponentInChildren<UILabel>();
                    if (rewindButtonQtyLabel)
                    {
                        rewindButtonQtyLabel.text = rewindQty == 0 ? "+" : rewindQty.ToString();
                    }

                    if (RewindCostGroup != null)
                    {
                        if (rewindQty <= 0)
                        {
                            if (_rewindStoreItem != null)
                            {
                                RewindCostGroup.SetActive(true);
                                rewindButtonQtyLabel = RewindCostGroup.GetComponentInChildren<UILabel>();
                                if (rewindButtonQtyLabel)
                                {
                                    rewindButtonQtyLabel.text = _rewindStoreItem.SoftCurrencyPrice.ToString();
                                }
                            }
                            else
                            {
                                RewindCostGroup.SetActive(false);
                            }
                        }
                        else
                        {
                            RewindCostGroup.SetActive(false);
                        }
                    }

                    // The first time rewind appears after ResetPowerUpTimeToWait, the avatar's
                    // wipeout wait is set to the rewind countdown and the skip button is enabled.
                    // The flag keeps later calls from resetting a wait that is already running.
                    if (!_rewindTimeToWaitSet)
                    {
                        _gameManager.AvatarController.AvatarControllerData.WipeOutTimeToWait = GetRewindButtonCountdownLength();
                        SetCameraSkippable(true);
                        _rewindTimeToWaitSet = true;
                    }
                }

                break;
            }
            case eButtons.Teleport:
            {
                int teleportQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetTeleportQty();
                isVisible = isVisible && teleportQty >= 0;
                NGUITools.SetActive(TeleportButton, isVisible);

                if (isVisible && !OutOfTime)
                {
                    UILabel teleportButtonQtyLabel = TeleportButton.GetComponentInChildren<UILabel>();
                    if (teleportButtonQtyLabel)
                    {
                        teleportButtonQtyLabel.text = teleportQty == 0 ? "+" : teleportQty.ToString();
                    }

                    if (TeleportCostGroup != null)
                    {
                        if (teleportQty <= 0)
                        {
                            if (_rewindStoreItem != null)
                            {
                                TeleportCostGroup.SetActive(true);
                                teleportButtonQtyLabel = TeleportCostGroup.GetComponentInChildren<UILabel>();
                                if (teleportButtonQtyLabel)
                                {
                                    teleportButtonQtyLabel.text = _teleportStoreItem.SoftCurrencyPrice.ToString();
                                }
                            }
                            else
                            {
                                TeleportCostGroup.SetActive(false);
                            }
                        }
                        else
                        {
                            TeleportCostGroup.SetActive(false);
                        }
                    }

                    if (!_teleportTimeToWaitSet)
                    {
                        // Teleport sets the same wipeout wait as rewind, using
                        // GetRewindButtonCountdownLength, and has its own flag so the wait is set
                        // at most once per reset.
                        _gameManager.AvatarController.AvatarControllerData.WipeOutTimeToWait = GetRewindButtonCountdownLength();
                        SetCameraSkippable(true);
                        _teleportTimeToWaitSet = true;
                    }
                }

                break;
            }
            case eButtons.TakeTwo:
            {
                int takeTwoQty = CheatAlwaysHaveConsumable ? 1 : _inventoryManager.GetTakeTwoQty();
                isVisible = isVisible && takeTwoQty >= 0;
                // Every TakeTwo call first cancels the countdown, so hiding the button stops the
                // offer and showing it restarts the count from 4.
                _countDownMode = false;
                _countDownTime = 0;
                NGUITools.SetActive(TakeTwoButton, isVisible);
                if (isVisible)
                {
                    UILabel takeTwoButtonLabel = null;

                    if (TakeTwoQuantityLbl != null)
                    {
                        TakeTwoQuantityLbl.text = (takeTwoQty == 0 ? "+" : takeTwoQty.ToString());
                    }

                    _countDownMode = true;
                    _countDownTime = 4;
                    if (CountDownNumberSprite != null)
                    {
                        CountDownNumberSprite.spriteName = "icon_number_3";
                        CountDownNumberSprite.MakePixelPerfect();
                    }

                    if (takeTwoQty <= 0)
                    {
                        if (_takeTwoStoreItem != null)
                        {
                            TakeTwoCostGroup.SetActive(true);
                            takeTwoButtonLabel = TakeTwoCostGroup.GetComponentInChildren<UILabel>();
                            if (takeTwoButtonLabel)
                            {
                                // The TakeTwo price is shown in hard currency, unlike the
                                // soft-currency prices of the other three buttons.
                                takeTwoButtonLabel.text = _takeTwoStoreItem.HardCurrencyPrice.ToString();
                            }
                        }
                        else
                        {
                            TakeTwoCostGroup.SetActive(false);
                        }
                    }
                    else
                    {
                        TakeTwoCostGroup.SetActive(false);
                    }
                    CameraManager.Instance.HideHammer();
                    // The first tick runs immediately and displays 3; later ticks come from the
                    // timed callback.
                    UpdateCountDown();
                }

                if (OutOfTimeLabel)
                {
                    // The out-of-time label follows the final TakeTwo visibility, so hiding
                    // TakeTwo hides it too.
                    OutOfTimeLabel.SetActive(isVisible);
                }
                break;
            }
            default:
                break;
        }
    }

    /// <summary>
    /// Clears both flags so the next time rewind or teleport appears, the wipeout wait and the skip
    /// button are set up again.
    /// </summary>
    public void ResetPowerUpTimeToWait()
    {
        _rewindTimeToWaitSet = false;
        _teleportTimeToWaitSet = false;
    }

    /// <summary>
    /// Falls back to 3 seconds, with an error log, when RewindItemTemplate is not assigned.
    /// </summary>
    public float GetRewindButtonCountdownLength()
    {
        if (RewindItemTemplate)
        {
            return RewindItemTemplate.WipeoutCountdownLength;
        }
        else
        {
            Logger.LogError("RewindItemTemplate is null");
            return 3.0f;
        }
    }

    /// <summary>
    /// Restores the 1x speed multiplier, swaps the boost sound for its stop event and stops the
    /// trail. The button comes back only if the avatar is not wiped out, since OnWipedOut handles
    /// that case.
    /// </summary>
    public void EnergyDrinkEffectDone()
    {
        EnergyDrinkActivated = false;
        if (_gameManager.AvatarController != null)
        {
            SellariaAudioManager.StopEvent("AudioObjectEvent_Gameplay_Power_SpeedBoost");
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Power_SpeedBoost_Stop");
            _gameManager.AvatarController.EnergyDrinkSpeedMutiplier = 1;
            _gameManager.AvatarController.StopTrailSpeedboostVFX();
            if (!_gameManager.AvatarController.IsWipedOut)
            {
                SetButtonVisble(eButtons.EnergyDrink, true);
            }
        }
    }

    /// <summary>
    /// Returns true only when the item is charged on the spot or costs nothing. A positive soft
    /// price is deducted directly when affordable; otherwise the catalog purchase flow opens and
    /// the result is false. A positive hard price always returns false, opening either a
    /// confirmation or the purchase flow. Example: a sale soft price of 50 with a balance of 80
    /// leaves 30 and returns true; with a balance of 40 it returns false.
    /// </summary>
    public bool TryBuyStoreItem(StoreItem storeItem)
    {
        // Any fractional part of the sale price is dropped by the int cast before it is compared
        // with the balance.
        int cost = (int)storeItem.SaleSoftCurrencyPrice;
        if (cost > 0)
        {
            if (cost <= InventoryManager.Instance.GetTotalSoftCurrency())
            {
                InventoryManager.Instance.AdjustSoftCurrency(-cost, storeItem.ItemId, "Boost_purchased", true, true);
            }
            else
            {
                CatalogManager.Instance.PurchaseItem(storeItem, StoreItem.CurrencyType.SoftCurrency, "Boost_purchased", true);
                return false;
            }
        }
        else
        {
            cost = (int)storeItem.SaleHardCurrencyPrice;
            if (cost > 0)
            {
                if (cost <= InventoryManager.Instance.GetTotalHardCurrency())
                {
                    CatalogManager.Instance.ShowConfirmPurchase(storeItem, StoreItem.CurrencyType.HardCurrency);
                }
                else
                {
                    CatalogManager.Instance.PurchaseItem(storeItem, StoreItem.CurrencyType.HardCurrency,
                        "Boost_purchased", true);
                }
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Spends one owned boost, or buys one and stops if the purchase is not completed. On success
    /// it only flags the boost, leaving Update to apply it, hides the button and advances the goal,
    /// analytics and achievement counters.
    /// </summary>
    public void OnEnergyDrink()
    {
        if (!CheatAlwaysHaveConsumable)
        {
            if (_inventoryManager.GetEnergyDrinkQty() > 0)
            {
                _inventoryManager.AdjustEnergyDrink(-1, true);
            }
            else
            {
                if (!TryBuyStoreItem(_energyDrinkStoreItem))
                {
                    return;
                }
            }
        }

        _needToActivateEnergyDrink = true;
        NGUITools.SetActive(EnergyDrinkButton, false);

        // Advance achievement
        SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.UseSpeedBoostXTimes, 1);
        AnalyticManager.Instance.SendBoostUsedEvent("energy_drink");
        AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.SpeedBooster, 1);
    }

    /// <summary>
    /// Spends or buys a rewind, then restores the last checkpoint snapshot. A failed purchase calls
    /// CameraManager.OnPopup(true) before returning, and nothing is restored.
    /// </summary>
    public void OnRewind()
    {
        if (!CheatAlwaysHaveConsumable)
        {
            if (_inventoryManager.GetRewindQty() > 0)
            {
                _inventoryManager.AdjustRewind(-1, true);
            }
            else
            {
                if (!TryBuyStoreItem(_rewindStoreItem))
                {
                    CameraManager.Instance.OnPopup(true);
                    return;
                }
            }
        }

        RewindActivated = true;

        // Right after TakeTwo, the info returned by GetLastCheckpointSnapshot gets a timeSpan of
        // TimeGivenBack + 1.5 seconds, or 61.5 without a template, before the snapshot is
        // restored, and the TakeTwo flag is cleared.
        if (TakeTwoActivated)
        {
            GameManager.CheckpointSnapshotInfo info = _gameManager.GetLastCheckpointSnapshot();
            info.timeSpan = TakeTwoItemTemplate != null ? TimeSpan.FromSeconds(TakeTwoItemTemplate.TimeGivenBack + 1.5f) : TimeSpan.FromSeconds(61.5);
            TakeTwoActivated = false;
        }
        CameraManager.Instance.ClearInteruptionLock();
        _gameManager.RestoreLastCheckpointSnapshot();
        // A wait of -1 marks the wipeout as handled: SetCameraSkippable and
        // SkipWipeoutCameraAnimation treat any value of zero or less as nothing left to skip.
        _gameManager.AvatarController.AvatarControllerData.WipeOutTimeToWait = -1;
        AudioController.Play("SFX_Power_Teleport");
        // ShowReadyLabel blocks input for two seconds; both power-up buttons are hidden right
        // after.
        ShowReadyLabel();

        NGUITools.SetActive(RewindButton, false);
        NGUITools.SetActive(TeleportButton, false);

        // Advance achievement
        AnalyticManager.Instance.SendBoostUsedEvent("rewind");
        SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.UseRewindXTimes, 1);
        AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.Rewinder, 1);
    }

    /// <summary>
    /// Spends or buys a teleport, then moves the respawn point on by calling
    /// SetNextSubcheckpointAsLast(true) and shows the ready label. It also completes the current
    /// level tutorial, if one is running.
    /// </summary>
    public void OnTeleport()
    {
        if (!CheatAlwaysHaveConsumable)
        {
            if (_inventoryManager.GetTeleportQty() > 0)
            {
                _inventoryManager.AdjustTeleport(-1, true);
            }
            else
            {
                if (!TryBuyStoreItem(_teleportStoreItem))
                {
                    CameraManager.Instance.OnPopup(true);
                    return;
                }
            }
        }

        SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Power_SaveMe_Stop");
        TeleportActivated = true;
        CameraManager.Instance.ClearInteruptionLock();
        _gameManager.AvatarController.AvatarControllerData.WipeOutTimeToWait = -1;
        CheckpointManager.Instance.SetNextSubcheckpointAsLast(true);
        ShowReadyLabel();

        NGUITools.SetActive(RewindButton, false);
        NGUITools.SetActive(TeleportButton, false);

        // Advance achievement
        AnalyticManager.Instance.SendBoostUsedEvent("teleport");
        SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Power_Teleport");

        AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.Teleporter, 1);

        // Advance level tutorial if we're in one.
        TutorialManager.Instance.CompleteCurrentLevelTutorial();
    }

    /// <summary>
    /// Spends a TakeTwo, or, when none are owned, marks _askForShop and stops the countdown before
    /// trying to buy. If that purchase does not complete, Update reopens the offer once the menu
    /// popup closes. On success it gives time back, resumes the game and restores the HUD.
    /// </summary>
    public void OnTakeTwo()
    {
        if (!CheatAlwaysHaveConsumable)
        {
            if (_inventoryManager.GetTakeTwoQty() > 0)
            {
                _inventoryManager.AdjustTakeTwo(-1, true);
            }
            else
            {
                _askForShop = true;
                _gameManager.TimedCallbackService.RemoveTimedCallback(UpdateCountDown);
                if (!TryBuyStoreItem(_takeTwoStoreItem))
                {
                    return;
                }
            }
        }

        TakeTwoActivated = false;
        OutOfTime = false;
        _gameManager.AvatarController.AllowRespawn = true;
        // If the avatar was about to wipe out, the wipeout is triggered now and TakeTwoActivated
        // is set, so OnWipedOut sees the flag and hides rewind and teleport for that wipeout.
        if (_gameManager.AvatarController.WillWipeOut)
        {
            _gameManager.AvatarController.OnWipeout();
            TakeTwoActivated = true;
        }
        _gameManager.AvatarController.AvatarControllerData.WipeOutTimeToWait = 0;
        CameraManager.Instance.HideHammer();
        CameraManager.Instance.ClearInteruptionLock();
        SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Power_SaveMe_Stop");

        // A new snapshot keeps the current elapsed time, drops the star state to one star, and
        // sets the time span to TimeGivenBack + 1.5 seconds; for example, a TimeGivenBack of 30
        // gives 31.5 seconds.
        GameManager.CheckpointSnapshotInfo info = new GameManager.CheckpointSnapshotInfo();
        TimerComponent timer = _gameManager.UIManager.Timer;
        info.elapsedTime = timer.GetElapsedTime();
        info.starAmountState = TimerComponent.CourseTimerState.OneStar;
        if (TakeTwoItemTemplate)
        {
            info.timeSpan = TimeSpan.FromSeconds(TakeTwoItemTemplate.TimeGivenBack + 1.5f);
        }
        else
        {
            Logger.LogError("TakeTwoItemTemplate is null");
            info.timeSpan = TimeSpan.FromSeconds(61.5);
        }
        timer.RestoreCheckpointTime(info);
        _gameManager.UIManager.UnPauseGameAndRestoreAllHudElements();
        _gameManager.UIManager.TutorialUI.gameObject.SetActive(true);

        // Hiding TakeTwo also cancels the countdown and hides the out-of-time label.
        SetButtonVisble(eButtons.TakeTwo, false);
        if (!_gameManager.AvatarController.IsWipedOut)
        {
            SetButtonVisble(eButtons.EnergyDrink, true);
        }
        else
        {
            SetButtonVisble(eButtons.Rewind, false);
            SetButtonVisble(eButtons.Teleport, false);
        }
        AudioController.Play("SFX_Power_SaveMe");
        // Advance achievement
        AnalyticManager.Instance.SendBoostUsedEvent("take_two");

        PlayGiveBackTimeTakeTwoVFX();
    }

    /// <summary>
    /// When the countdown ends without TakeTwo in use, it closes the offer, shows the eliminated
    /// screen and clears OutOfTime. Otherwise it only clears the TakeTwo flag.
    /// </summary>
    private void ShowEliminatedIfTakeTwoInactive()
    {
        if (!TakeTwoActivated)
        {
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Power_SaveMe_Stop");
            SetButtonVisble(eButtons.TakeTwo, false);
            _gameManager.UIManager.EliminatedScreen.SetVisible(true);
            OutOfTime = false;
            
        }
        else
        {
            TakeTwoActivated = false;
        }
    }

    /// <summary>
    /// When ReadyLabel is assigned, the label is shown unless the Balls tutorial is in progress,
    /// input is disabled either way, and HideReadyLabel is scheduled two seconds later.
    /// </summary>
    public void ShowReadyLabel()
    {
        if (ReadyLabel)
        {
            if (!TutorialManager.Instance.IsInProgress(TutorialManager.TutorialIDs.Balls, TutorialManager.TutorialGroupIDs.GroupTutoritalteVel))
            {
                ReadyLabel.SetActive(true);
            }
            _gameManager.AvatarController.InputActivated = false;
            _gameManager.TimedCallbackService.AddNewTimedCallback(HideReadyLabel, 2.0f, true, false);
        }
    }

    /// <summary>
    /// Clears the rewind and teleport flags, restores input and unpauses the timer. All of this is
    /// skipped when ReadyLabel is unassigned.
    /// </summary>
    public void HideReadyLabel()
    {
        if (ReadyLabel)
        {
            ReadyLabel.SetActive(false);
            RewindActivated = false;
            TeleportActivated = false;
            _gameManager.AvatarController.InputActivated = true;
            _gameManager.UIManager.Timer.Paused = false;
        }
    }

    /// <summary>
    /// The energy drink button is shown when not wiped out and hidden otherwise. A wipeout outside
    /// TakeTwo always offers rewind; teleport also appears once the count at the current checkpoint
    /// reaches TimesWipedOutBeforeShowingButton. With a threshold of 3, the first and second
    /// wipeouts show rewind only and the third adds teleport; a new checkpoint restarts the count
    /// at 1.
    /// </summary>
    public void OnWipedOut(bool isWipedOut)
    {
        SetButtonVisble(eButtons.EnergyDrink, !isWipedOut);
        if (isWipedOut && !TakeTwoActivated)
        {
            Checkpoint checkpoint = CheckpointManager.Instance.GetLastCheckpoint();
            if (_lastCheckpointWipedOut != checkpoint)
            {
                _lastCheckpointWipedOut = checkpoint;
                _nbTimesWipedOutAtCurrentCheckPoint = 1;
            }
            else
            {
                ++_nbTimesWipedOutAtCurrentCheckPoint;
            }

            SetButtonVisble(eButtons.Rewind, true);
            if (_nbTimesWipedOutAtCurrentCheckPoint >= TeleportItemTemplate.TimesWipedOutBeforeShowingButton)
            {
                SetButtonVisble(eButtons.Teleport, true);
            }
        }
        else
        {
            // A wipeout during TakeTwo, or recovering from one, hides both buttons and clears the
            // TakeTwo flag.
            SetButtonVisble(eButtons.Teleport, false);
            SetButtonVisble(eButtons.Rewind, false);
            TakeTwoActivated = false;
        }
    }

    /// <summary>
    /// Marks the course as ended before hiding the energy drink, so SetButtonVisble and
    /// IsButtonVisible both treat it as unavailable from then on.
    /// </summary>
    private void OnCourseEnded()
    {
        _courseEnded = true;
        SetButtonVisble(eButtons.EnergyDrink, false);
    }

    /// <summary>
    /// Only cancels the countdown: a tick already queued then returns early, so the offer no longer
    /// runs out into the eliminated screen, while the TakeTwo button itself is left as it is.
    /// </summary>
    private void OnCourseOfTheDayOutOfTime()
    {
        if ( _gameManager )
        {
            _countDownMode = false;
            _gameManager.TimedCallbackService.RemoveTimedCallback( UpdateCountDown );
        }
    }

    /// <summary>
    /// Passes the last subcheckpoint's position, 1.0f and the cloned trail system to
    /// RewindTrailVFX.Start; Update then advances it each frame.
    /// </summary>
    public void PlayRewindTrailVFX()
    {
        if((CheckpointManager.Instance != null)
            && (CheckpointManager.Instance != null)
            && (_rewindTrailSystem != null))
        {
            _rewindTrailSystem.Start(CheckpointManager.Instance.GetLastSubcheckpoint().transform.position,
                1.0f,_trailRewindVFX);
        }
    }

    /// <summary>
    /// Plays the reappear and spawn clones 0.1 units above the avatar's position and makes the
    /// avatar visible again. Only the reappear clone is null-checked.
    /// </summary>
    public void PlayRewindSpawnVFX()
    {
        if( (_gameManager != null)
            && (_gameManager.AvatarController != null)
            && (_reappearRewindVFX != null))
        {
            Vector3 vfxPosition = _gameManager.AvatarController.CachedTransform.position + new Vector3(0.0f, 0.1f, 0.0f);

            _reappearRewindVFX.transform.position = vfxPosition;
            _reappearRewindVFX.gameObject.SetActive( true );
            _reappearRewindVFX.Play();

            _spawnRewindVFX.transform.position = vfxPosition;
            _spawnRewindVFX.gameObject.SetActive( true );
            _spawnRewindVFX.Play();

            _gameManager.AvatarController.SetVisible(true);
        }
    }

    /// <summary>
    /// Reuses the single teleport clone 0.1 units above the avatar, so calling it again restarts
    /// any effect still playing.
    /// </summary>
    public void PlayTeleportSpawnVFX()
    {
        if ((_gameManager != null)
            && (_gameManager.AvatarController != null)
            && (_reappearTeleportVFX != null))
        {
            _reappearTeleportVFX.transform.position = _gameManager.AvatarController.CachedTransform.position + new Vector3(0.0f, 0.1f, 0.0f);
            _reappearTeleportVFX.gameObject.SetActive( true );
            _reappearTeleportVFX.Play();
        }
    }
    /// <summary>
    /// Plays the same teleport clone as PlayTeleportSpawnVFX, so the two effects cannot run at the
    /// same time.
    /// </summary>
    public void PlayGiveBackTimeTakeTwoVFX()
    {
        if ((_gameManager != null)
            && (_gameManager.AvatarController != null)
            && (_reappearTeleportVFX != null))
        {
            _reappearTeleportVFX.transform.position = _gameManager.AvatarController.CachedTransform.position + new Vector3(0.0f, 0.1f, 0.0f);
            _reappearTeleportVFX.gameObject.SetActive( true );
            _reappearTeleportVFX.Play();
        }
    }

    /// <summary>
    /// The skip button appears only when requested and the wipeout wait is positive. For example, a
    /// 3-second wait shows it, while the -1 set after a rewind or teleport keeps it hidden.
    /// </summary>
    public void SetCameraSkippable(bool isSkippable)
    {
        if (SkipCameraButton != null)
        {
            SkipCameraButton.SetActive(isSkippable ? (_gameManager.AvatarController.AvatarControllerData.WipeOutTimeToWait > 0f) : false);
        }
    }

    /// <summary>
    /// Passes the negative of the remaining wait to Timer.AddTime, so a 3-second wait gives
    /// AddTime(-3 s), then sets the wait to -1 so the same wait cannot be applied twice.
    /// </summary>
    public void SkipWipeoutCameraAnimation()
    {
        if (GameManager.Instance.AvatarController.AvatarControllerData.WipeOutTimeToWait > 0f)
        {
            GameManager.Instance.UIManager.Timer.AddTime(TimeSpan.FromSeconds(0) - TimeSpan.FromSeconds(GameManager.Instance.AvatarController.AvatarControllerData.WipeOutTimeToWait));
            GameManager.Instance.AvatarController.AvatarControllerData.WipeOutTimeToWait = -1f;
        }
        SetCameraSkippable(false);
    }
}
