/*
 * Sits on each gameplay tutorial hint and mirrors its layout for right-handed players, whose touch
 * zones are swapped left for right: every child is moved to the other side of the hint's centre.
 */
using UnityEngine;

public class TutorialUIReverser : MonoBehaviour
{
    /// <summary>
    /// Mirrors the children's local x positions; calling it twice restores the layout.
    /// </summary>
    public void Reverse()
    {
        foreach (Transform child in transform)
        {
            Vector3 position = child.localPosition;
            position.x = -position.x;
            child.localPosition = position;
        }
    }
}
