/*
 * Shows a skill level as a sprite whose width grows by one unit per level.
 */
using UnityEngine;

public class SkillProgressBar : MonoBehaviour
{
    public UISprite Sprite;
    public SkillSet.SkillNames SkillName = SkillSet.SkillNames.RunningSpeed;

    private int _unitWidth = 50;

    public int UnitWidth
    {
        get { return _unitWidth; }
    }

    private void Awake()
    {
        if (gameObject.transform.parent != null)
        {
            UIWidget aParent = gameObject.transform.parent.GetComponent<UIWidget>();
            if (aParent != null)
            {
                // A unit is a seventh of the parent widget's width, so 350 gives 50; without a
                // parent widget the default of 50 stays.
                _unitWidth = aParent.width / 7;
            }
        }
    }

    public void SetSkillLevel(int skillLevel)
    {
        // Zero or negative levels hide the sprite.
        if (skillLevel > 0)
        {
            Sprite.enabled = true;
            Sprite.width = (int) (UnitWidth*skillLevel);
        }
        else
        {
            Sprite.enabled = false;
        }
    }
}
