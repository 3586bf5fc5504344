/*
 * Shows its object only once course 1, 1, 1 is done. A hidden object skips Start until it is
 * activated, and then the check runs again.
 */
using UnityEngine;

public class DeactivateIfTutorialNotDone : MonoBehaviour
{
    void Awake()
    {
        CheckIfDeactivate();
    }

    void Start()
    {
        CheckIfDeactivate();
    }

    void CheckIfDeactivate()
    {
        bool isTutorialDone = GameProgressManager.Instance.IsCourseDone(1, 1, 1);

        NGUITools.SetActive(gameObject, isTutorialDone);
    }
}
