/*
 * Stands in for the Google Play Games binding's GoogleGamesManager: the component (the game adds it to its
 * services object) that receives the games service's answers and raises them as static events. Answers queued by
 * GoogleGamesBinding are raised on the next Update of a live manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleGamesManager : MonoBehaviour
{
	/// <summary>(status code, achievements) after DoLoadAchievements.</summary>
	public static event Action<int, List<GoogleAchievement>> OnAchievementsLoaded;
	/// <summary>(status code, leaderboards) after a metadata load; nothing the game calls asks for one.</summary>
	public static event Action<int, List<GoogleLeaderboard>> OnLeaderboardMetadataLoaded;
	/// <summary>(status code, the leaderboard, its rows best first, row count) after DoLoadTopScores.</summary>
	public static event Action<int, List<GoogleLeaderboard>, List<GoogleLeaderboardScore>, int> OnLeaderboardScoresLoaded;

	private static readonly Queue<Action> _pending = new Queue<Action>();

	internal static void Post(Action answer) { _pending.Enqueue(answer); }

	internal static void RaiseAchievementsLoaded(int status, List<GoogleAchievement> list)
	{
		if (OnAchievementsLoaded != null) OnAchievementsLoaded(status, list);
	}

	internal static void RaiseScoresLoaded(int status, List<GoogleLeaderboard> boards, List<GoogleLeaderboardScore> rows)
	{
		if (OnLeaderboardScoresLoaded != null) OnLeaderboardScoresLoaded(status, boards, rows, rows != null ? rows.Count : 0);
	}

	private void Update()
	{
		int n = _pending.Count;
		while (n-- > 0 && _pending.Count > 0) _pending.Dequeue()();
	}
}
