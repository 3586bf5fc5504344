/*
 * The course editor save popup. There is no course storage, so Yes only ends the
 * popup.
 */
public class CourseEditorSaveComponent : CourseEditorPopupComponent
{
	protected override UnityEngine.GameObject GetWrapperObject()
	{
		return CourseEditorPopupsManager.Instance.SavePopup;
	}
}
