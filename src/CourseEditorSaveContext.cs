/// <summary>
/// Game-flow context holding a single course-editor save component for its domain.
/// </summary>
public class CourseEditorSaveContext : GameFlowSystem.Context
{
    public CourseEditorSaveContext(GameFlowSystem.Domain domain)
        : base(domain)
    {
        Add(new CourseEditorSaveComponent());
    }
}
