/*
 * Drives the episode map. Enter makes the current course (the next one to play when none is
 * chosen) the selection, shows the season pages around it, the selected character, its level and
 * energy, and the total stars, then starts the episode-map tutorials; back from a season's last
 * course, finished for the first time, it opens the season-end chests. A course press selects that
 * course; Continue plays it when the character has the energy for it (tutorial courses are free)
 * and opens the not-enough-energy popup otherwise. The other buttons lead to character select, the
 * stores' currency tabs, the stargate unlock popup and the starter pack popup; back returns to the
 * main menu. A stargate purchase refreshes the pages.
 */
using GameFlowSystem;
using System;
using UnityEngine;

public class EpisodeSelectMenuComponent : BaseMenuComponent<EpisodeSelectMenu>
{
    public EpisodeSelectMenuComponent() : base(new ContextComponent.ActionTaskCount(0, 0, 2, 1, 1, 1), ContextRunScope.eRunWhenActive) {}

    /// <summary>
    /// Uid 0 runs the base menu setup, uid 1 fills the map; any other uid throws.
    /// </summary>
    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        switch (aActionTaskUid)
        {
            case 0: return base.Enter(aActionTaskUid);
            case 1:
                GameManager.Instance.CurrentMode = GameManager.GameMode.Gameplay;
                GameManager.Instance.CurrentScreen = GameManager.ScreenName.EpisodeSelect;
                if (CourseGeneratorManager.Instance.CurrentCourseData == null)
                    CourseGeneratorManager.Instance.CurrentCourseData = GameProgressManager.Instance.GetNextCourseProgress();
                ShowSeasons(CourseGeneratorManager.Instance.CurrentCourseData.Season);
                _menu.ResetScrollableCameraPosition();
                _menu.SetSelectedCourseLabels();
                SetCharacterLabels();
                if (_menu.Rankings != null)
                    _menu.Rankings.ShowRanking();
                if (GameProgressManager.Instance.SeasonCompleted > 0)
                {
                    GameProgressManager.Instance.SeasonCompleted = 0;
                    UnityService<GameFlowService>.Instance.RequestTransition((uint)GameContextSystem.ContextGroupUid.SeasonEnd, (uint)EndSeasonContextGroup.ContextUid.SeasonCompleted);
                }
                return Domain.DoneTaskHandle;
            default: throw new InvalidOperationException("Invalid action task uid");
        }
    }

    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        GameManager.Instance.CurrentScreen = GameManager.ScreenName.Unknown;
        return base.Leave(aActionTaskUid);
    }

    /// <summary>
    /// Back goes to the top screen again and the labels are refreshed, since a popup or the store
    /// may have changed currency, energy or the character.
    /// </summary>
    protected override TaskHandle Focus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Register(OnBackPressed);
        GameManager.Instance.CurrentScreen = GameManager.ScreenName.EpisodeSelect;
        SetCharacterLabels();
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Unfocus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        return Domain.DoneTaskHandle;
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
        _menu.CharacterPressed += OnCharacterPressed;
        _menu.EpisodePressed += OnEpisodePressed;
        _menu.BuySoftCurrencyPressed += OnBuySoftCurrencyPressed;
        _menu.BuyHardCurrencyPressed += OnBuyHardCurrencyPressed;
        _menu.CoursePressed += OnCoursePressed;
        _menu.ContinuePressed += OnContinuePressed;
        _menu.StarterPackPressed += OnStarterPackPressed;
        InAppPurchasesManager.Instance.OnPurchaseSucceeded += OnPurchaseSucceeded;

        // Each call is skipped while another group runs or once the group is complete, so the
        // first visits show the character-change steps first and the next-level steps after them.
        TutorialManager.Instance.StartGroupTutorial(TutorialManager.TutorialGroupIDs.GroupEpisodeSelect_CharacterChange, true);
        TutorialManager.Instance.StartGroupTutorial(TutorialManager.TutorialGroupIDs.GroupEpisodeSelect_NextLevelAndSkill, true);
        if (!HasEnergyForCourse())
            TutorialManager.Instance.StartGroupTutorial(TutorialManager.TutorialGroupIDs.GroupRefillEnergy, true);
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;
        _menu.CharacterPressed -= OnCharacterPressed;
        _menu.EpisodePressed -= OnEpisodePressed;
        _menu.BuySoftCurrencyPressed -= OnBuySoftCurrencyPressed;
        _menu.BuyHardCurrencyPressed -= OnBuyHardCurrencyPressed;
        _menu.CoursePressed -= OnCoursePressed;
        _menu.ContinuePressed -= OnContinuePressed;
        _menu.StarterPackPressed -= OnStarterPackPressed;
        InAppPurchasesManager.Instance.OnPurchaseSucceeded -= OnPurchaseSucceeded;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.EpisodeSelectMenu;
    }

    /// <summary>
    /// Shows three consecutive seasons with the given one among them, kept within 1 and
    /// MaxSeasons; assigning Season makes each page check its lock state and buttons.
    /// </summary>
    private void ShowSeasons(int season)
    {
        int bottom = Mathf.Max(1, Mathf.Min(season - 1, SeasonsManager.MaxSeasons - 2));
        _menu.BottomSeason.Season = bottom;
        _menu.MiddleSeason.Season = bottom + 1;
        _menu.TopSeason.Season = bottom + 2;
    }

    private void RefreshSeasons()
    {
        _menu.BottomSeason.CheckIfUnlocked();
        _menu.MiddleSeason.CheckIfUnlocked();
        _menu.TopSeason.CheckIfUnlocked();
    }

    private void SetCharacterLabels()
    {
        CharacterData avatar = GameManager.Instance.SelectedAvatar;

        if (_menu.AvatarEnergy != null)
            _menu.AvatarEnergy.SetCurrentAvatar(avatar.ReferenceName, true);

        if (_menu.LblCharacterLevel != null)
        {
            SkillSetManager.SkillAttributes skills = SkillSetManager.Instance.GetSkillsAttributes(avatar.ReferenceName);
            if (skills != null)
                _menu.LblCharacterLevel.text = skills.AvatarLevel.ToString();
        }

        if (_menu.LblTotalStars != null)
            _menu.LblTotalStars.text = GameProgressManager.Instance.GetTotalStarsCount().ToString();

        // The portrait is the selected costume's store icon, as on the course of the day screen.
        StoreItem item = CatalogManager.Instance.GetInGameMoneyItem(GameManager.Instance.SelectedCostume.StoreId);
        if (item != null && _menu.CharacterSprite != null)
        {
            _menu.CharacterSprite.spriteName = item.IconSpriteName;
            _menu.CharacterSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Tutorial courses cost no energy; any other course needs the per-course cost.
    /// </summary>
    private bool HasEnergyForCourse()
    {
        CourseData course = CourseGeneratorManager.Instance.CurrentCourseData;
        if (course != null && course.IsTutoritalteVel())
            return true;

        return SkillSetManager.Instance.HasEnoughEnergy(GameManager.Instance.SelectedAvatar.ReferenceName, GameManager.Instance.EnergySystem.GetCostPerCourse());
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        if (_menu.IsInputsBlocked())
            return;
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
    }

    private void OnCharacterPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CharacterSelectMenu);
    }

    /// <summary>
    /// The stargate of a locked season: offers to unlock the next season.
    /// </summary>
    private void OnEpisodePressed(object sender, EventArgs e)
    {
        if (_menu.IsInputsBlocked())
            return;
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.EpisodeSelect_StargateUnlock);
    }

    private void OnBuySoftCurrencyPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store_BuySoftCurrency);
    }

    private void OnBuyHardCurrencyPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store_BuyHardCurrency);
    }

    /// <summary>
    /// The sender is the pressed course button (or an object carrying it); its course becomes the
    /// current course, and the pages redraw the selection.
    /// </summary>
    private void OnCoursePressed(object sender, EventArgs e)
    {
        GameObject button = sender as GameObject;
        if (button == null && sender is Component)
            button = ((Component)sender).gameObject;
        CourseButtonComponent course = button != null ? button.GetComponent<CourseButtonComponent>() : null;
        if (course == null || _menu.IsInputsBlocked())
            return;

        _menu.SelectedCourseButton = course;
        CourseGeneratorManager.Instance.CurrentCourseData = new CourseData(course.Season, course.Episode, course.CourseNumber);
        RefreshSeasons();

        if (_menu.Rankings != null)
            _menu.Rankings.ShowRanking();
    }

    /// <summary>
    /// Plays the selected course: the energy is charged (not on tutorial courses), the course is
    /// loaded and gameplay is entered. Without enough energy the not-enough-energy popup opens.
    /// </summary>
    private void OnContinuePressed(object sender, EventArgs e)
    {
        CourseData course = CourseGeneratorManager.Instance.CurrentCourseData;
        if (course == null || _menu.IsInputsBlocked())
            return;

        if (!HasEnergyForCourse())
        {
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NotEnoughEnergyPopup);
            return;
        }

        GameManager gameManager = GameManager.Instance;
        if (!course.IsTutoritalteVel())
            SkillSetManager.Instance.AdjustEnergyFor(gameManager.SelectedAvatar.ReferenceName, -gameManager.EnergySystem.GetCostPerCourse());

        gameManager.CourseInProgress = true;
        gameManager.CurrentMode = GameManager.GameMode.Gameplay;
        CoursesManager.Instance.LoadCourse(course.Season, course.Episode, course.CourseNumber);
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.Gameplay);
    }

    private void OnStarterPackPressed(object sender, EventArgs e)
    {
        NGUITools.SetActive(_menu.StarterPackPopup, true);
    }

    /// <summary>
    /// A bought stargate unlocks the next season: the map picks the new next course and redraws.
    /// </summary>
    private void OnPurchaseSucceeded(PurchaseReceipt receipt)
    {
        if (receipt != null && receipt.ItemId == CatalogManager.STARGATE_UNLOCK_ITEM_ID)
            _menu.OnStargateUnlocked();
    }
}
