/*
 * Holds the course theme this button stands for, set per instance.
 */
using UnityEngine;

public class ThemeButtonComponent : MonoBehaviour
{
	public CourseGeneratorManager.Theme Theme;
}
