/*
 * The scene builders of the console player: RegisterAll registers, through Host.RegisterScene, one builder per
 * scene name, each creating that scene's root objects with the game's components. First names the scene the
 * player starts in (null: the first one registered).
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The scene the player loads at start; null means the first registered.</summary>
	public static string First;

	/// <summary>Registers every scene builder with the host; the first scene holds FirstSceneLoader.</summary>
	public static void RegisterAll()
	{
		Host.RegisterScene("FirstScene", BootScenes.BuildFirstScene);
		Host.RegisterScene("Bootstrap", BootScenes.BuildBootstrap);
		Host.RegisterScene(LevelNames.LoadingScreen, GameplayScenes.BuildLoadingScreen);
		Host.RegisterScene("Decor", GameplayScenes.BuildDecor);
		Host.RegisterScene(LevelNames.MainMenu, MenuScenes.BuildMenuMain);
		Host.RegisterScene(LevelNames.Environment, GameplayScenes.BuildEnvironment);
		Host.RegisterScene(LevelNames.CourseEditor, GameplayScenes.BuildCourseEditor);
	}
}
