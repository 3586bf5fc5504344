/*
 * Prepares the pre-level intro: plays an intro music event chosen by course number, resets goals,
 * and shows up to two upcoming objectives with their progress. Start hides the objective panel and
 * both containers first. It then enables the panel and first container when at least one goal
 * exists, and the second container only when a second goal exists. Skip and refresh actions are
 * forwarded as events to a subscriber.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyByMenu : MonoBehaviour
{
    public GameObject FirstObjectiveContainer;
    public GameObject SecondObjectiveContainer;
    public GameObject BGBlue;
    public GameObject BGRed;
    public GameObject SkipButton;

    public UILabel FirstObjectiveLabel;
    public UILabel SecondObjectiveLabel;

    public UILabel FirstObjectiveProgressionLabel;
    public UILabel SecondObjectiveProgressionLabel;

    public GameObject FirstObjectiveCheckbox;
    public GameObject SecondObjectiveCheckbox;

    public event System.EventHandler SkipPressed;
    public event System.EventHandler RefreshData;

    public void Start()
    {
        PlayIntroMusic();

        GameManager.Instance.ResetGoals();
        
        // The parent of the first container holds the whole objective panel, so the panel stays
        // hidden when there are no goals.
        FirstObjectiveContainer.transform.parent.gameObject.SetActive(false);
        FirstObjectiveContainer.SetActive(false);
        SecondObjectiveContainer.SetActive(false);

        List<GoalBase> nextObjectiveGoals = SecondaryGoalManager.Instance.GetNextObjectiveGoals();
        if (nextObjectiveGoals.Count > 0)
        {
            FirstObjectiveContainer.transform.parent.gameObject.SetActive(true);
            FirstObjectiveContainer.SetActive(true);
            FirstObjectiveLabel.text = nextObjectiveGoals[0].Description;
            // An unfinished goal shows a percentage label, hidden for seasonal goals, and no
            // checkbox. A goal at progression 1 or more shows the checkbox instead.
            if (nextObjectiveGoals[0].GetProgression() < 1f)
            {
                if (nextObjectiveGoals[0].GetGoalType() != GoalBase.GoalType.Seasonal)
                {
                    FirstObjectiveProgressionLabel.gameObject.SetActive(true);
                }
                else
                {
                    FirstObjectiveProgressionLabel.gameObject.SetActive(false);
                }

                float progression = nextObjectiveGoals[0].GetProgression();
                // The percentage is truncated, so 0.456 shows as 45%, and anything below 1% leaves
                // the label empty.
                int percentageProgression = (int)(progression * 100);
                if (percentageProgression > 0)
                {
                    FirstObjectiveProgressionLabel.text = percentageProgression.ToString() + "%";
                }
                else
                {
                    FirstObjectiveProgressionLabel.text = string.Empty;
                }

                FirstObjectiveCheckbox.SetActive(false);
            }
            else
            {
                FirstObjectiveProgressionLabel.gameObject.SetActive(false);
                FirstObjectiveCheckbox.SetActive(true);
            }
        }

        if (nextObjectiveGoals.Count > 1)
        {
            SecondObjectiveLabel.text = nextObjectiveGoals[1].Description;
            SecondObjectiveContainer.SetActive(true);
            // The second objective follows the same rules as the first.
            if (nextObjectiveGoals[1].GetProgression() < 1f)
            {
                if (nextObjectiveGoals[1].GetGoalType() != GoalBase.GoalType.Seasonal)
                {
                    SecondObjectiveProgressionLabel.gameObject.SetActive(true);
                }
                else
                {
                    SecondObjectiveProgressionLabel.gameObject.SetActive(false);
                }

                float progression = nextObjectiveGoals[1].GetProgression();
                int percentageProgression = (int)(progression * 100);
                if (percentageProgression > 0)
                {
                    SecondObjectiveProgressionLabel.text = percentageProgression.ToString() + "%";
                }
                else
                {
                    SecondObjectiveProgressionLabel.text = string.Empty;
                }

                SecondObjectiveCheckbox.SetActive(false);
            }
            else
            {
                SecondObjectiveProgressionLabel.gameObject.SetActive(false);
                SecondObjectiveCheckbox.SetActive(true);
            }
        }
    }

    private void PlayIntroMusic()
    {
        // The main menu start event is stopped before any intro event plays.
        SellariaAudioManager.StopEvent("AudioObjectEvent_MainMenu_Start");

        // Course number 1 or less, or no current course, plays the first-round intro; 2 plays the
        // second, and anything higher the third.
        if (CourseGeneratorManager.Instance.CurrentCourseData != null)
        {
            int courseIndex = CourseGeneratorManager.Instance.CurrentCourseData.CourseNumber;
            if (courseIndex <= 1)
            {
                SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Intro_Round1");
            }
            else if (courseIndex == 2)
            {
                SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Intro_Round2");
            }
            else
            {
                SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Intro_Round3");
            }
        }
        else
        {
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Intro_Round1");
        }
    }

    public void OnSkipPressed(object sender)
    {
        this.SkipPressed(sender, System.EventArgs.Empty);
    }

    public void RefreshFromStore()
    {
        // Raised with a null sender, unlike OnSkipPressed, which forwards its caller.
        this.RefreshData(null, System.EventArgs.Empty);
    }
}
