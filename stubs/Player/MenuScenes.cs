/*
 * Not part of the game: the scene builders for the menu side, standing in for the Menu_Main scene
 * and for the popups of the CourseEditor scene. They create the root objects with the game's menu
 * components and set by hand the references that must carry a particular component (a GameObject
 * field whose code reads a component from it, a list the code indexes, a prefab the code clones).
 * Everything else is left null for Host.FillSerializedFields. The menus start inactive, as the
 * menu loader hides them all anyway and each context component shows its own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class MenuScenes
{
	/// <summary>
	/// Menu_Main: the UI root with camera and tutorial hand/banner, and the MenuManager holding one
	/// child per menu, named like its field.
	/// </summary>
	public static void BuildMenuMain()
	{
		GameObject uiRoot = Obj("UI Root", null);
		GameObject camera = Obj("Camera", uiRoot);
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		Add<TutorialHand>(uiRoot, "TutorialHand");
		Banner(uiRoot);

		GameObject root = Obj("MenuManager", null);
		MenuManager mm = root.AddComponent<MenuManager>();
		GameObject mainMenu = Menu<MainMenu>(root, "MainMenu").gameObject;
		foreach (string button in new[] { "Play", "Compete", "CourseCreator", "Options", "Information", "Store", "CourseOfTheDay", "Facebook" })
			Button<UISprite>(mainMenu, "Btn" + button, "On" + button + "Pressed");
		DailyRewardScreen reward = Add<DailyRewardScreen>(mainMenu, "DailyReward");
		Button<UISprite>(reward.gameObject, "BtnClose", "OnDailyRewardClose");
		mainMenu.GetComponent<MainMenu>().DailyReward = reward;
		mm.MainMenu = mainMenu;
		mm.MainMenuPopUp = Popup(root, "MainMenuPopUp");
		mm.TutorialPopup = Popup(root, "TutorialPopup");

		OptionsMenu options = Options(root);
		options.BtnSFX = Button<UISprite>(options.gameObject, "BtnSFX", "OnSFXToggled").gameObject;
		options.BtnMusic = Button<UISprite>(options.gameObject, "BtnMusic", "OnMusicToggled").gameObject;
		Button<UISprite>(options.gameObject, "BtnControls", "OnControlsChanged");
		Button<UISprite>(options.gameObject, "BtnControlScheme", "OnControlSchemeChanged");
		Button<UISprite>(options.gameObject, "BtnFacebook", "OnFacebookPressed");
		Button<UISprite>(options.gameObject, "BtnBack", "OnBackPressed");
		mm.OptionsMenu = options.gameObject;

		InformationMenu information = Menu<InformationMenu>(root, "InformationMenu");
		foreach (string button in new[] { "Back", "ReplayTutorial", "SocialPlatform", "Trophies", "Credits", "Legal" })
			Button<UISprite>(information.gameObject, "Btn" + button, "On" + button + "Pressed");
		// The link button: its address is the Localization value of its key.
		Set(Button<UrlButtonComponent>(information.gameObject, "BtnWebsite", "OnUrlPressed"), "_resourceName", "UI_InformationMenu_Website_Url");
		information.CreditsMenu = BuildCredits(information.gameObject);
		mm.InformationMenu = information.gameObject;
		LegalMenu legal = Menu<LegalMenu>(root, "LegalMenu");
		legal.ScrollBox = ScrollView(legal.gameObject, "ScrollBox");
		legal.TextPage = new UILabel[3];
		for (int i = 0; i < legal.TextPage.Length; i++)
			legal.TextPage[i] = Add<UILabel>(legal.ScrollBox.gameObject, "Page" + (i + 1));
		Button<UISprite>(legal.gameObject, "BtnPrevious", "PreviousPage");
		Button<UISprite>(legal.gameObject, "BtnNext", "NextPage");
		Button<UISprite>(legal.gameObject, "BtnBack", "ReturnToMenu");
		mm.LegalMenu = legal.gameObject;
		mm.Store = BuildStore(root);

		CharacterUpgradeMenu upgrade = Menu<CharacterUpgradeMenu>(root, "CharacterUpgradeMenu");
		upgrade.CharacterUpgradeList = new List<CharacterUpgrade>();
		for (int i = 1; i <= 3; i++)
			upgrade.CharacterUpgradeList.Add((CharacterUpgrade)Prices(Add<CharacterUpgrade>(upgrade.gameObject, "CharacterUpgrade" + i)));
		Button<UISprite>(upgrade.gameObject, "BtnClose", "OnClosePressed");
		mm.CharacterUpgradeMenu = upgrade.gameObject;

		mm.EpisodeSelectMenu = BuildEpisodeSelect(root);
		mm.CharacterSelectMenu = BuildCharacterSelect(root);

		SeasonCompletedPopup season = Menu<SeasonCompletedPopup>(root, "SeasonCompletedPopup");
		season.Chests = new List<ChestButtonComponent>();
		for (int i = 0; i < 3; i++)
		{
			// The tap is the chest's open button, which the chest switches off once chosen or revealed.
			season.Chests.Add(Add<ChestButtonComponent>(season.gameObject, "Chest" + (i + 1)));
			season.Chests[i].OpenButton = Button<UISprite>(season.Chests[i].gameObject, "OpenButton", "OnChestPressed").gameObject;
			season.Chests[i].OpenButton.GetComponent<UIButtonMessage>().target = season.gameObject;
			season.Chests[i].ChestID = i;
			// The three reward groups a chest shows: costume, currency and consumable.
			season.Chests[i].SingleRewardItem = new ChestButtonComponent.SingleReward[3];
			for (int r = 0; r < 3; r++)
			{
				GameObject group = Obj("Reward" + (r + 1), season.Chests[i].gameObject);
				season.Chests[i].SingleRewardItem[r] = new ChestButtonComponent.SingleReward
				{
					MainGroup = group, ValueLabel = Add<UILabel>(group, "Value"), CoinIconGroup = Obj("Coin", group),
					BallsyIconGroup = Obj("Ballsy", group), BoostIconGroup = Obj("Boost", group),
					BoostIcon = Add<UISprite>(group, "BoostIcon"), MainIcon = Add<UISprite>(group, "MainIcon")
				};
			}
		}
		mm.SeasonCompletedPopup = season.gameObject;

		CourseOfTheDayMenu cotd = Menu<CourseOfTheDayMenu>(root, "CourseOfTheDayMenu");
		cotd.Rankings = Ranking(cotd.gameObject);
		cotd.Buttons = Array.ConvertAll(new[] { "Back", "Play", "Character", "Yesterday" },
			button => Button<BoxCollider>(cotd.gameObject, "Btn" + button, "On" + button + "Pressed").gameObject);
		cotd.BtnYesterdaysResult = cotd.Buttons[3];
		cotd.StarsRanking = Stars(cotd.gameObject);
		// The retry price shows once today's course was played; the countdown runs on its label.
		cotd.LblRetry = Add<UILabel>(cotd.gameObject, "LblRetry");
		cotd.ObjectsToHideWhenNotPlayed = new[] { cotd.LblRetry.gameObject };
		Add<UILabel>(cotd.gameObject, "LblTimeLeft").gameObject.AddComponent<TimeRemainingComponent>();
		mm.CourseOfTheDayMenu = cotd.gameObject;
		CourseOfTheDayResultMenu result = Menu<CourseOfTheDayResultMenu>(root, "CourseOfTheDayResult");
		result.Rankings = Ranking(result.gameObject);
		foreach (string button in new[] { "Back", "Continue", "Todays" })
			Button<UISprite>(result.gameObject, "Btn" + button, "On" + button + "Pressed");
		result.WorldStarsRanking = Stars(result.gameObject);
		// The winner's and the two challengers' rows.
		result.FriendsRank = new PlayerLevelSelectEntry[3];
		for (int i = 0; i < 3; i++)
			result.FriendsRank[i] = Add<PlayerLevelSelectEntry>(result.gameObject, "FriendsRank" + (i + 1));
		mm.CourseOfTheDayResult = result.gameObject;

		mm.CompeteMenu = Buttons(Menu<CompeteMenu>(root, "CompeteMenu"), "InviteFriends", "Leaderboard", "Back");
		mm.CourseCreatorMenu = Buttons(Menu<CourseCreatorMenu>(root, "CourseCreatorMenu"), "Back", "PlayFriendsLevel", "Course");
		mm.CourseMenu = Buttons(Menu<CourseMenu>(root, "CourseMenu"), "Play", "Edit", "Share", "Back", "Delete");
		GameObject themes = Menu<CourseThemeSelectMenu>(root, "CourseThemeSelectMenu").gameObject;
		foreach (CourseGeneratorManager.Theme theme in Enum.GetValues(typeof(CourseGeneratorManager.Theme)))
			Button<ThemeButtonComponent>(themes, "Theme" + theme, "OnThemePressed").Theme = theme;
		mm.CourseThemeSelectMenu = themes;
		GameObject layouts = Menu<CourseLayoutSelectMenu>(root, "CourseLayoutSelectMenu").gameObject;
		foreach (CourseGeneratorManager.CourseLength length in Enum.GetValues(typeof(CourseGeneratorManager.CourseLength)))
			Button<LayoutButtonComponent>(layouts, "Layout" + length, "OnLayoutPressed").CourseLength = length;
		mm.CourseLayoutSelectMenu = layouts;
		mm.CourseDeletePopup = Buttons(Menu<CourseDeletePopup>(root, "CourseDeletePopup"), "Yes", "No");
	}

	/// <summary>
	/// The options menu, inactive until its context shows it, with its restore flow and its no-connection popup
	/// (whose Back hides it), both closed until the code opens them.
	/// </summary>
	internal static OptionsMenu Options(GameObject root)
	{
		OptionsMenu options = Menu<OptionsMenu>(root, "OptionsMenu");
		Restore(options, "ShowConfirmationPurchasePopup", "RestoreConfirmationPopup", "RestoreResultPopup");
		options.NoConnectionPopup = Obj("NoConnectionPopup", options.gameObject);
		Button<UISprite>(options.NoConnectionPopup, "BtnBack", "HideNoConnectionPopup").GetComponent<UIButtonMessage>().target = options.gameObject;
		options.NoConnectionPopup.SetActive(false);
		return options;
	}

	/// <summary>
	/// A menu's restore button calling its handler, and the two restore popups, closed until opened, set on the menu's
	/// fields of those names: the confirmation, whose Yes calls the menu's OnRetrieveCompletedTransactionsClicked and
	/// No closes it, and the result, whose Back closes it.
	/// </summary>
	private static void Restore(Component menu, string handler, string confirmField, string resultField)
	{
		Button<UISprite>(menu.gameObject, "BtnRestore", handler);
		GameObject confirm = Add<RestorePurchaseConfirm>(menu.gameObject, confirmField).gameObject;
		Button<UISprite>(confirm, "BtnYes", "OnRetrieveCompletedTransactionsClicked").GetComponent<UIButtonMessage>().target = menu.gameObject;
		Button<UISprite>(confirm, "BtnNo", "OnNoPressed");
		GameObject result = Add<RestoreNotify>(menu.gameObject, resultField).gameObject;
		Button<UISprite>(result, "BtnBack", "OnBackPressed");
		confirm.SetActive(false);
		result.SetActive(false);
		Set(menu, confirmField, confirm);
		Set(menu, resultField, result);
	}

	/// <summary>
	/// The tutorial banner: a bottom and a top group, each holding its title and description, so
	/// that hiding a group hides its texts.
	/// </summary>
	public static TutorialBanner Banner(GameObject parent)
	{
		TutorialBanner banner = Add<TutorialBanner>(parent, "TutorialBanner");
		banner.GroupVisibility = Obj("GroupVisibility", banner.gameObject);
		banner.Title = Add<UILabel>(banner.GroupVisibility, "Title");
		banner.Description = Add<UILabel>(banner.GroupVisibility, "Description");
		banner.GroupVisibilityTop = Obj("GroupVisibilityTop", banner.gameObject);
		banner.TitleTop = Add<UILabel>(banner.GroupVisibilityTop, "TitleTop");
		banner.DescriptionTop = Add<UILabel>(banner.GroupVisibilityTop, "DescriptionTop");
		return banner;
	}

	/// <summary>
	/// The credits panel, closed until its button opens it: the list that the script fills from the
	/// row prefabs (each a label) and a grid lays out top-down, the anchor above the view that the
	/// end marker passes before the list starts over, and the back button.
	/// </summary>
	private static GameObject BuildCredits(GameObject parent)
	{
		GameObject panel = Obj("CreditsMenu", parent);
		panel.SetActive(false);
		CreditsScript credits = panel.AddComponent<CreditsScript>();
		credits.CreditsText = Obj("CreditsText", panel);
		UIGrid list = credits.CreditsText.AddComponent<UIGrid>();
		list.arrangement = UIGrid.Arrangement.Vertical;
		list.cellHeight = 0.08f;
		credits.TopAnchor = Obj("TopAnchor", panel);
		credits.TopAnchor.transform.localPosition = new Vector3(0f, 1f, 0f);
		credits.Credits_Company_Title = Prefab("Credits_Company_Title", typeof(UILabel));
		credits.Credits_Section_Title = Prefab("Credits_Section_Title", typeof(UILabel));
		credits.Credits_Title = Prefab("Credits_Title", typeof(UILabel));
		credits.Credits_Person = Prefab("Credits_Person", typeof(UILabel));
		credits.HitchHiker = Prefab("HitchHiker");
		Button<UISprite>(panel, "BtnBack", "OnBackButtonPressed");
		return panel;
	}

	/// <summary>
	/// A yes/no/alternate popup. Each button label sits on its button (a sprite the component hides
	/// with the label's parent), and the button's UIButtonMessage calls the popup's handler.
	/// </summary>
	internal static GameObject Popup(GameObject root, string name)
	{
		MainMenuPopUp popup = Menu<MainMenuPopUp>(root, name);
		popup.YesButtonLabel = PopupButton(popup, "BtnYes", "OnYesPressed");
		popup.NoButtonLabel = PopupButton(popup, "BtnNo", "OnNoPressed");
		popup.AlternateButtonLabel = PopupButton(popup, "BtnAlternate", "OnAlternatePressed");
		return popup.gameObject;
	}

	private static UILabel PopupButton(MainMenuPopUp popup, string name, string handler)
	{
		return Add<UILabel>(Button<UISprite>(popup.gameObject, name, handler).gameObject, "Label");
	}

	/// <summary>
	/// A button under a menu carrying the given component, whose UIButtonMessage sends the handler
	/// to the menu with the button as sender.
	/// </summary>
	private static T Button<T>(GameObject menu, string name, string handler) where T : Component
	{
		T button = Add<T>(menu, name);
		UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
		message.target = menu;
		message.functionName = handler;
		return button;
	}

	/// <summary>
	/// Gives a menu the buttons "Btn" + name, each calling the menu's "On" + name + "Pressed".
	/// </summary>
	private static GameObject Buttons(Component menu, params string[] names)
	{
		foreach (string name in names)
			Button<UISprite>(menu.gameObject, "Btn" + name, "On" + name + "Pressed");
		return menu.gameObject;
	}

	/// <summary>
	/// The CourseEditor scene's popups manager: the buy popup and the four yes/no popups, inactive
	/// until their context shows them.
	/// </summary>
	public static void BuildCourseEditorPopups()
	{
		GameObject root = Obj("CourseEditorPopupsManager", null);
		CourseEditorPopupsManager pm = root.AddComponent<CourseEditorPopupsManager>();
		pm.BuyPopup = Buttons(Menu<CourseEditorBuyPopup>(root, "BuyPopup"), "Yes", "No");
		pm.QuitPopup = Buttons(Menu<CourseEditorPopup>(root, "QuitPopup"), "Yes", "No");
		pm.ReadyPopup = Buttons(Menu<CourseEditorPopup>(root, "ReadyPopup"), "Yes", "No");
		pm.SavePopup = Buttons(Menu<CourseEditorPopup>(root, "SavePopup"), "Yes", "No");
		pm.SharePopup = Buttons(Menu<CourseEditorPopup>(root, "SharePopup"), "Yes", "No");
	}

	/// <summary>
	/// Three season pages 10 units apart, each with three episodes of three course buttons whose
	/// UIButtonMessage calls the menu's OnCoursePressed.
	/// </summary>
	private static GameObject BuildEpisodeSelect(GameObject root)
	{
		EpisodeSelectMenu es = Menu<EpisodeSelectMenu>(root, "EpisodeSelectMenu");
		es.BottomSeason = Season(es, "BottomSeason", 0f);
		es.MiddleSeason = Season(es, "MiddleSeason", 10f);
		es.TopSeason = Season(es, "TopSeason", 20f);
		// The tutorial's highlighted buttons and the camera it narrows, found by their keys.
		TutorialButton(es.gameObject, "BtnCharacter", es.gameObject, "OnCharacterPressed", "CharSelectButton");
		TutorialButton(es.BottomSeason.Episodes[0].Courses[1].gameObject, null, null, null, "Level2SelectButton");
		es.DraggableCamera = Add<UIDraggableCamera>(es.gameObject, "DraggableCamera");
		es.DraggableCamera.gameObject.AddComponent<Camera>();
		es.DraggableCamera.gameObject.AddComponent<UICamera>();
		es.DraggableCamera.gameObject.AddComponent<TutorialItem>().Key = "ScrollCamera";
		es.AvatarEnergy = Energy(es.gameObject, "AvatarEnergy");
		TutorialButton(es.AvatarEnergy.gameObject, "BtnRefill", es.AvatarEnergy.gameObject, "OnRefillClicked", "refill_energy");
		es.Rankings = Ranking(es.gameObject);
		// The starter-pack button opens its popup, closed until then: the pack's store entry, which its handler
		// fills, and a close button.
		es.StarterPackBtn = Button<UISprite>(es.gameObject, "BtnStarterPack", "OnStarterPackPressed").gameObject;
		es.StarterPackPopup = Obj("StarterPackPopup", es.gameObject);
		es.StarterPackPopup.AddComponent<StarterPackPopupHandler>().StarterPackObject = Prices(Add<UIStoreItem>(es.StarterPackPopup, "StarterPack"));
		Button<UISprite>(es.StarterPackPopup, "BtnClose", "OnCloseStarterPackPopup").GetComponent<UIButtonMessage>().target = es.gameObject;
		es.StarterPackPopup.SetActive(false);
		es.PlayerLevelSelectEntryPrefab = Filled(Prefab("PlayerLevelSelectEntry", typeof(PlayerLevelSelectEntry)));
		return es.gameObject;
	}

	private static SeasonComponent Season(EpisodeSelectMenu menu, string name, float y)
	{
		SeasonComponent season = Add<SeasonComponent>(menu.gameObject, name);
		season.transform.localPosition = new Vector3(0f, y, 0f);
		season.Episodes = new List<EpisodeComponent>();
		for (int e = 1; e <= 3; e++)
		{
			EpisodeComponent episode = Add<EpisodeComponent>(season.gameObject, "Episode" + e);
			episode.Episode = e;
			episode.Courses = new List<CourseButtonComponent>();
			for (int c = 1; c <= 3; c++)
			{
				CourseButtonComponent course = Button<CourseButtonComponent>(episode.gameObject, "Course" + c, "OnCoursePressed");
				course.gameObject.GetComponent<UIButtonMessage>().target = menu.gameObject;
				course.CourseNumber = c;
				course.transform.localPosition = new Vector3(0f, (e - 1) * 3 + c, 0f);
				episode.Courses.Add(course);
			}
			season.Episodes.Add(episode);
		}
		return season;
	}

	private static GameObject BuildCharacterSelect(GameObject root)
	{
		CharacterSelectMenu cs = Menu<CharacterSelectMenu>(root, "CharacterSelectMenu");
		Set(cs, "CharacterButtonPrefab", Filled(Prefab("CharacterButton", typeof(CharacterButtonComponent), typeof(UIDragScrollView))));
		cs.CharacterScrollView = ScrollView(cs.gameObject, "CharacterScrollView");
		// The carousel: a grid inside the scroll view, which its UICenterOnChild centres on a button.
		GameObject grid = Obj("CharacterGrid", cs.CharacterScrollView.gameObject);
		Set(cs, "CharacterGrid", grid.AddComponent<UIGrid>());
		cs.CenterOnChildItem = grid.AddComponent<UICenterOnChild>();
		Button<UISprite>(cs.gameObject, "BtnPrevious", "OnPreviousPressed");
		Button<UISprite>(cs.gameObject, "BtnBack", "OnBackPressed");
		GameObject buy = TutorialButton(cs.gameObject, "BtnBuyCharacter", cs.gameObject, "OnBuyCharacterPressed", "BuyCharButton");
		Add<UILabel>(buy, "Label");
		Set(cs, "BtnBuyCharacter", buy);
		Set(cs, "BtnContinue", TutorialButton(cs.gameObject, "BtnContinue", cs.gameObject, "OnContinuePressed", "SelectCharButton"));
		TutorialButton(cs.gameObject, "BtnNext", cs.gameObject, "OnNextPressed", "NextCharButton");
		Set(cs, "CharacterUpgradeButton", Button<BoxCollider>(cs.gameObject, "CharacterUpgradeButton", "OnLevelUpPressed").gameObject);
		cs.Energy = Energy(cs.gameObject, "Energy");
		// One bar per skill: its sprite is widened by the skill's level, switched off at level 0.
		var skills = new List<SkillProgressBar>();
		foreach (SkillSet.SkillNames skill in Enum.GetValues(typeof(SkillSet.SkillNames)))
		{
			SkillProgressBar bar = Add<SkillProgressBar>(cs.gameObject, "Skill" + skill);
			bar.SkillName = skill;
			bar.Sprite = Add<UISprite>(bar.gameObject, "Sprite");
			skills.Add(bar);
		}
		Set(cs, "SkillProgressBars", skills);
		// A costume button selects on a tap; its price label sits on its buy button.
		var costumes = new List<CostumeButtonComponent>();
		for (int i = 1; i <= 3; i++)
		{
			CostumeButtonComponent costume = Add<CostumeButtonComponent>(cs.gameObject, "CostumeButton" + i);
			Set(costume, "_lblPrice", Add<UILabel>(Button<UISprite>(costume.gameObject, "BtnBuy", "OnBuyPressed").gameObject, "Label"));
			costumes.Add(costume);
		}
		Set(cs, "CostumeButtons", costumes);
		return cs.gameObject;
	}

	/// <summary>
	/// The store with one item prefab per StoreItem.ItemType, in enum order, each carrying its
	/// UIStoreItem kind and a UIDragScrollView.
	/// </summary>
	internal static GameObject BuildStore(GameObject root)
	{
		StoreMenu store = Menu<StoreMenu>(root, "Store");
		Type[] kinds = { typeof(HardCurrency), typeof(Character), typeof(CharacterCostume), typeof(CharacterUpgrade),
			typeof(CrateDoubler), typeof(Consumable), typeof(SoftCurrency), typeof(CoinDoubler), typeof(UIStoreItem),
			typeof(UIStoreItem), typeof(UIStoreItem), typeof(UIStoreItem), typeof(UIStoreItem) };
		store.StoreItemGameObject = new List<GameObject>();
		for (int i = 0; i < kinds.Length; i++)
		{
			string type = ((StoreItem.ItemType)i).ToString();
			GameObject prefab = Prefab("StoreItem" + type, kinds[i], typeof(UIDragScrollView));
			UIStoreItem item = prefab.GetComponent<UIStoreItem>();
			if (item.HardCurrencyText == null)
				Prices(item);
			Host.FillSerializedFields(prefab);
			store.StoreItemGameObject.Add(prefab);
		}
		store.TodaysSpecialStoreItemGameObject = Add<TodaysSpecial>(store.gameObject, "TodaysSpecialStoreItemGameObject").gameObject;
		// The tab, back and restore buttons, and the restore and ultimate-pack popups (closed until opened) with theirs.
		foreach (string tab in new[] { "Consumables", "SpecialItems", "Characters", "SoftCurrency", "HardCurrency" })
			Set(store, "Btn" + tab, Button<UISprite>(store.gameObject, "Btn" + tab, "On" + tab + "Pressed").gameObject);
		Button<UISprite>(store.gameObject, "BtnBack", "OnBackPressed");
		Restore(store, "SetRestoreConfirmActive", "RestoreConfirm", "RestoreResult");
		store.UltimatePackPopup = Add<UltimatePackPopup>(store.gameObject, "UltimatePackPopup").gameObject;
		Button<UISprite>(store.UltimatePackPopup, "BtnBuy", "Buy");
		Button<UISprite>(store.UltimatePackPopup, "BtnClose", "ClosePopup");
		store.UltimatePackPopup.SetActive(false);
		store.ScrollView = ScrollView(store.gameObject, "ScrollView");
		store.HardCurrencyLabel = Add<CurrencyLabel>(store.gameObject, "HardCurrencyLabel");
		store.HardCurrencyLabel.IsHardCurrency = true;
		return store.gameObject;
	}

	/// <summary>
	/// Gives a store item its three price buttons, its sale badge (the label's parent, which the
	/// item hides and shows), its three crossed regular-price areas, each holding a label and
	/// hidden until a sale shows it, its hidden loading overlay (and an upgrade entry its state objects).
	/// </summary>
	private static UIStoreItem Prices(UIStoreItem item)
	{
		item.HardCurrencyText = PriceButton(item, "BtnHardCurrency", "ItemClickedHardCurrency");
		item.SoftCurrencyText = PriceButton(item, "BtnSoftCurrency", "ItemClickedSoftCurrency");
		item.RealCurrencyText = PriceButton(item, "BtnRealCurrency", "ItemClickedRealMoney");
		item.ButtonTextSale = Add<UILabel>(Obj("SaleBadge", item.gameObject), "ButtonTextSale");
		item.HardCurrencySaleRegularPrice = RegularPrice(item, "HardCurrencySaleRegularPrice");
		item.SoftCurrencySaleRegularPrice = RegularPrice(item, "SoftCurrencySaleRegularPrice");
		item.RealCurrencySaleRegularPrice = RegularPrice(item, "RealCurrencySaleRegularPrice");
		item.LoadingStoreOverlay = Obj("LoadingStoreOverlay", item.gameObject);
		item.LoadingStoreOverlay.SetActive(false);
		if (item is CharacterUpgrade)
			Upgrade((CharacterUpgrade)item);
		return item;
	}

	private static GameObject RegularPrice(UIStoreItem item, string name)
	{
		GameObject area = Obj(name, item.gameObject);
		Add<UILabel>(area, "Label");
		area.SetActive(false);
		return area;
	}

	/// <summary>
	/// A price button of a store item: its label sits on the button, whose UIButtonMessage calls
	/// the item's click handler for that currency.
	/// </summary>
	private static UILabel PriceButton(UIStoreItem item, string name, string handler)
	{
		return Add<UILabel>(Button<UISprite>(item.gameObject, name, handler).gameObject, "Label");
	}

	/// <summary>
	/// Three rating stars, each showing its "_star" child when full and its "_alternateStar" child
	/// when empty.
	/// </summary>
	private static StarRanking[] Stars(GameObject parent)
	{
		StarRanking[] stars = new StarRanking[3];
		for (int i = 0; i < 3; i++)
		{
			stars[i] = Add<StarRanking>(parent, "Star" + (i + 1));
			stars[i].IsUsingAlternateSprite = true;
		}
		return stars;
	}

	/// <summary>
	/// A rankings widget with the parts its code reads components from.
	/// </summary>
	internal static RankingUI Ranking(GameObject parent)
	{
		RankingUI ranking = Add<RankingUI>(parent, "Rankings");
		GameObject grid = Obj("_facebookFriendsUIGrid", ranking.gameObject);
		Set(ranking, "_facebookFriendsUIGrid", grid.AddComponent<UIGrid>());
		grid.AddComponent<UICenterOnChild>();
		Set(ranking, "_facebookFriendsScrollViewGO", ScrollView(ranking.gameObject, "_facebookFriendsScrollViewGO").gameObject);
		GameObject notAvailable = Obj("_serviceNotAvailableGO", ranking.gameObject);
		Add<UILabel>(notAvailable, "Label");
		Set(ranking, "_serviceNotAvailableGO", notAvailable);
		Set(ranking, "_playerTimeEntryPrefab", Filled(Prefab("PlayerTimeEntry", typeof(PlayerTimeEntry))));
		return ranking;
	}

	/// <summary>
	/// A button the tutorial can highlight under its key: UIButton and collider, and (with a name)
	/// a new child whose UIButtonMessage sends the handler to the target; without a name the
	/// given object itself becomes the button.
	/// </summary>
	private static GameObject TutorialButton(GameObject parent, string name, GameObject target, string handler, string key)
	{
		GameObject button = parent;
		if (name != null)
		{
			button = Button<UISprite>(parent, name, handler).gameObject;
			button.GetComponent<UIButtonMessage>().target = target;
		}
		button.AddComponent<UIButton>();
		if (button.GetComponent<BoxCollider>() == null)
			button.AddComponent<BoxCollider>();
		button.AddComponent<TutorialItem>().Key = key;
		return button;
	}

	/// <summary>
	/// An energy bar: its green part (a course affordable) shown and its yellow part hidden, as the
	/// bar only swaps the two when the energy crosses a course's cost.
	/// </summary>
	private static EnergySystemUI Energy(GameObject parent, string name)
	{
		EnergySystemUI energy = Add<EnergySystemUI>(parent, name);
		energy.EnergyGreen = Obj("EnergyGreen", energy.gameObject);
		energy.EnergyYellow = Obj("EnergyYellow", energy.gameObject);
		energy.EnergyYellow.SetActive(false);
		return energy;
	}

	private static void Upgrade(CharacterUpgrade upgrade)
	{
		upgrade.CurrentState = new CharacterUpgrade.EnableComponent();
		upgrade.CurrentState.DisabledComponent = Obj("DisabledComponent", upgrade.gameObject);
		upgrade.CurrentState.BuyButton = upgrade.HardCurrencyText.transform.parent.gameObject;
		upgrade.CurrentState.BuyButton.AddComponent<BoxCollider>();
	}

	private static UIScrollView ScrollView(GameObject parent, string name)
	{
		UIScrollView view = Add<UIScrollView>(parent, name);
		view.gameObject.AddComponent<UIPanel>();
		return view;
	}

	/// <summary>
	/// A menu object: a child carrying the menu component, inactive until its context shows it.
	/// </summary>
	internal static T Menu<T>(GameObject parent, string name) where T : Component
	{
		T menu = Add<T>(parent, name);
		menu.gameObject.SetActive(false);
		return menu;
	}

	/// <summary>
	/// A prefab (an asset object, not in the scene) with the given components, for the code to
	/// clone; the scene fill does not reach assets, so callers fill it once it is set up.
	/// </summary>
	private static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = (GameObject)Resources.Load("MenuPrefabs/" + name, typeof(GameObject));
		foreach (Type type in components)
			if (prefab.GetComponent(type) == null)
				prefab.AddComponent(type);
		return prefab;
	}

	private static GameObject Filled(GameObject prefab)
	{
		Host.FillSerializedFields(prefab);
		return prefab;
	}

	internal static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	internal static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Sets a serialized field, public or private, as the scene file would.
	/// </summary>
	internal static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
