/*
 * Holds the asset of rings placed along a course's length, handed in at start-up
 * (AssetsManagerGameObject). Nothing reads it yet.
 */
public class LengthRingsManager
{
    private LayoutRingsDataContainer _dataContainer;

    private LengthRingsManager()
    {
    }

    private static LengthRingsManager _instance = new LengthRingsManager();

    public static LengthRingsManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void SetDataContainer(LayoutRingsDataContainer dataContainer)
    {
        _dataContainer = dataContainer;
    }
}
