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
		Add<TutorialBanner>(uiRoot, "TutorialBanner");

		GameObject root = Obj("MenuManager", null);
		MenuManager mm = root.AddComponent<MenuManager>();
		GameObject mainMenu = Menu<MainMenu>(root, "MainMenu").gameObject;
		foreach (string button in new[] { "Play", "Compete", "CourseCreator", "Options", "Information", "Store", "CourseOfTheDay", "Facebook" })
			Button<UISprite>(mainMenu, "Btn" + button, "On" + button + "Pressed");
		mm.MainMenu = mainMenu;
		mm.MainMenuPopUp = Popup(root, "MainMenuPopUp");
		mm.TutorialPopup = Popup(root, "TutorialPopup");

		OptionsMenu options = Menu<OptionsMenu>(root, "OptionsMenu");
		options.RestoreConfirmationPopup = Add<RestorePurchaseConfirm>(options.gameObject, "RestoreConfirmationPopup").gameObject;
		options.RestoreResultPopup = Add<RestoreNotify>(options.gameObject, "RestoreResultPopup").gameObject;
		mm.OptionsMenu = options.gameObject;

		mm.InformationMenu = Menu<InformationMenu>(root, "InformationMenu").gameObject;
		mm.LegalMenu = Menu<LegalMenu>(root, "LegalMenu").gameObject;
		mm.Store = BuildStore(root);

		CharacterUpgradeMenu upgrade = Menu<CharacterUpgradeMenu>(root, "CharacterUpgradeMenu");
		upgrade.CharacterUpgradeList = new List<CharacterUpgrade>();
		for (int i = 1; i <= 3; i++)
			upgrade.CharacterUpgradeList.Add((CharacterUpgrade)Prices(Add<CharacterUpgrade>(upgrade.gameObject, "CharacterUpgrade" + i)));
		mm.CharacterUpgradeMenu = upgrade.gameObject;

		mm.EpisodeSelectMenu = BuildEpisodeSelect(root);
		mm.CharacterSelectMenu = BuildCharacterSelect(root);

		SeasonCompletedPopup season = Menu<SeasonCompletedPopup>(root, "SeasonCompletedPopup");
		season.Chests = new List<ChestButtonComponent>();
		for (int i = 0; i < 3; i++)
		{
			season.Chests.Add(Add<ChestButtonComponent>(season.gameObject, "Chest" + (i + 1)));
			season.Chests[i].ChestID = i;
		}
		mm.SeasonCompletedPopup = season.gameObject;

		CourseOfTheDayMenu cotd = Menu<CourseOfTheDayMenu>(root, "CourseOfTheDayMenu");
		cotd.Rankings = Ranking(cotd.gameObject);
		mm.CourseOfTheDayMenu = cotd.gameObject;
		CourseOfTheDayResultMenu result = Menu<CourseOfTheDayResultMenu>(root, "CourseOfTheDayResult");
		result.Rankings = Ranking(result.gameObject);
		mm.CourseOfTheDayResult = result.gameObject;

		mm.CompeteMenu = Menu<CompeteMenu>(root, "CompeteMenu").gameObject;
		mm.CourseCreatorMenu = Menu<CourseCreatorMenu>(root, "CourseCreatorMenu").gameObject;
		mm.CourseMenu = Menu<CourseMenu>(root, "CourseMenu").gameObject;
		GameObject themes = Menu<CourseThemeSelectMenu>(root, "CourseThemeSelectMenu").gameObject;
		foreach (CourseGeneratorManager.Theme theme in Enum.GetValues(typeof(CourseGeneratorManager.Theme)))
			Button<ThemeButtonComponent>(themes, "Theme" + theme, "OnThemePressed").Theme = theme;
		mm.CourseThemeSelectMenu = themes;
		GameObject layouts = Menu<CourseLayoutSelectMenu>(root, "CourseLayoutSelectMenu").gameObject;
		foreach (CourseGeneratorManager.CourseLength length in Enum.GetValues(typeof(CourseGeneratorManager.CourseLength)))
			Button<LayoutButtonComponent>(layouts, "Layout" + length, "OnLayoutPressed").CourseLength = length;
		mm.CourseLayoutSelectMenu = layouts;
		mm.CourseDeletePopup = Menu<CourseDeletePopup>(root, "CourseDeletePopup").gameObject;
	}

	/// <summary>
	/// A yes/no/alternate popup. Each button label sits on its button (a sprite the component hides
	/// with the label's parent), and the button's UIButtonMessage calls the popup's handler.
	/// </summary>
	private static GameObject Popup(GameObject root, string name)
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
	/// The CourseEditor scene's popups manager: the buy popup and the four yes/no popups, inactive
	/// until their context shows them.
	/// </summary>
	public static void BuildCourseEditorPopups()
	{
		GameObject root = Obj("CourseEditorPopupsManager", null);
		CourseEditorPopupsManager pm = root.AddComponent<CourseEditorPopupsManager>();
		pm.BuyPopup = Menu<CourseEditorBuyPopup>(root, "BuyPopup").gameObject;
		pm.QuitPopup = Menu<CourseEditorPopup>(root, "QuitPopup").gameObject;
		pm.ReadyPopup = Menu<CourseEditorPopup>(root, "ReadyPopup").gameObject;
		pm.SavePopup = Menu<CourseEditorPopup>(root, "SavePopup").gameObject;
		pm.SharePopup = Menu<CourseEditorPopup>(root, "SharePopup").gameObject;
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
		es.AvatarEnergy = Add<EnergySystemUI>(es.gameObject, "AvatarEnergy");
		TutorialButton(es.AvatarEnergy.gameObject, "BtnRefill", es.AvatarEnergy.gameObject, "OnRefillClicked", "refill_energy");
		es.Rankings = Ranking(es.gameObject);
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
		GameObject buy = TutorialButton(cs.gameObject, "BtnBuyCharacter", cs.gameObject, "OnBuyCharacterPressed", "BuyCharButton");
		Add<UILabel>(buy, "Label");
		Set(cs, "BtnBuyCharacter", buy);
		Set(cs, "BtnContinue", TutorialButton(cs.gameObject, "BtnContinue", cs.gameObject, "OnContinuePressed", "SelectCharButton"));
		TutorialButton(cs.gameObject, "BtnNext", cs.gameObject, "OnNextPressed", "NextCharButton");
		Set(cs, "CharacterUpgradeButton", Add<BoxCollider>(cs.gameObject, "CharacterUpgradeButton").gameObject);
		var costumes = new List<CostumeButtonComponent>();
		for (int i = 1; i <= 3; i++)
			costumes.Add(Add<CostumeButtonComponent>(cs.gameObject, "CostumeButton" + i));
		Set(cs, "CostumeButtons", costumes);
		return cs.gameObject;
	}

	/// <summary>
	/// The store with one item prefab per StoreItem.ItemType, in enum order, each carrying its
	/// UIStoreItem kind and a UIDragScrollView.
	/// </summary>
	private static GameObject BuildStore(GameObject root)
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
		store.RestoreConfirm = Add<RestorePurchaseConfirm>(store.gameObject, "RestoreConfirm").gameObject;
		store.RestoreResult = Add<RestoreNotify>(store.gameObject, "RestoreResult").gameObject;
		store.UltimatePackPopup = Add<UltimatePackPopup>(store.gameObject, "UltimatePackPopup").gameObject;
		store.ScrollView = ScrollView(store.gameObject, "ScrollView");
		return store.gameObject;
	}

	/// <summary>
	/// Gives a store item its three price buttons (and an upgrade entry its state objects).
	/// </summary>
	private static UIStoreItem Prices(UIStoreItem item)
	{
		item.HardCurrencyText = PriceButton(item, "BtnHardCurrency", "ItemClickedHardCurrency");
		item.SoftCurrencyText = PriceButton(item, "BtnSoftCurrency", "ItemClickedSoftCurrency");
		item.RealCurrencyText = PriceButton(item, "BtnRealCurrency", "ItemClickedRealMoney");
		if (item is CharacterUpgrade)
			Upgrade((CharacterUpgrade)item);
		return item;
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
	/// A rankings widget with the parts its code reads components from.
	/// </summary>
	private static RankingUI Ranking(GameObject parent)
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

	private static void Upgrade(CharacterUpgrade upgrade)
	{
		upgrade.CurrentState = new CharacterUpgrade.EnableComponent();
		upgrade.CurrentState.DisabledComponent = Obj("DisabledComponent", upgrade.gameObject);
		upgrade.CurrentState.BuyButton = Add<BoxCollider>(upgrade.gameObject, "BuyButton").gameObject;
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
	private static T Menu<T>(GameObject parent, string name) where T : Component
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

	private static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	private static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Sets a serialized field, public or private, as the scene file would.
	/// </summary>
	private static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
