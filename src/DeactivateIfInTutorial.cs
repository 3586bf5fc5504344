/*
 * Hides its object during tutorial levels. Start reads the current mode's course data, and
 * whichever of Update, LateUpdate or FixedUpdate runs first afterwards deactivates the object if
 * that course is a tutorial level.
 */
using UnityEngine;

public class DeactivateIfInTutorial : MonoBehaviour
{
    private CourseData _courseData;

    void Start()
    {
        _courseData = CourseDataHelper.GetCourseDataByCurrentMode();
    }

    void Update()
    {
        CheckToDeactivate();
    }

    void LateUpdate()
    {
        CheckToDeactivate();
    }

    void FixedUpdate()
    {
        CheckToDeactivate();
    }

    void CheckToDeactivate()
    {
        if ((gameObject.activeSelf) && (_courseData != null) && (_courseData.IsTutoritalteVel()))
        {
            gameObject.SetActive(false);
        }
    }
}
