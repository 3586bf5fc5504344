/*
 * The secondary goals a character levels up with. The names are written in the per-character
 * progress file and matched there by substring, so a goal whose name contains another goal's name
 * (BeatAFriendTimeXTimes contains BeatAFriendTime) must come after it in the goal data. COUNT is
 * not a goal: it marks an empty slot and must stay last.
 */
public enum GoalID
{
	BeatAFriendTime,
	BeatAFriendTimeXTimes,
	CollectXRingInSameLevel1,
	CollectXRingInSameLevel2,
	CollectXRingInSameLevel3,
	CompleteBigBallsWithoutWipeoutXTimes,
	CompleteLevelWithoutSliding,
	CompleteLevelWithoutWipeOut,
	CompleteXRoundsWithACostume,
	First3Stars,
	Get3StarsOnXLevel,
	JumpWhileSliding,
	SlideOnConveyor,
	UseRewindXTimes,
	UseSpeedBoostXTimes,
	COUNT
}
