/*
 * Not part of the game: the scene builders for a course, standing in for the LoadingScreen, Decor
 * and gameplay ("Environment") scenes, and for the CourseEditor scene. They create the root objects
 * with the game's components and set by hand the references that must carry a particular component,
 * sit at a particular place in the hierarchy, or start inactive; everything else is left null for
 * Host.FillSerializedFields.
 * The course's chunks are not part of the scene: CourseGeneratorManager builds them into it at run time.
 *
 * The avatar carries two bone sets: the joint_* chain that AvatarController and HitAnimationBehavior
 * find by path, and humanoid-named bones (Hips, Spine, Head, arms, legs) that the Animator maps for
 * RagdollHelper. Hips sits two levels under the avatar, on the Avatar layer with a collider, as the
 * end trigger expects ("trigger <trigger> Avatar/joint_Char/Hips").
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static MenuScenes;

public static class GameplayScenes
{
	/// <summary>
	/// LoadingScreen: the LoadingScreen stages and the loading tip under the UI camera.
	/// </summary>
	public static void BuildLoadingScreen()
	{
		Obj("LoadingScreen", null).AddComponent<LoadingScreen>();
		GameObject camera = UICamera(Obj("UI Root", null));
		GameObject tip = Obj("Tip", camera);
		tip.AddComponent<LoadingScreenUI>().ToolTipLabel = tip.AddComponent<UILabel>();
	}

	/// <summary>
	/// Decor (loaded additively): the "_Environment" root the loading screen keeps, with a
	/// foliage effect among its placeholder children.
	/// </summary>
	public static void BuildDecor()
	{
		GameObject environment = Obj("_Environment", null);
		Obj("Background", environment);
		Obj("Foliage", environment).AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// Environment: the gameplay UI with its menus, the ghost and the avatar.
	/// </summary>
	public static void BuildEnvironment()
	{
		BuildGameplayUI();
		Obj("Ghost", null).AddComponent<GhostComponent>();
		BuildAvatar();
	}

	/// <summary>
	/// CourseEditor: the editor's popups (as the menu builder makes them) and the CourseEditor
	/// object the editor's context waits for.
	/// </summary>
	public static void BuildCourseEditor()
	{
		MenuScenes.BuildCourseEditorPopups();
		Obj("CourseEditor", null).AddComponent<CourseEditor>();
	}

	private static void BuildGameplayUI()
	{
		GameObject root = Obj("UIGameplay", null);
		GameplayUI ui = root.AddComponent<GameplayUI>();
		UICamera(root);
		Add<TutorialHand>(root, "TutorialHand");
		MenuScenes.Banner(root);

		HUDControls hud = Add<HUDControls>(root, "HUD");
		hud.JumpButton = Button(hud.gameObject, "JumpButton");
		hud.SlideButton = Button(hud.gameObject, "SlideButton");
		ui.HUD = hud.gameObject;
		ui.Currency = Obj("Currency", root);
		ui.Timer = Add<TimerComponent>(root, "Timer");
		ui.RingsLabel = Add<UILabel>(root, "RingsLabel");
		ui.LevelUpBanner = Obj("LevelUpBanner", root);
		ui.LevelUpCoinsLabel = Add<UILabel>(ui.LevelUpBanner, "Coins");

		// The objective panel is the containers' parent, which the menu hides and shows.
		FlyByMenu flyBy = Add<FlyByMenu>(root, "FlyByMenu");
		GameObject objectives = Obj("Objectives", flyBy.gameObject);
		flyBy.FirstObjectiveContainer = Obj("FirstObjectiveContainer", objectives);
		flyBy.SecondObjectiveContainer = Obj("SecondObjectiveContainer", objectives);
		flyBy.SkipButton = Button(flyBy.gameObject, "SkipButton");
		ui.FlyByMenu = flyBy;

		PauseMenu pause = Menu<PauseMenu>(root, "PauseMenu");
		pause.ConfirmPopup = Menu<PauseMenuConfirmationPopupData>(pause.gameObject, "ConfirmPopup");
		ui.PauseMenu = pause;
		ui.OptionsMenu = Options(root);

		// One store object: the store context shows it, and it is what "store open" tests.
		ui.StorePopup = BuildStore(root);
		ui.Store = ui.StorePopup;
		ui.MenuPopup = Popup(root, "MenuPopup");
		ui.TutorialPopup = Popup(root, "TutorialPopup");
		ui.TutorialConsumablePopup = Menu<TutorialConsumablePopup>(root, "TutorialConsumablePopup");
		ui.EliminatedScreen = Menu<EliminatedScreenMenu>(root, "EliminatedScreen");

		GamePlayTutorialUI hints = Add<GamePlayTutorialUI>(root, "TutorialUI");
		hints.run = Add<TutorialUIReverser>(hints.gameObject, "run").gameObject;
		hints.jump = Add<TutorialUIReverser>(hints.gameObject, "jump").gameObject;
		hints.slide = Add<TutorialUIReverser>(hints.gameObject, "slide").gameObject;
		hints.airControl = Add<TutorialUIReverser>(hints.gameObject, "airControl").gameObject;
		ui.TutorialUI = hints.gameObject.AddComponent<TutorialUI>();

		ui.TallyScreen = BuildTally(root);
		BuildConsumableUI(root);
	}

	/// <summary>
	/// The tally screen: three stars and the bonus labels carry the tweens it plays (each star's and
	/// the level-up row's tell the tally when they end), and its rankings are built like the menus' ones.
	/// </summary>
	private static TallyScreenMenu BuildTally(GameObject root)
	{
		TallyScreenMenu tally = Menu<TallyScreenMenu>(root, "TallyScreen");
		GameObject stars = Obj("StarGroup", tally.gameObject);
		UITweener[] resultStars = new UITweener[3];
		for (int i = 0; i < 3; i++)
			resultStars[i] = Tween<TweenScale>(stars, "Star" + (i + 1), tally.ResultStarAnimationDone);
		Set(tally, "StarGroup", stars);
		Set(tally, "EndResultStars", resultStars);
		GameObject beat = Obj("BeatOpponentContainer", tally.gameObject);
		beat.AddComponent<TweenScale>();
		Set(tally, "BeatOpponentContainer", beat);
		UILabel reward = Add<UILabel>(tally.gameObject, "RewardsStarsSoftCurrency");
		reward.gameObject.AddComponent<TweenScale>();
		Set(tally, "RewardsStarsSoftCurrency", reward);
		Set(tally, "RankingUI", Ranking(tally.gameObject));
		// The level-up row slides in with the level and skill it shows, and back out.
		UITweener levelUp = Tween<TweenPosition>(tally.gameObject, "LevelUpRow", tally.LevelUpTweenPositionAnimationDone);
		Set(tally, "LevelLabel", Add<UILabel>(levelUp.gameObject, "LevelLabel"));
		Set(tally, "SkillDescriptionLabel", Add<UILabel>(levelUp.gameObject, "SkillDescriptionLabel"));
		Set(tally, "LevelUpPositionAnimations", new List<UITweener> { levelUp });
		GameObject restartPopup = Obj("ConfirmationRestartPopup", tally.gameObject);
		restartPopup.SetActive(false);
		Set(tally, "ConfirmationRestartPopup", restartPopup);
		return tally;
	}

	/// <summary>
	/// The power-up bar: its effects are particle systems (the step effect is pooled), its gift
	/// popup holds three items; only the energy drink button shows at the start.
	/// </summary>
	private static void BuildConsumableUI(GameObject root)
	{
		ConsumableUI consumables = Add<ConsumableUI>(root, "ConsumableUI");
		GameObject step = Prefab("StepGroundSpeedBoostVFX", typeof(ParticleSystem), typeof(PooledGameObject));
		consumables.StepGroundSpeedBoostVFX = step;
		consumables.ActivateSpeedBoostVFX = Prefab("ActivateSpeedBoostVFX", typeof(ParticleSystem));
		consumables.TrailSpeedBoostVFX = Prefab("TrailSpeedBoostVFX", typeof(ParticleSystem));
		consumables.WeakerTrailSpeedBoostVFX = Prefab("WeakerTrailSpeedBoostVFX", typeof(ParticleSystem));
		consumables.ReappearRewindVFX = Prefab("ReappearRewindVFX", typeof(ParticleSystem));
		consumables.SpawnRewindVFX = Prefab("SpawnRewindVFX", typeof(ParticleSystem));
		consumables.TrailRewindVFX = Prefab("TrailRewindVFX", typeof(ParticleSystem));
		consumables.GiveBackTimeTakeTwoVFX = Prefab("GiveBackTimeTakeTwoVFX", typeof(ParticleSystem));
		consumables.ReappearTeleportVFX = Prefab("ReappearTeleportVFX", typeof(ParticleSystem));
		// The boosts' tuning is the catalog's: the items the store sells (src/Data/CatalogDataContainer.json).
		consumables.EnergyDrinkItemTemplate = CatalogItem<PurchasedItemEnergyDrink>("consumable.energydrink");
		consumables.RewindItemTemplate = CatalogItem<PurchasedItemRewind>("consumable.rewind");
		consumables.TeleportItemTemplate = CatalogItem<PurchasedItemTeleport>("consumable.Teleport");
		consumables.TakeTwoItemTemplate = CatalogItem<PurchasedItemTakeTwo>("consumable.taketwo");
		GiftItemPopup gift = Menu<GiftItemPopup>(consumables.gameObject, "GiftItemPopup");
		gift.Item1 = GiftSlot(gift, "Item1");
		gift.Item2 = GiftSlot(gift, "Item2");
		gift.Item3 = GiftSlot(gift, "Item3");
		consumables.GiftItemPopup = gift;
		consumables.ReadyLabel = Obj("ReadyLabel", consumables.gameObject);
		consumables.ReadyLabel.SetActive(false);
		// Rewind and teleport wait for a wipeout, TakeTwo and its label for the clock to run out.
		consumables.RewindButton = Hidden(consumables.gameObject, "RewindButton");
		consumables.TeleportButton = Hidden(consumables.gameObject, "TeleportButton");
		consumables.TakeTwoButton = Hidden(consumables.gameObject, "TakeTwoButton");
		// The group that shows TakeTwo's price when none is owned holds the label the price is written into.
		consumables.TakeTwoCostGroup = Obj("TakeTwoCostGroup", consumables.TakeTwoButton);
		consumables.TakeTwoCostLbl = Add<UILabel>(consumables.TakeTwoCostGroup, "TakeTwoCostLbl");
		consumables.OutOfTimeLabel = Hidden(consumables.gameObject, "OutOfTimeLabel");
	}

	/// <summary>
	/// A slot of the gift popup, whose claimed look stays hidden until it is tapped.
	/// </summary>
	private static GiftItemUI GiftSlot(GiftItemPopup popup, string name)
	{
		GiftItemUI slot = Add<GiftItemUI>(popup.gameObject, name);
		slot.ClaimedGift = Hidden(slot.gameObject, "ClaimedGift");
		return slot;
	}

	/// <summary>
	/// The purchased item of an in-game catalog entry, which carries its tuning.
	/// </summary>
	private static T CatalogItem<T>(string itemId) where T : PurchasedItem
	{
		return CatalogManager.Instance.GetInGameMoneyItem(itemId).PackItems[0].Item.GetComponent<T>();
	}

	/// <summary>
	/// The avatar standing at the start of the course, with its physics body, animator, ragdoll
	/// and hit behaviours and both bone sets.
	/// </summary>
	private static void BuildAvatar()
	{
		GameObject avatar = Obj("Avatar", null);
		avatar.tag = "Player";
		avatar.layer = LayerMask.NameToLayer("Avatar");
		avatar.transform.position = new Vector3(4f, 2f, 0f);
		avatar.transform.rotation = Quaternion.Euler(0f, 90f, 0f);

		GameObject joints = Obj("joint_Char", avatar);
		GameObject pelvis = Obj("joint_Pelvis", joints);
		Chain(pelvis, "joint_HipLT", "joint_KneeLT", "joint_FootLT", "joint_ToeLT");
		Chain(pelvis, "joint_HipRT", "joint_KneeRT", "joint_FootRT", "joint_ToeRT");
		GameObject torsoC = Chain(pelvis, "joint_TorsoB", "joint_TorsoC");
		Chain(torsoC, "joint_Neck", "joint_Head", "joint_Helmet");
		Chain(torsoC, "joint_ShoulderLT", "joint_ElbowLT", "joint_HandLT");
		Chain(torsoC, "joint_ShoulderRT", "joint_ElbowRT", "joint_HandRT");

		GameObject hips = Bone("Hips", joints, 0.9f);
		GameObject spine = Bone("Spine", hips, 0.4f);
		Bone("Head", spine, 0.5f);
		Bone("LeftLowerArm", Bone("LeftUpperArm", spine, 0.3f), -0.3f);
		Bone("RightLowerArm", Bone("RightUpperArm", spine, 0.3f), -0.3f);
		Bone("LeftFoot", Bone("LeftLowerLeg", Bone("LeftUpperLeg", hips, -0.1f), -0.4f), -0.35f);
		Bone("RightFoot", Bone("RightLowerLeg", Bone("RightUpperLeg", hips, -0.1f), -0.4f), -0.35f);
		Obj("Body", avatar).AddComponent<SkinnedMeshRenderer>();

		avatar.AddComponent<Rigidbody>().isKinematic = true;
		CapsuleCollider capsule = avatar.AddComponent<CapsuleCollider>();
		capsule.height = 1.7f;
		capsule.radius = 0.3f;
		capsule.center = new Vector3(0f, 0.81f, 0f);
		avatar.AddComponent<Animator>();
		avatar.AddComponent<RagdollHelper>();
		avatar.AddComponent<AudioCallbackInAnim>();
		avatar.AddComponent<HitAnimationBehavior>().enabled = false;
		avatar.AddComponent<AvatarController>();
	}

	/// <summary>
	/// A humanoid bone offset by dy under its parent, with a kinematic body and a collider on the
	/// avatar's layer.
	/// </summary>
	private static GameObject Bone(string name, GameObject parent, float dy)
	{
		GameObject bone = Obj(name, parent);
		bone.layer = LayerMask.NameToLayer("Avatar");
		bone.transform.localPosition = new Vector3(0f, dy, 0f);
		bone.AddComponent<Rigidbody>().isKinematic = true;
		bone.AddComponent<BoxCollider>();
		return bone;
	}

	/// <summary>
	/// Nested children, each under the previous one; returns the last.
	/// </summary>
	private static GameObject Chain(GameObject parent, params string[] names)
	{
		foreach (string name in names)
			parent = Obj(name, parent);
		return parent;
	}

	private static GameObject UICamera(GameObject parent)
	{
		GameObject camera = Obj("Camera", parent);
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		return camera;
	}

	/// <summary>
	/// A button the HUD code reads UIButton from; taps reach it through its collider.
	/// </summary>
	private static GameObject Button(GameObject parent, string name)
	{
		GameObject button = Obj(name, parent);
		button.AddComponent<UIButton>();
		button.AddComponent<BoxCollider>();
		return button;
	}

	/// <summary>
	/// A tween that waits to be played (switched off, as the prefab keeps it) and calls back when it
	/// reaches its end.
	/// </summary>
	internal static T Tween<T>(GameObject parent, string name, EventDelegate.Callback onFinished) where T : UITweener
	{
		T tween = Add<T>(parent, name);
		tween.enabled = false;
		tween.AddOnFinished(onFinished);
		return tween;
	}

	/// <summary>
	/// A prefab (an asset, not in the scene) carrying the given components, for the code to clone.
	/// </summary>
	private static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = (GameObject)Resources.Load("GameplayPrefabs/" + name, typeof(GameObject));
		foreach (Type type in components)
			if (prefab.GetComponent(type) == null)
				prefab.AddComponent(type);
		Host.FillSerializedFields(prefab);
		return prefab;
	}

	private static GameObject Hidden(GameObject parent, string name)
	{
		GameObject go = Obj(name, parent);
		go.SetActive(false);
		return go;
	}
}
