/// <summary>
/// Game-flow context holding a single course-editor buy component for its domain.
/// </summary>
public class CourseEditorBuyContext : GameFlowSystem.Context
{
    public CourseEditorBuyContext(GameFlowSystem.Domain domain)
        : base(domain)
    {
        Add(new CourseEditorBuyComponent());
    }
}
