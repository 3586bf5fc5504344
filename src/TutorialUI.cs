/*
 * The gameplay tutorial layer reached through GameplayUI.TutorialUI. TutorialManager asks it to show
 * a step and learns whether it could: the run, jump, slide, air-control and control-scheme hints
 * slide in on the GamePlayTutorialUI of the same object; the tally-screen, ghost and speed-boost
 * steps have no hint on this layer, so they answer false and the manager moves past them.
 */
using UnityEngine;

public class TutorialUI : MonoBehaviour
{
    private GamePlayTutorialUI Hints
    {
        get { return GetComponent<GamePlayTutorialUI>(); }
    }

    /// <summary>
    /// Slides in the hint for the step; false when this object carries no hint panel.
    /// </summary>
    public bool ShowGamePlayTutorial(GamePlayTutorialUI.GameplayTutorialId id)
    {
        GamePlayTutorialUI hints = Hints;
        if (hints == null)
            return false;
        hints.SlideIn(id);
        return true;
    }

    public bool ShowChangeControlScheme()
    {
        return ShowGamePlayTutorial(GamePlayTutorialUI.GameplayTutorialId.SwitchControlScheme);
    }

    public bool ShowTallyScreenPart1() { return false; }
    public bool ShowTallyScreenPart2() { return false; }
    public bool ShowGhostPlayerTutorial() { return false; }
    public bool ShowSpeedBoostTutorial() { return false; }

    /// <summary>
    /// Slides the current hint out.
    /// </summary>
    public void HideGamePlayTutorial()
    {
        GamePlayTutorialUI hints = Hints;
        if (hints != null)
            hints.SlideOut();
    }
}
