/*
 * The course editor quit popup: Yes leaves the editor for the course menu.
 */
public class CourseEditorQuitComponent : CourseEditorPopupComponent
{
	protected override UnityEngine.GameObject GetWrapperObject()
	{
		return CourseEditorPopupsManager.Instance.QuitPopup;
	}

	protected override void OnYes()
	{
		UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseMenu);
	}
}
