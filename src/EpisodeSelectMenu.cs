/*
 * Drives the scrollable course map. Three stacked season pages are recycled as the camera scrolls,
 * the camera eases toward a selected course, and a starter-pack button tracks purchase and
 * connectivity. Update handles anchoring and polls the starter-pack state each frame. Drag and
 * momentum callbacks from the draggable camera cancel anchoring and run the page recycling in
 * CheckCameraPosition. Button handlers forward clicks to the menu's events for whatever controller
 * subscribes.
 */
using UnityEngine;

public class EpisodeSelectMenu : MonoBehaviour
{
    /// <summary>
    /// How close the camera may get to the top or bottom page's position before the pages shift.
    /// </summary>
    private const float SCROLL_RANGE_BUFFER = 0.5f;

    public float TimeToAnchorLevel = 1f;
    public UISprite CharacterSprite;
    public EnergySystemUI AvatarEnergy;
    public UILabel LblCharacterLevel;
    public UILabel LblTotalStars;
    public UILabel LblEpisodeNumber;
    public UILabel LblCourseNumber;
    public GameObject StarterPackBtn;
    public GameObject StarterPackPopup;
    public UIDraggableCamera DraggableCamera;
    public RankingUI Rankings;
    public SeasonComponent BottomSeason;
    public SeasonComponent MiddleSeason;
    public SeasonComponent TopSeason;
    /// <summary>
    /// The anchor target is the selected button's y minus LevelAnchorPosition, so the default -0.5
    /// places the camera 0.5 above the button. Anchoring ends once the camera is within
    /// LevelAnchorRange of that target.
    /// </summary>
    public float LevelAnchorPosition = -0.5f;
    public float LevelAnchorRange = 0.25f;
    public bool MoveToAnchor;
    [System.NonSerialized]
    public CourseButtonComponent SelectedCourseButton;
    public Vector3 PictureRelativePosition = Vector3.zero;
    public Vector3 TwoFriendsOffset = Vector3.zero;
    public GameObject PlayerLevelSelectEntryPrefab;

    /// <summary>
    /// Cached purchase state; once it is true, Update stops polling the inventory.
    /// </summary>
    private bool wasPurchaserStarterPack = false;
    private float _maxCameraYPosition;

    public event System.EventHandler BackPressed;
    public event System.EventHandler CharacterPressed;
    public event System.EventHandler EpisodePressed;
    public event System.EventHandler BuySoftCurrencyPressed;
    public event System.EventHandler BuyHardCurrencyPressed;
    public event System.EventHandler CoursePressed;
    public event System.EventHandler ContinuePressed;
    public event System.EventHandler StarterPackPressed;

    void Start()
    {
        DraggableCamera.OnDrag += OnCameraDrag;
        DraggableCamera.OnMomentumApplied += OnCameraMomentum;
    }

    void OnDestroy()
    {
        DraggableCamera.OnDrag -= OnCameraDrag;
        DraggableCamera.OnMomentumApplied -= OnCameraMomentum;
    }

    void OnEnable()
    {
        // The camera's upper scroll limit is a fixed fraction of the top page's y position, taken
        // each time the menu is enabled.
        _maxCameraYPosition = TopSeason.transform.position.y * 0.9115f;

        wasPurchaserStarterPack = InventoryManager.Instance.IsPurchasedStarterPack();

        if (wasPurchaserStarterPack && StarterPackBtn != null)
        {
            StarterPackBtn.SetActive(false);
        }
    }

    void Update()
    {
        Vector3 curPos = DraggableCamera.transform.position;
        // check for moving the camera to snap into an anchored position
        if (MoveToAnchor && SelectedCourseButton != null)
        {
            Transform cameraTransform = DraggableCamera.transform;
            Transform courseButtonTransform = SelectedCourseButton.transform;
            // Anchoring stops when the camera is inside the range around the target. It also stops
            // when the camera has reached the upper limit while the selected course is in the last
            // season, because the target is capped there.
            if (((cameraTransform.position.y >= courseButtonTransform.position.y - LevelAnchorPosition - LevelAnchorRange) &&
                (cameraTransform.position.y <= courseButtonTransform.position.y - LevelAnchorPosition + LevelAnchorRange)) ||
                (curPos.y >= _maxCameraYPosition && SelectedCourseButton.Season == SeasonsManager.MaxSeasons))
            {
                MoveToAnchor = false;
            }
            if (MoveToAnchor)
            {
                // The lerp factor is frame time over TimeToAnchorLevel, giving an easing curve:
                // with 1 second and a 0.02 s frame, each frame covers 2% of the remaining
                // distance. Page recycling is checked after each step because anchoring can carry
                // the camera past a page edge.
                MoveCameraToAnchor(Time.deltaTime / TimeToAnchorLevel);
                CheckCameraPosition();
            }
        }

        if (!wasPurchaserStarterPack)
        {
            bool isPurchasedStarterPack = InventoryManager.Instance.IsPurchasedStarterPack();
            if (isPurchasedStarterPack)
            {
                wasPurchaserStarterPack = true;
                StarterPackBtn.SetActive(false);
                StarterPackPopup.SetActive(false);
            }
            else
            {
                // Until a purchase is seen, the button follows the connection state every frame.
                StarterPackBtn.SetActive(GameManager.ConnectedToInternet);
            }
        }
    }

    private void MoveCamera(float yPosition)
    {
        DraggableCamera.transform.position = new Vector3(DraggableCamera.transform.position.x, yPosition, DraggableCamera.transform.position.z);
    }

    private void MoveCameraToAnchor(float deltaTime)
    {
        if (SelectedCourseButton != null)
        {
            float cameraYPosition = SelectedCourseButton.transform.position.y - LevelAnchorPosition;
            
            if (cameraYPosition > _maxCameraYPosition)
            {
                cameraYPosition = _maxCameraYPosition;
            }

            // A factor of 0 or less jumps straight to the target instead of interpolating.
            DraggableCamera.transform.position = new Vector3(DraggableCamera.transform.position.x, deltaTime > 0 ? Mathf.Lerp(DraggableCamera.transform.position.y, cameraYPosition, deltaTime) : cameraYPosition, DraggableCamera.transform.position.z);
        }
    }
    
    public void ResetScrollableCameraPosition()
    {
        MoveCameraToAnchor(0f);
    }

    private void OnCameraDrag(object sender, System.EventArgs e)
    {
        // A drag by the player overrides any anchoring in progress.
        MoveToAnchor = false;
        OnCameraMomentum(sender, e);
    }

    private void OnCameraMomentum(object sender, System.EventArgs e)
    {
        CheckCameraPosition();
    }
    
    private void CheckCameraPosition()
    {
        // Near the top page, the camera jumps to the same offset on the middle page and every
        // page's season rises by one, so three pages can show any number of seasons. For example,
        // seasons 2, 3 and 4 become 3, 4 and 5. The bottom branch does the reverse, down to season
        // 1.
        if (DraggableCamera.transform.position.y >= TopSeason.transform.position.y - SCROLL_RANGE_BUFFER 
            && TopSeason.Season < SeasonsManager.MaxSeasons)
        {
            float offset = DraggableCamera.transform.position.y - TopSeason.transform.position.y;
            MoveCamera(MiddleSeason.transform.position.y + offset);
            MiddleSeason.Season += 1;
            BottomSeason.Season += 1;
            TopSeason.Season += 1;
        }
        else if (DraggableCamera.transform.position.y <= BottomSeason.transform.position.y + SCROLL_RANGE_BUFFER 
            && BottomSeason.Season > 1)
        {
            float offset = DraggableCamera.transform.position.y - BottomSeason.transform.position.y;
            MoveCamera(MiddleSeason.transform.position.y + offset);
            MiddleSeason.Season -= 1;
            BottomSeason.Season -= 1;
            TopSeason.Season -= 1;
        }
    }

    public void SetSelectedCourseLabels()
    {
        if (SelectedCourseButton != null)
        {
            if(LblEpisodeNumber != null)
            {
                // Both numbers are zero-padded to two digits, so 3 shows as "03".
                LblEpisodeNumber.text = CoursesManager.Instance.GetTotalEpisodeNumber(SelectedCourseButton.Season, SelectedCourseButton.Episode).ToString("D2");
            }

            if(LblCourseNumber != null)
            {
                LblCourseNumber.text = SelectedCourseButton.CourseNumber.ToString("D2");
            }
        }
    }

    public void OnBackPressed(object sender)
    {
        // Each handler raises its event with EventArgs.Empty, passing on the sender it received.
        this.BackPressed(sender, System.EventArgs.Empty);
    }

    public void OnCharacterPressed(object sender)
    {
        this.CharacterPressed(sender, System.EventArgs.Empty);
    }

    public void OnStarterPackPressed(object sender)
    {
        this.StarterPackPressed(sender, System.EventArgs.Empty);
    }

    public void OnEpisodePressed(object sender)
    {
        this.EpisodePressed(sender, System.EventArgs.Empty);
    }

    public void OnBuySoftCurrencyPressed(object sender)
    {
        this.BuySoftCurrencyPressed(sender, System.EventArgs.Empty);
    }

    public void OnBuyHardCurrencyPressed(object sender)
    {
        this.BuyHardCurrencyPressed(sender, System.EventArgs.Empty);
    }

    public void OnCoursePressed(object sender)
    {
        // Subscribers run before anchoring starts and the labels refresh, so the labels show
        // whatever SelectedCourseButton holds after the event.
        this.CoursePressed(sender, System.EventArgs.Empty);
        MoveToAnchor = true;
        SetSelectedCourseLabels();
    }

    public void OnContinuePressed(object sender)
    {
        this.ContinuePressed(sender, System.EventArgs.Empty);
    }

    public void OnCloseStarterPackPopup(object sender)
    {
        if (StarterPackPopup != null)
        {
            StarterPackPopup.SetActive(false);
        }
    }

    public void OnStargateUnlocked()
    {
        // The next course is reset and made current before the pages recheck their unlock state.
        GameProgressManager.Instance.ResetNextCourse();
        CourseGeneratorManager.Instance.CurrentCourseData = GameProgressManager.Instance.GetNextCourseProgress();

        BottomSeason.CheckIfUnlocked();
        MiddleSeason.CheckIfUnlocked();
        TopSeason.CheckIfUnlocked();
    }

    public bool IsInputsBlocked()
    {
        // Input is blocked while the tutorial holds an input block or while either of the two
        // refill-energy tutorial steps is in progress.
        if (TutorialManager.Instance.InputBlock ||
            TutorialManager.Instance.IsInProgress(TutorialManager.TutorialIDs.ShowPopup1, TutorialManager.TutorialGroupIDs.GroupRefillEnergy) ||
            TutorialManager.Instance.IsInProgress(TutorialManager.TutorialIDs.ShowHighlight1, TutorialManager.TutorialGroupIDs.GroupRefillEnergy))
        {
            return true;
        }

        return false;
    }
}
