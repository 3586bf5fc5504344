/*
 * Fills three optional labels with the current round's difficulty, once, when the scene starts.
 * Outside the course-of-the-day mode the values come from the course generator's current round
 * difficulty. In that mode fixed texts are shown instead. Any label left unassigned is skipped.
 */
using UnityEngine;

public class LevelDifficulty : MonoBehaviour
{
    public UILabel CourseLengthValue;

    public UILabel RoundNumberValue;

    public UILabel TimeRatioValue;

	// Use this for initialization
    void Start()
    {
        if (GameManager.Instance.CurrentMode != GameManager.GameMode.CourseOfTheDay)
        {
            // Read only once in Start, so the labels do not follow later changes to the round.
            RoundDifficulty currentRoundDiff = CourseGeneratorManager.Instance.GetCurrentRoundDifficulty();

            if (CourseLengthValue != null)
            {
                CourseLengthValue.text = currentRoundDiff.CourseLength.ToString();
            }

            if (RoundNumberValue != null)
            {
                RoundNumberValue.text = currentRoundDiff.RoundNumber.ToString();
            }

            if (TimeRatioValue != null)
            {
                TimeRatioValue.text = currentRoundDiff.TimeRatio.ToString();
            }
        }
        else
        {
            if (CourseLengthValue != null)
            {
                CourseLengthValue.text = "Random";
            }

            if (RoundNumberValue != null)
            {
                RoundNumberValue.text = "CourseOfDay";
            }

            if (TimeRatioValue != null)
            {
                TimeRatioValue.text = "1.0";
            }
        }
    }
}
