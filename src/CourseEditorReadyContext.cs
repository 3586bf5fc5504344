/// <summary>
/// Game-flow context holding a single course-editor ready component for its domain.
/// </summary>
public class CourseEditorReadyContext : GameFlowSystem.Context
{
    public CourseEditorReadyContext(GameFlowSystem.Domain domain)
        : base(domain)
    {
        Add(new CourseEditorReadyComponent());
    }
}
