/*
 * The scene builders of the console player: RegisterAll registers, through Host.RegisterScene, one builder per
 * scene name, each creating that scene's root objects with the game's components. First names the scene the
 * player starts in (null: the first one registered).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameFlowSystem;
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
		Program.ContextReport = ReportContexts;
	}

	/// <summary>The current context of each context group, e.g. "Main=MainMenu Popup=-", for "screen".</summary>
	private static string ReportContexts()
	{
		if (!UnityService<GameFlowService>.IsInstantiated()) return null;
		var system = (ContextSystem)typeof(GameFlowService).GetField("_contextSystem", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(UnityService<GameFlowService>.Instance);
		if (system == null) return null;
		var parts = new List<string>();
		foreach (GameContextSystem.ContextGroupUid uid in Enum.GetValues(typeof(GameContextSystem.ContextGroupUid)))
		{
			ContextGroup group = system.GetContextGroup((uint)uid);
			if (group == null) continue;
			Type uids = group.GetType().GetNestedType("ContextUid");
			uint current = group.CurrentContextUid;
			parts.Add(uid + "=" + (current == 0 ? "-" : uids != null ? Enum.ToObject(uids, current).ToString() : current.ToString()));
		}
		return string.Join(" ", parts);
	}
}
