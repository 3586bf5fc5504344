/*
 * Editable asset holding the energy tuning values: per-character capacity, refill timing and
 * increments, course cost, and star-based refills.
 */
using UnityEngine;

public class EnergySystemData : ScriptableObject
{
	public int EnergyPerCharacter = 15;
	public int RefillRateInSeconds = 300;
	public int RefillIncrements = 1;
	public int CostPerCourse = 5;
	public int RefillByOneStar = 1;
	public int RefillByTwoStars = 2;
	public int RefillByThreeStars = 3;
}
