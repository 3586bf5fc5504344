/*
 * Hands data containers assigned in the Unity inspector to the game's singleton managers when this
 * component wakes. Each serialized field is passed on once in Awake. The layout container goes to
 * two managers, and the season manager gets three containers in one call. An unassigned field is
 * passed on as null.
 */
using UnityEngine;

public class AssetsManagerGameObject : MonoBehaviour
{
    [SerializeField]
    private ChunkDataContainer _chunkDataContainer;

    [SerializeField]
    private LayoutRingsDataContainer _layoutDataContainer;

    [SerializeField]
    private CourseDataContainer _courseDataContainer;

    [SerializeField]
    private CatalogDataContainer _catalogDataContainer;

    [SerializeField]
    private SeasonDataContainer _seasonDataContainer;

    [SerializeField]
    private ChestContentDataContainer _chestContentDataContainer;

    [SerializeField]
    private GiftItemDataContainer _giftItemDataContainer;

    [SerializeField]
    private SeasonDifficultyDataContainer _episodeDifficultyDataContainer;

    [SerializeField]
    private SecondaryGoalDataContainer _secondaryGoalDataContainer;
	
    void Awake() 
    {
        ChunksManager.Instance.SetChunkDataContainer(_chunkDataContainer);
        LayoutsManager.Instance.SetLayoutDataContainer(_layoutDataContainer);
        LengthRingsManager.Instance.SetDataContainer(_layoutDataContainer);
        CoursesManager.Instance.SetCourseDataContainer(_courseDataContainer);
        // CatalogManager.Instance is set in CatalogManager's own Awake, so that component must
        // have woken before this one, or Instance is still null here.
        CatalogManager.Instance.SetCatalogDataContainer(_catalogDataContainer);
        SeasonsManager.Instance.SetDataContainers(_seasonDataContainer, _chestContentDataContainer, _episodeDifficultyDataContainer);
        GiftItemManager.Instance.SetGiftItemDataContainer(_giftItemDataContainer);
        SecondaryGoalManager.Instance.SetSecondaryGoalDataContainer(_secondaryGoalDataContainer);
    }
}//class
