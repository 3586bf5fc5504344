/*
 * The achievement families. Each family counts one kind of event; its achievements are tiers of
 * that count.
 */
public enum AchievementGroupId
{
	CharacterOwner,
	CharacterPlayer,
	CoinCollecter,
	Competitor,
	CompleteCourseOfDayInRow,
	CostumeUnlocker,
	LevelUp,
	Rewinder,
	SpeedBooster,
	StarCollecter,
	Teleporter
}
