/*
 * Difficulty of one round (course) of an episode: how many obstacle chunks the course has and the
 * ratio applied to its star times (below 1 makes the times tighter).
 */
using System;

[Serializable]
public class RoundDifficulty
{
	public int RoundNumber = 1;
	public int CourseLength = 3;
	public float TimeRatio = 1f;
}
