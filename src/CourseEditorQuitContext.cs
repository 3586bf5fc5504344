/// <summary>
/// Game-flow context holding a single course-editor quit component for its domain.
/// </summary>
public class CourseEditorQuitContext : GameFlowSystem.Context
{
    public CourseEditorQuitContext(GameFlowSystem.Domain domain)
        : base(domain)
    {
        Add(new CourseEditorQuitComponent());
    }
}
