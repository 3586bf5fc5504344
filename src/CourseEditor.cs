/*
 * The course editor scene's root behaviour. While the scene is loaded it is the game's
 * GameManager.CourseEditorManager; the editor's context step waits for it and puts the editor on
 * screen.
 */
using UnityEngine;

public class CourseEditor : MonoBehaviour
{
    private void Awake()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.CourseEditorManager = this;
        }
    }

    private void OnDestroy()
    {
        if (GameManager.Instance != null && GameManager.Instance.CourseEditorManager == this)
        {
            GameManager.Instance.CourseEditorManager = null;
        }
    }
}
