/*
 * A secondary goal of the monitored character. Progression runs from 0 to 1: each event adds
 * value / threshold, counted in whole events so that the last one lands exactly on 1. When a goal
 * reaches 1 it asks SecondaryGoalManager to unlock it (which pays its coins through the listeners,
 * at most two per round). What a round's end resets depends on the kind of goal (GoalFactory).
 */
using UnityEngine;

public abstract class GoalBase
{
	/// <summary>
	/// Kind of goal. A OneTimeProgression goal is met in a single event, so its progression is 0 or
	/// 1 and the screens show no percentage for it; the fly-by and pause screens call that same
	/// kind Seasonal and BooleanList.
	/// </summary>
	public enum GoalType
	{
		Progression,
		OneTimeProgression,
		Seasonal = OneTimeProgression,
		BooleanList = OneTimeProgression
	}

	private readonly SecondaryGoalDataContainer.GoalValues _values;
	private float _progression;

	protected GoalBase(SecondaryGoalDataContainer.GoalValues values)
	{
		_values = values;
	}

	public GoalID GoalId
	{
		get { return _values.GoalId; }
	}

	/// <summary>Coins paid when the goal is completed.</summary>
	public int CoinValue
	{
		get { return _values.CoinValue; }
	}

	/// <summary>The localized text, with the threshold in place of {0}.</summary>
	public string Description
	{
		get { return string.Format(Localization.Get(_values.Description), Threshold); }
	}

	/// <summary>Events needed to complete the goal (at least 1).</summary>
	protected int Threshold
	{
		get { return Mathf.Max(1, _values.Threshold); }
	}

	public abstract GoalType GetGoalType();

	public float GetProgression()
	{
		return _progression;
	}

	public void SetProgression(float progression)
	{
		_progression = progression;
	}

	/// <summary>
	/// Counts value more events (at most up to 1); on reaching 1 the goal is unlocked. A goal
	/// already complete does not move.
	/// </summary>
	public virtual void AdvanceProgression(float value)
	{
		if (IsProgressDone())
		{
			return;
		}
		float events = Mathf.Round(_progression * Threshold) + value;
		_progression = Mathf.Min(1f, events / Threshold);
		if (IsProgressDone())
		{
			SecondaryGoalManager.Instance.UnlockGoal(GoalId);
		}
	}

	/// <summary>Undoes what a round counted toward the goal; see the kinds in GoalFactory.</summary>
	public virtual void ResetProgression()
	{
		_progression = 0f;
	}

	public bool IsProgressDone()
	{
		return _progression >= 1f;
	}
}
