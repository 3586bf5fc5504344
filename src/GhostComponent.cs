/*
 * Moves an opponent marker along the track and shows arrows with its distance when it leaves the
 * player's view. Callers feed it GhostDistanceTime intervals and a config, then call StartGhost.
 * Each frame, Update finds the interval that contains the ghost's current x and interpolates x
 * across that interval by elapsed time, while y eases toward a fixed offset from the avatar. It
 * then compares the ghost's x with the avatar's to decide whether the back or forward arrow group
 * should fade in, and FadeArrow copies the label's alpha onto the whole group. GhostDistanceTime
 * holds one interval and its running elapsed time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GhostComponent : MonoBehaviour
{
	// Label with the backside arrows. ie. Label like 'v v'
    public UILabel LblBackArrow;
	// Label with the forwardside arrows. ie. Label like '^ ^'
    public UILabel LblForwardArrow;
	// Group of widgets on the back direction of the ghostface
	public GameObject BackGroup;
	// Group of widgets on the staringDirection direction of the ghostface
	public GameObject ForwardGroup;
	// Picture of a ghost, from behind
	public UITexture BackPicture;
	// Picture of a ghost, from front
	public UITexture ForwardPicture;
	// Picture of a Ballsy for when you're racing against Ballsy
	public Texture2D PictureBallsy;
	// Picture of a Blocky for when you're racing against Blocky
	public Texture2D PictureWorldOpponent;
	// Picture of a nopictureFriend for when you're want to use some random picture
	public Texture2D PictureFriendNoPicture;
	// Name label of the ghost player
	public UILabel NameLabel;
	// Picture texture of the ghost
	public UITexture PictureTexture;
    /// <summary>
    /// Vertical offset from the avatar's y that the ghost eases toward.
    /// </summary>
    public float RelativeYPosition = -2.5f;
    /// <summary>
    /// Multiplied by Time.deltaTime to give the fraction of the remaining y gap closed each frame;
    /// at 1 and 60 fps about 1.7% of the gap closes per frame.
    /// </summary>
    public float RelativeYDamping = 1f;
    /// <summary>
    /// Used as a fade rate rather than a duration: alpha changes by Time.deltaTime times this
    /// value, so the default 2 takes half a second to go from 0 to 1.
    /// </summary>
    public float TimeToFade = 2f;
    /// <summary>
    /// Ghost-minus-avatar x distance at or below which the ghost counts as behind and the back
    /// arrows show.
    /// </summary>
    public float BackArrowVisibleDistance = -5;
    /// <summary>
    /// Ghost-minus-avatar x distance at or above which the ghost counts as ahead and the forward
    /// arrows show.
    /// </summary>
    public float ForwardArrowVisibleDistance = 7;

	/// <summary>
	///	Is the game started
	/// </summary>
	private bool _isStarted = false;
	
	/// <summary>
	///	Is the game stopped
	/// </summary>
	private bool _isStopped = false;
	
	public bool IsStarted
	{
		get { return _isStarted; }
	}
	
	public bool IsStopped
	{
		get { return _isStopped; }
	}
	
    private Transform _cachedTransform;

    public Transform CachedTransform
    {
        get
        {
            return _cachedTransform;
        }
    }

    /// <summary>
	/// If the comparison is made against a balsy ghost
	/// </summary>
	private bool _isBalsy = true;
    /// <summary>
    /// Set by CheckIfVisible from the last stored distance; at most one of this and _isInFront is
    /// true, because the back threshold is negative and the forward one positive.
    /// </summary>
    private bool _isInBack = false;
    private bool _isInFront = false;
	
	/// <summary>
	///	If the comparison is made against a friend ghost this is the friend id
	/// </summary>
	private int _friendID;
	
	/// <summary>
	///	List of points the ghost is going to follow
	/// </summary>
    private List<GhostDistanceTime> _times = new List<GhostDistanceTime>();
    
    /// <summary>
    /// Whole-unit distance from the previous frame; it starts at -1 so the first frame counts as a
    /// change and the label text gets written.
    /// </summary>
    private float _distance = -1;

    //list of the frontElements so I only get them once
    UIWidget[] _frontList;
    UIWidget[] _backList;

    /// <summary>
    /// Registers with GameManager before deactivating itself, so others can find it while it stays
    /// hidden until StartGhost. Zeroing every child widget's alpha makes the arrow groups fade in
    /// from nothing the first time.
    /// </summary>
    void Awake()
    {
        GameManager.Instance.Ghost = this;
        
		_cachedTransform = transform;

		gameObject.SetActive(false);
		
		if( BackGroup != null )
		{
			_backList = BackGroup.GetComponentsInChildren<UIWidget>();
            if (_backList != null)
            {
				foreach( UIWidget _back in _backList)
					_back.alpha = 0;
            }

            BackGroup.SetActive(false);			
		}
		
		if( ForwardGroup != null )
		{
			_frontList = ForwardGroup.GetComponentsInChildren<UIWidget>();
            if (_frontList != null)
            {
				foreach( UIWidget _front in _frontList)
					_front.alpha = 0;
            }

            ForwardGroup.SetActive(false);
		}
    }
	
	/// <summary>
	///	Starts the process of showing and moving the ghost through the course. It is started manually by GhostController
	/// </summary>
	public void StartGhost()
    {
		// With no intervals, the ghost and both arrow groups stay hidden.
		if (_times.Count > 0)
		{
			float y = GameManager.Instance.AvatarController.CachedTransform.position.y + RelativeYPosition;
			// _times is kept sorted by StartX, so index 0 is the leftmost interval and the ghost
			// starts at its beginning.
			_cachedTransform.position = new Vector3(_times[0].StartX, y, 0);

			// If no interval contains the start x (for example, when the first interval has StartX
			// equal to EndX), nothing is shown and _isStarted stays false.
			GhostDistanceTime currentInterval = GetCurrentDistanceTime();

			if (currentInterval != null)
			{
				_isStarted = true;
				_isStopped = false;
				gameObject.SetActive(true);
				
				// A positive friend id takes priority over the Ballsy flag.
				if (_friendID > 0)
				{
					if (PictureTexture != null)
					{
						// Falls back to PictureFriendNoPicture when no picture comes back.
						Texture2D friendPicture = DemonwareManager.Instance.GetFriendPicture(_friendID);
						if (friendPicture == null)
						{
							friendPicture = PictureFriendNoPicture;
						}
						PictureTexture.mainTexture = friendPicture;
					}
					
					if (NameLabel != null)
					{
						string friendName = null;
						// The friend id is used as an index into FriendList; an id outside the
						// list, or an empty nickname, leaves the generic "Friend" name.
						if (_friendID >= 0 && DemonwareManager.Instance.FriendList != null && _friendID < DemonwareManager.Instance.FriendList.Count)
						{
							friendName = DemonwareManager.Instance.FriendList[_friendID].NickName;
						}
						
						if (string.IsNullOrEmpty(friendName))
						{
							friendName = "Friend";
						}
						
						NameLabel.text = friendName;
					}
				}
				else
				{
					if (!_isBalsy)
					{
						if (PictureTexture != null)
						{
							PictureTexture.mainTexture = PictureWorldOpponent;
						}
						
						if (NameLabel != null)
						{
							NameLabel.text = Localization.Get("UI_Ghost_WorldOpponent");
						}		
					}
					else
					{
						if (PictureTexture != null)
						{
							PictureTexture.mainTexture = PictureBallsy;
						}
						
						if (NameLabel != null)
						{
							NameLabel.text = Localization.Get("UI_Ghost_WorldOpponent");
						}
					}
				}
				
				// The back and forward pictures mirror whichever texture was picked above.
				if (PictureTexture != null)
				{
					if (BackPicture != null)
					{
						BackPicture.mainTexture = PictureTexture.mainTexture;
					}
					
					if (ForwardPicture != null)
					{
						ForwardPicture.mainTexture = PictureTexture.mainTexture;
					}
				}

				if (BackGroup != null)
				{
					BackGroup.SetActive(false);
				}
				
				if (ForwardGroup != null)
				{
					ForwardGroup.SetActive(false);
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
			
			if (BackGroup != null)
			{
				BackGroup.SetActive(false);
			}
			
			if (ForwardGroup != null)
			{
				ForwardGroup.SetActive(false);
			}
		}
    }
	
	void Update()
	{
		if (_isStarted)
		{
			if (GameManager.Instance.AvatarController != null)
			{
				GhostDistanceTime currentInterval = GetCurrentDistanceTime();
				
				if (currentInterval != null)
				{
                    // The target y is the avatar's y plus the offset, clamped to at least 1.
                    float y = GameManager.Instance.AvatarController.CachedTransform.position.y + RelativeYPosition;
                    //do not allow it to awkwardly jump to under the road
                    //cause we do not have proper art
                    if (y < 1.0f)
                    {
                        y = 1.0f;
                    }

					// x comes only from the interval's progress. Example: StartX 10, EndX 20,
					// TimeToComplete 4 and ElapsedTime 1 give x = 12.5. Mathf.Lerp clamps the
					// ratio to 0..1, so x stops at EndX, and from there the next frame's lookup
					// moves to whichever interval contains that x.
					_cachedTransform.position = new Vector3(Mathf.Lerp(currentInterval.StartX, currentInterval.EndX, currentInterval.ElapsedTime / currentInterval.TimeToComplete), 
                                                            Mathf.Lerp(_cachedTransform.position.y, y, RelativeYDamping * Time.deltaTime),
															0f);
					
					// Progress freezes while the game timer is paused, so the ghost holds its
					// place.
					if (!GameManager.Instance.UIManager.Timer.Paused)
					{
						currentInterval.ElapsedTime += Time.deltaTime;
					}
				}
				else
				{
                    // Past the last interval, x stays put while y keeps following the avatar; this
                    // branch does not apply the 1.0 floor.
                    float y = GameManager.Instance.AvatarController.CachedTransform.position.y + RelativeYPosition;

                    _cachedTransform.position = new Vector3(_cachedTransform.position.x, 
                                                            Mathf.Lerp(_cachedTransform.position.y, y, RelativeYDamping * Time.deltaTime),
                                                            0f);
					
					//when it reaches the end of the list
					_isStopped = true;
                }

                // The cast truncates toward zero. Example: ghost x 13.7 and avatar x 20 give -6.3,
                // which becomes -6; with the default thresholds that is at or below -5, so the
                // ghost counts as behind.
                int _ghostVisibleDistance = (int)(_cachedTransform.position.x - GameManager.Instance.AvatarController.CachedTransform.position.x);

                // CheckIfVisible reads _distance, which still holds the previous frame's value, so
                // the arrow state lags the distance by one frame.
                if (!CheckIfVisible())
                {
                    if (_isInBack && (LblBackArrow != null))
                    {
                        if (BackGroup != null)
                            BackGroup.SetActive(true);

                        //set the label only if the distance changed
                        if (_distance != _ghostVisibleDistance)
                            LblBackArrow.text = string.Format(Localization.Get("Distance_Mesurement"), Mathf.Abs(_ghostVisibleDistance).ToString());
                    }
                    else if (_isInFront && (LblForwardArrow != null))
                    {
                        if (ForwardGroup != null)
                            ForwardGroup.SetActive(true);

                        //set the label only if the distance changed
                        if (_distance != _ghostVisibleDistance)
                            LblForwardArrow.text = string.Format(Localization.Get("Distance_Mesurement"), Mathf.Abs(_ghostVisibleDistance).ToString());
                    }
                }

                // Stored after the comparison above so the next frame can tell whether the label
                // text needs rewriting.
                _distance = _ghostVisibleDistance;

                // Both labels are faded every frame: the side that applies fades in and the other
                // fades out.
                FadeArrow(_isInBack, LblBackArrow);
                FadeArrow(_isInFront, LblForwardArrow);
            }
		}
	}
	
	/// <summary>
	///	Adds a ghost distance/time point to the ghost list
	/// </summary>
	public void AddDistanceTime(GhostDistanceTime distanceTime)
	{
		// Sorting after every add keeps _times[0] as the leftmost interval for StartGhost and
		// keeps lookups in x order.
		_times.Add(distanceTime);
		_times.Sort((GhostDistanceTime a, GhostDistanceTime b) => { return a.StartX.CompareTo(b.StartX); });
	}
	
	/// <summary>
	///	Adds a config for the ghost (the mode and the player who is being reproduced)
	/// </summary>
	public void AddConfig(int FriendID, bool isBallsy)
	{
		_isBalsy = isBallsy;
		_friendID = FriendID;
	}
	
	/// <summary>
	///	Returns the current distance/time point based on the current position of the ghost
	/// </summary>
	public GhostDistanceTime GetCurrentDistanceTime()
	{
		// Each interval covers the half-open range from StartX up to but not including EndX; the
		// first match in StartX order wins, and null means the ghost is outside every interval.
		return _times.FirstOrDefault(x => (_cachedTransform.position.x >= x.StartX && _cachedTransform.position.x < x.EndX));
	}
    /// <summary>
    /// Sets both side flags from the stored distance and returns true when the ghost is within the
    /// on-screen band between the two thresholds.
    /// </summary>
    private bool CheckIfVisible()
    {
        _isInBack = _distance <= BackArrowVisibleDistance;
        _isInFront = _distance >= ForwardArrowVisibleDistance;
        return !_isInBack && !_isInFront;
    }

    /// <summary>
    /// Moves the label's alpha one step toward 1 or 0, then either hides the matching group once it
    /// reaches 0 or copies the label's alpha onto every widget in that group. Which group is used
    /// depends on whether the label is LblBackArrow.
    /// </summary>
    private void FadeArrow(bool corresponding, UILabel label)
    {
        //just show the label
        if (corresponding && label.alpha < 1)
            label.alpha += Time.deltaTime * TimeToFade;
        else if (!corresponding && label.alpha > 0)
            label.alpha -= Time.deltaTime * TimeToFade;

        //work out the label visibility state
        if (label.alpha <= 0)
        {
            if (label == LblBackArrow)
            {
                if (BackGroup != null)
                                BackGroup.SetActive(false);
            }
            else
            {
                if (ForwardGroup != null)
                                ForwardGroup.SetActive(false);
            }
            return;
        }
        
            // Every widget in the group takes the label's alpha, so the picture and arrows fade
            // together.
            if (label != LblBackArrow)
			{
				if (_frontList != null)
				{
					foreach (UIWidget _widget in _frontList)
					{
						_widget.alpha = label.alpha;
					}
				}
			}
			else
			{
				if (_backList != null)
				{
					foreach (UIWidget _widget in _backList)
					{
						_widget.alpha = label.alpha;
					}
				}
			}
    }
}

/// <summary>
/// One timed stretch of the ghost's path: the ghost travels from StartX to EndX over TimeToComplete
/// seconds.
/// </summary>
public class GhostDistanceTime
{
	private float _startX;
	private float _endX;
	private float _timeToComplete;
	
	public float StartX
	{
		get { return _startX; }
	}
	
	public float EndX
	{
		get { return _endX; }
	}
	
	public float TimeToComplete
	{
		get { return _timeToComplete; }
	}
	
	/// <summary>
	/// Advanced by GhostComponent.Update while the timer is not paused; divided by TimeToComplete,
	/// it gives the 0..1 progress along the interval.
	/// </summary>
	public float ElapsedTime = 0;
	
	public GhostDistanceTime(float startX, float endX, float timeToComplete)
	{
		_startX = startX;
		_endX = endX;
		_timeToComplete = timeToComplete;
		
		ElapsedTime = 0;
	}
}
