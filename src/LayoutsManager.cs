/*
 * Holds the course layout asset handed in at start-up (AssetsManagerGameObject). Nothing reads
 * layouts from it yet.
 */
public class LayoutsManager
{
    private LayoutRingsDataContainer _layoutDataContainer;

    private LayoutsManager()
    {
    }

    private static LayoutsManager _instance = new LayoutsManager();

    public static LayoutsManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void SetLayoutDataContainer(LayoutRingsDataContainer layoutDataContainer)
    {
        _layoutDataContainer = layoutDataContainer;
    }
}
