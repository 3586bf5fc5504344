/*
 * Builds the goal object for a goal id from its definition in the goal asset. Three kinds:
 * - the "collect X rings in the same level" goals count within one round: a round that ends
 *   unfinished starts over;
 * - the "X times / X levels / X rounds" goals count across rounds and keep their progression;
 * - every other goal is met in a single event (one-time).
 */
public class GoalFactory
{
	private static readonly GoalFactory _instance = new GoalFactory();

	private GoalFactory()
	{
	}

	public static GoalFactory Instance
	{
		get { return _instance; }
	}

	/// <summary>The goal for the id, or null when the container does not define it.</summary>
	public GoalBase Create(GoalID goalId, SecondaryGoalDataContainer container)
	{
		SecondaryGoalDataContainer.GoalValues values = container != null ? container.GetGoalValues(goalId) : null;
		if (values == null)
		{
			return null;
		}

		switch (goalId)
		{
			case GoalID.CollectXRingInSameLevel1:
			case GoalID.CollectXRingInSameLevel2:
			case GoalID.CollectXRingInSameLevel3:
				return new RoundCountGoal(values);
			case GoalID.BeatAFriendTimeXTimes:
			case GoalID.CompleteBigBallsWithoutWipeoutXTimes:
			case GoalID.CompleteXRoundsWithACostume:
			case GoalID.Get3StarsOnXLevel:
			case GoalID.UseRewindXTimes:
			case GoalID.UseSpeedBoostXTimes:
				return new CountGoal(values);
			default:
				return new OneTimeGoal(values);
		}
	}

	/// <summary>Counts events across rounds; the end of a round keeps the count.</summary>
	private class CountGoal : GoalBase
	{
		public CountGoal(SecondaryGoalDataContainer.GoalValues values) : base(values) { }

		public override GoalType GetGoalType() { return GoalType.Progression; }

		public override void ResetProgression() { }
	}

	/// <summary>Counts events within one round; the end of an unfinished round clears the count.</summary>
	private class RoundCountGoal : GoalBase
	{
		public RoundCountGoal(SecondaryGoalDataContainer.GoalValues values) : base(values) { }

		public override GoalType GetGoalType() { return GoalType.Progression; }
	}

	/// <summary>Completed by its first event, whatever the threshold.</summary>
	private class OneTimeGoal : GoalBase
	{
		public OneTimeGoal(SecondaryGoalDataContainer.GoalValues values) : base(values) { }

		public override GoalType GetGoalType() { return GoalType.OneTimeProgression; }

		public override void AdvanceProgression(float value)
		{
			base.AdvanceProgression(Threshold);
		}
	}
}
