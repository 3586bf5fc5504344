/*
 * Not part of the game: the scene builders for the start of the game, standing in for the first
 * scene (the expansion-file check) and the Bootstrap scene (the persistent managers, the crash
 * reporter, the frame-rate counter, the context system, the game camera and the splash). The
 * managers are children of Bootstrap in the order their Awake must run: GameManager first,
 * CatalogManager before AssetsManager and InAppPurchases.
 */
using UnityEngine;
using static MenuScenes;

public static class BootScenes
{
	/// <summary>The first scene: the loader that checks the expansion file, then loads Bootstrap.</summary>
	public static void BuildFirstScene()
	{
		new GameObject("FirstSceneLoader").AddComponent<FirstSceneLoader>();
	}

	/// <summary>
	/// Bootstrap: the persistent Bootstrap root with the managers, the context system object, the
	/// game camera with its camera behaviours, and the UI root with the splash screen.
	/// </summary>
	public static void BuildBootstrap()
	{
		// GameManager's references are set by the game at run time; their null-ness is read.
		Host.NoFill.Add("GameManager");

		GameObject bootstrap = new GameObject("Bootstrap");
		bootstrap.AddComponent<Bootstrap>();
		GameObject gameManagerObject = Obj("GameManager", bootstrap);
		GameManager gameManager = gameManagerObject.AddComponent<GameManager>();
		gameManagerObject.AddComponent<TimedCallbackService>();
		gameManager.CheckpointConfetti = Prefab("CheckpointConfetti");
		gameManager.CheckpointConfettiForest = Prefab("CheckpointConfettiForest");
		Obj("CatalogManager", bootstrap).AddComponent<CatalogManager>();
		Obj("AssetsManager", bootstrap).AddComponent<AssetsManagerGameObject>();
		Obj("InAppPurchases", bootstrap).AddComponent<InAppPurchasesManager>();
		Obj("Demonware", bootstrap).AddComponent<DemonwareManager>();
		Obj("TimeScale", bootstrap).AddComponent<TimeScaleManager>();
		Obj("Obstacles", bootstrap).AddComponent<ObstaclesUpdateManager>();
		Obj("ChartBoost", bootstrap).AddComponent<ChartBoostManager>();
		Obj("UserPreferences", bootstrap).AddComponent<UserPreferencesManager>();
		Obj("Crittercism", bootstrap).AddComponent<Crittercism>();
		// The frame-rate counter shows on its own label and sends its average during every scene.
		Obj("FPS", bootstrap).AddComponent<UILabel>().gameObject.AddComponent<FPS>();

		new GameObject("ContextSystemObject").AddComponent<ContextSystemObject>();

		GameObject gameCamera = new GameObject("GameCamera");
		gameCamera.AddComponent<Camera>();
		gameCamera.AddComponent<SmoothSideFollow>();
		gameCamera.AddComponent<CourseCreatorCamera>();
		gameCamera.AddComponent<TallyScreenCamera>();
		// The fly-by's tuning lives in the scene: it waits a second, then sweeps along the course.
		FlyByCamera flyBy = gameCamera.AddComponent<FlyByCamera>();
		flyBy.StartPosition = new Vector3(0f, 6f, -20f);
		flyBy.TranslationPerSecond = new Vector3(40f, 0f, 0f);
		flyBy.TimeBeforeStart = 1f;
		flyBy.TimeToMaxSpeed = 1f;
		flyBy.EndOffsetX = 20f;
		gameCamera.AddComponent<ChunksCamera>();
		gameCamera.AddComponent<WipeoutCamera>();
		CameraManager cameraManager = gameCamera.AddComponent<CameraManager>();
		cameraManager.HammerTween = GameplayScenes.Tween<TweenRotation>(gameCamera, "Hammer", cameraManager.HammerTweenDone);
		// The white flash over a respawn: a white sprite, hidden until shown, fading out.
		TweenAlpha flash = Add<TweenAlpha>(gameCamera, "WhiteScreen");
		flash.enabled = false;
		flash.from = 1f;
		flash.to = 0f;
		flash.gameObject.AddComponent<UISprite>();
		flash.gameObject.SetActive(false);
		cameraManager.WhiteScreenTween = flash.gameObject.AddComponent<WhiteScreenFade>();

		GameObject uiRoot = new GameObject("UI Root");
		GameObject uiCamera = Obj("Camera", uiRoot);
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		GameObject splashObject = Obj("Splash", uiCamera);
		SplashScreen splash = splashObject.AddComponent<SplashScreen>();
		splash.DeviceNotSupported = Obj("DeviceNotSupported", splashObject);
		splash.DeviceNotSupported.SetActive(false);
		Obj("Version", uiCamera).AddComponent<UILabel>().gameObject.AddComponent<Version>();
	}

	/// <summary>A blank prefab (an asset, in no scene) carrying a particle system.</summary>
	private static GameObject Prefab(string name)
	{
		GameObject prefab = (GameObject)Resources.Load(name, typeof(GameObject));
		if (prefab.GetComponent<ParticleSystem>() == null)
			prefab.AddComponent<ParticleSystem>();
		return prefab;
	}
}
