/*
 * Store screen used from both the menu and gameplay. While bound, it turns off multi-touch on the
 * UI camera and restores the saved setting on unbind. While entered or focused, it marks the
 * current screen as the store. Leave clears that mark and the currency label's shop request, then
 * refreshes the fly-by menu.
 */
using GameFlowSystem;
using System;
using UnityEngine;

public class StoreComponent : BaseMenuComponent<StoreMenu>
{
    private StoreContext.Subcontext _subcontext;
    /// <summary>
    /// _hasCameraMode records that a setting was saved, so UnbindButtons restores only what
    /// BindButtons changed; _oldCameraMode holds that saved value.
    /// </summary>
    private bool _hasCameraMode = false;
    private bool _oldCameraMode = false;

    public StoreComponent(StoreContext.Subcontext subcontext) : base(new ContextComponent.ActionTaskCount(0, 0, 1, 1, 1, 1), ContextRunScope.eRunWhenEntering)
    {
        _subcontext = subcontext;
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
        // Reset on every bind, so state saved by an earlier bind is not reused.
        _hasCameraMode = false;
        _oldCameraMode = false;
        MonoBehaviour uiHook = HookManager.Instance.GetHook("HookUICam");
        if (uiHook != null)
        {
            UICamera uiCam = uiHook.GetComponent<UICamera>();
            if (uiCam != null && _hasCameraMode == false)
            {
                _oldCameraMode = uiCam.allowMultiTouch;
                uiCam.allowMultiTouch = false;
                _hasCameraMode = true;
            }
        }
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;

        if (_hasCameraMode == true)
        {
            _hasCameraMode = false;
            MonoBehaviour uiHook = HookManager.Instance.GetHook("HookUICam");
            if (uiHook != null)
            {
                UICamera uiCam = uiHook.GetComponent<UICamera>();
                if (uiCam != null)
                {
                    uiCam.allowMultiTouch = _oldCameraMode;
                }
            }
        }
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        // Store item data and the subcontext are set on every entry, and entry always finishes
        // immediately.
        base.Enter(aActionTaskUid);

        GameManager.Instance.CurrentScreen = GameManager.ScreenName.Store;
        _menu.SetStoreItemsData();
        _menu.Subcontext = _subcontext;

        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        GameManager.Instance.CurrentScreen = GameManager.ScreenName.Unknown;
        CurrencyLabel.RequestShop = false;

        // Both UIManager and its fly-by menu are null-checked, since either may be absent outside
        // gameplay.
        if (GameManager.Instance.UIManager != null && GameManager.Instance.UIManager.FlyByMenu != null)
        {
            GameManager.Instance.UIManager.FlyByMenu.RefreshFromStore();
        }

        return base.Leave(aActionTaskUid);
    }

    protected override TaskHandle Focus(uint aActionTaskUid)
    {
        GameManager.Instance.CurrentScreen = GameManager.ScreenName.Store;

        _menu.SetupUI();

        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Unfocus(uint aActionTaskUid)
    {
        GameManager.Instance.CurrentScreen = GameManager.ScreenName.Unknown;
        return Domain.DoneTaskHandle;
    }

    protected override GameObject GetWrapperObject()
    {
        // Without a MenuManager, the gameplay UIManager's store popup is used; null is returned
        // when neither exists.
        if (!MenuManager.Instance)
        {
            if (GameManager.Instance.UIManager)
                return GameManager.Instance.UIManager.StorePopup;
            return null;
        }

        return MenuManager.Instance.Store;
    }

    /// <summary>
    /// Both the on-screen back button and the Android back key end the store context.
    /// </summary>
    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreContextEnd();
    }
}
