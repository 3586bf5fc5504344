/*
 * Base for main-menu popups. It adds one popup component wired to three button handlers and a
 * text-fetch delegate. The component gets its texts through FetchPopupInfoDelegateMethod, which
 * fills each string from an overridable getter. By default there is no title, description or
 * alternate label, the Yes/No labels are localized, and the buttons do nothing.
 */
using UnityEngine;
using System;

using static GameContextSystem;
using GameFlowSystem;

public class BaseMainMenuPopupContext : Context 
{
	/// <summary>
	/// Fills all five popup strings by reference in a single call.
	/// </summary>
	public delegate void FetchPopupInfoDelegate( ref string title, ref string description, ref string yesBtn, ref string noBtn, ref string altBtn);

    public BaseMainMenuPopupContext(Domain domain, bool isTutorial = false) 
    : base(domain) 
	{
		Add(new MainMenuPopUpComponent(new System.EventHandler(OnYesPressed), new System.EventHandler(OnNoPressed), new System.EventHandler(OnAlternatePressed), new FetchPopupInfoDelegate(FetchPopupInfoDelegateMethod), isTutorial));
    }

	/// <summary>
	/// Each getter runs on every fetch, so a subclass can look up fresh data or cache state there.
	/// </summary>
	public void FetchPopupInfoDelegateMethod( ref string title, ref string description, ref string yesBtn, ref string noBtn, ref string altBtn)
	{
		title = GetTitle();
		description = GetDescription();
		yesBtn = GetYesBtn();
		noBtn = GetNoBtn();
		altBtn = GetAlternateBtn();
	}

    protected virtual void OnYesPressed( object sender, EventArgs e)
    {
		
	}

    protected virtual void OnNoPressed( object sender, EventArgs e)
    {
		
	}

    protected virtual void OnAlternatePressed( object sender, EventArgs e)
    {
		
	}

	protected virtual string GetTitle()
	{
		return null;
	}

	protected virtual string GetDescription()
	{
		return null;
	}

	protected virtual string GetYesBtn()
	{
		return Localization.Get("Global_Yes");
	}

	protected virtual string GetNoBtn()
	{
		return Localization.Get("Global_No");
	}

	protected virtual string GetAlternateBtn()
	{
		return null;
	}
}
