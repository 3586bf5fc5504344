/// <summary>
/// Course-editor context in which the editor component is entered only after the loading component,
/// as set by the enter dependency.
/// </summary>
public class CourseEditorContext : GameFlowSystem.Context
{
    public CourseEditorContext(GameFlowSystem.Domain domain)
        : base (domain)
    {
        var loading = new CourseEditorLoadingComponent();
        var editor  = new CourseEditorComponent();

        Add(loading);
        Add(editor);

        CreateDependency(GameFlowSystem.ContextAction.eEnter, loading, editor);
    }
}
