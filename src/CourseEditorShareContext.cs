/// <summary>
/// Game-flow context holding a single course-editor share component for its domain.
/// </summary>
public class CourseEditorShareContext : GameFlowSystem.Context
{
    public CourseEditorShareContext(GameFlowSystem.Domain domain)
        : base(domain)
    {
        Add(new CourseEditorShareComponent());
    }
}
