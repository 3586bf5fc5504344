/*
 * The course editor share popup. There is no sharing service, so Yes only ends the
 * popup.
 */
public class CourseEditorShareComponent : CourseEditorPopupComponent
{
	protected override UnityEngine.GameObject GetWrapperObject()
	{
		return CourseEditorPopupsManager.Instance.SharePopup;
	}
}
