/*
 * Holds the course length this button picks, Length05 by default.
 */
using UnityEngine;

public class LayoutButtonComponent : MonoBehaviour
{
	public CourseGeneratorManager.CourseLength CourseLength = CourseGeneratorManager.CourseLength.Length05;
}
