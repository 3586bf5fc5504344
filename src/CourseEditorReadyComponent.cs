/*
 * The course editor ready popup: Yes tries the course in gameplay (CourseEditorTry mode).
 */
public class CourseEditorReadyComponent : CourseEditorPopupComponent
{
	protected override UnityEngine.GameObject GetWrapperObject()
	{
		return CourseEditorPopupsManager.Instance.ReadyPopup;
	}

	protected override void OnYes()
	{
		CourseMenuComponent.TryCreatedCourse();
	}
}
