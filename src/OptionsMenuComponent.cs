/*
 * Options popup shared by the main menu and gameplay, with _isInGame choosing which UI object is
 * used and where back leads. Each toggle flips a UserPreferencesManager value and then has the
 * audio manager or avatar controller apply it. Back is wired both to the on-screen button and to
 * the Android back key.
 */
using GameFlowSystem;
using System;
using UnityEngine;

public class OptionsMenuComponent : BaseMenuComponent<OptionsMenu>
{
    private bool _isInGame;

    public OptionsMenuComponent(bool isInGame)
    {
        _isInGame = isInGame;
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
        _menu.SFXToggled += OnSFXToggled;
        _menu.MusicToggled += OnMusicToggled;
        _menu.ControlsChanged += OnControlsChanged;
        _menu.ControlSchemeChanged += OnControlSchemeChanged;
        _menu.FacebookPressed += OnFacebookPressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;
        _menu.SFXToggled -= OnSFXToggled;
        _menu.MusicToggled -= OnMusicToggled;
        _menu.ControlsChanged -= OnControlsChanged;
        _menu.ControlSchemeChanged -= OnControlSchemeChanged;
        _menu.FacebookPressed -= OnFacebookPressed;
    }

    protected override GameObject GetWrapperObject()
    {
        if (_isInGame)
            return GameManager.Instance.UIManager.OptionsMenu.gameObject;
        return MenuManager.Instance.OptionsMenu;
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        // In game, back returns to the pause popup; from the main menu it ends the popup group,
        // closing options.
        if (_isInGame)
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.PauseMenu);
        else
            UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
    }

    private void OnSFXToggled(object sender, EventArgs e)
    {
        // The preference is flipped first, so the audio manager's setup call reads the new value.
        UserPreferencesManager.Instance.SFXEnabled = !UserPreferencesManager.Instance.SFXEnabled;
        SellariaAudioManager.Instance.SetupSfxtEnabledState();
    }

    private void OnMusicToggled(object sender, EventArgs e)
    {
        UserPreferencesManager.Instance.MusicEnabled = !UserPreferencesManager.Instance.MusicEnabled;
        SellariaAudioManager.Instance.SetupMusicEnabledState();
    }

    private void OnControlsChanged(object sender, EventArgs e)
    {
        // Right-handed becomes left-handed, and any other value becomes right-handed.
        AvatarController.TouchZoneHandedness handedness = UserPreferencesManager.Instance.TouchZoneHandedness == AvatarController.TouchZoneHandedness.RightHanded ?
            AvatarController.TouchZoneHandedness.LeftHanded : AvatarController.TouchZoneHandedness.RightHanded;

        UserPreferencesManager.Instance.TouchZoneHandedness = handedness;
        // Touch zones are rebuilt only while an avatar controller exists; otherwise only the
        // stored preference changes.
        if (GameManager.Instance.AvatarController != null)
        {
            GameManager.Instance.AvatarController.InitTouchZones();
        }
    }

    private void OnControlSchemeChanged(object sender, EventArgs e)
    {
        // Flips between swipe and non-swipe controls, rebuilding touch zones under the same
        // condition as handedness.
        UserPreferencesManager.Instance.UsingSwipeControls = !UserPreferencesManager.Instance.UsingSwipeControls;
        if (GameManager.Instance.AvatarController != null)
        {
            GameManager.Instance.AvatarController.InitTouchZones();
        }
    }

    private void OnFacebookPressed(object sender, EventArgs e)
    {
		DemonwareManager dwm = DemonwareManager.Instance;
		// With no social connection, the NoConnection popup opens. When connected, Facebook init
		// is requested only if its status is ready; otherwise the press does nothing.
		if (GameManager.IsConnectedToSocial == false)
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
		else if (dwm.IsFacebookStatusReady)
            FacebookManager.Instance.CallFBInit(true);
    }

    private void OnProfilePictureDownloaded(int aIndexFriend, Texture2D aPicture)
    {
        _menu.profilePicture = aPicture;
        _menu.SetupUI();
    }
}
