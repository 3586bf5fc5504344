/*
 * Drives a character's energy bar and a label counting the courses that can be afforded. The bar
 * is green when at least one course is affordable; otherwise it is yellow with a refill countdown.
 * SetCurrentAvatar takes a snapshot of the character's energy. Each Update then asks the energy
 * system to refresh, detects changes, and lets CheckSpriteFill animate the fill toward the new
 * level one course-sized segment at a time. Refill or deplete listeners fire when the animation
 * reaches its target. OnRefillClicked gives a free refill the first time and routes later refills
 * to a hard-currency purchase.
 */
using UnityEngine;

public class EnergySystemUI : MonoBehaviour
{
    /// <summary>
    /// Amount of fill change per second, also used as the value of a full segment (1.0).
    /// </summary>
    public const float FillSpeed = 1.0f;

    public delegate void OnRefillCompleted();
    public delegate void OnDepleteCompleted();

	public GameObject EnergyGreen;
	public GameObject EnergyYellow;

	public TweenScale ScaleTween;
	public UISprite SpriteGreen;
	public UISprite SpriteYellow;

	public UILabel NbCourses;
	public UILabel RemainingTime;

	/// <summary>
	/// Energy values are raw points; _lastEnergy against _currentEnergy decides whether the
	/// animation runs up or down.
	/// </summary>
	private int _lastLowestEnergy;
	private int _lastEnergy;
	private int _currentEnergy;
	/// <summary>
	/// Run counts are energy divided by the cost per course, rounded down by integer division.
	/// </summary>
	private int _lastRunsAvailable;
	private int _currentRunsAvailable;
	private int _totalRunsPossible;
	
	private GameManager _gameManager;
	private EnergySystemManager _energySystem;
	
	/// <summary>
	/// _realPercentage is the animated share of total energy from 0 to 1 and _nextTarget the share
	/// it moves toward; _currentFill is the fill of the single segment being drawn.
	/// </summary>
	private float _nextTarget = FillSpeed;
	private float _realPercentage = FillSpeed;	
	private float _currentFill = FillSpeed;	
	
	private string _currentAvatar; 
	
	private OnRefillCompleted _onRefillCompleted;
	private OnDepleteCompleted _onDepleteCompleted;

    /// <summary>
    /// While true, OnRefillClicked returns at once, so no refill can be bought or granted.
    /// </summary>
    private bool _goingToGameplay = false;

    private const string REFILL_ITEM_ID = "com.wipeout2.RefillEnergy";

    /// <summary>
    /// Static, so every bar shares it; Start looks it up in the catalog only while it is still
    /// null.
    /// </summary>
    private static StoreItem _refillEnergyItem = null;

    public bool GoingToGameplay { get { return _goingToGameplay; } set { _goingToGameplay = value; } }



    public void AddRefillListener(OnRefillCompleted callback)
    {
        _onRefillCompleted += callback;
    }

    public void RemoveRefillListener(OnRefillCompleted callback)
    {
        _onRefillCompleted -= callback;
    }

    public void AddDepleteListener(OnDepleteCompleted callback)
    {
        _onDepleteCompleted += callback;
    }

    public void RemoveDepleteListener(OnDepleteCompleted callback)
    {
        _onDepleteCompleted -= callback;
    }
	
	// Use this for initialization
	void Awake()
    {
        CheckManagers();
    }
	
	void Start()
	{
        CheckManagers();

        if (_refillEnergyItem == null)
        {
            _refillEnergyItem = CatalogManager.Instance.GetInGameMoneyItem(REFILL_ITEM_ID);
        }

		SpriteGreen.spriteName = "energyBar_10";
		SpriteGreen.type = UISprite.Type.Filled;
		SpriteGreen.fillDirection = UISprite.FillDirection.Vertical;
		
		SpriteYellow.spriteName = "energyBarYellow_10";
		SpriteYellow.type = UISprite.Type.Filled;
		SpriteYellow.fillDirection = UISprite.FillDirection.Vertical;
		
		if(_gameManager.SelectedAvatar != null)
		{
			SetCurrentAvatar(_gameManager.SelectedAvatar.ReferenceName);
		}
	}
	
	void OnEnable()
	{
        CheckManagers();

		if(!string.IsNullOrEmpty(_currentAvatar))
		{
			// Re-enabling forces a fresh snapshot, because Update does not run while the component
			// is disabled and the energy may have changed meanwhile.
			SetCurrentAvatar(_currentAvatar, true);
		}
	}

    /// <summary>
    /// Lazily caches the game manager and its energy system. Every entry point calls this first, so
    /// the references exist whichever runs first.
    /// </summary>
    private void CheckManagers()
    {
        if (_gameManager == null)
        {
            _gameManager = GameManager.Instance;
        }
        if(_energySystem == null)
        {
            _energySystem = _gameManager.EnergySystem;
        }
    }

    // Update is called once per frame
	void Update () 
    {
        CheckManagers();

		// Lets the energy system apply time-based refills before the energy is read below.
		_energySystem.UpdateNow();
		
		if(!string.IsNullOrEmpty(_currentAvatar))
		{
			int energy = _energySystem.GetEnergyOf(_currentAvatar);
			// A change only moves the target, and the bar then animates toward it; for example,
			// energy 10 out of 15 sets _nextTarget to 0.667.
			if(energy != _currentEnergy)
			{
                if (ScaleTween != null)
                {
				    ScaleTween.PlayForward();
                }
				_lastEnergy = _currentEnergy;
				_currentEnergy = energy;
				_nextTarget = (float)_currentEnergy / (float)_energySystem.GetInitialEnergy();
			}
			
			// The countdown is written only while the yellow bar is active.
			if((EnergyYellow.activeSelf) && (RemainingTime != null))
			{
				System.TimeSpan time = _energySystem.GetRemainingTimeUntilFor(_currentAvatar, _energySystem.GetNextCeillingFor(_currentAvatar));
				
				// Hours are folded into the minutes, so a time of 1h05m09s shows as 65:09.
				RemainingTime.text = string.Format(	"{0}:{1:D2}",
			                                       	time.Hours * 60 + time.Minutes, 
			                                       	time.Seconds);
			}
            UpdateEnergyBar();
		}
	}
	
	public void SetCurrentAvatar(string avatarName, bool forced = false)
	{
        CheckManagers();

		// The same avatar is ignored unless forced, so repeated calls do not reset an animation
		// that is already running.
		if((_currentAvatar != avatarName) || (forced))
		{
			_currentAvatar = avatarName;
			
			// This snapshot reads energy from the skill-set manager, while Update reads it from
			// the energy system.
			_lastEnergy = _currentEnergy = SkillSetManager.Instance.GetEnergyOf(avatarName);
			
			int costPerCourse = _energySystem.GetCostPerCourse();
			int initialEnergy = _energySystem.GetInitialEnergy();
			// Example with a cost of 5 and a capacity of 15: energy 12 gives 3 possible runs, 2
			// available, an overall share of 0.8, and a segment fill of 2 / 5 = 0.4. Full energy
			// shows a full segment instead of 0.
			int remainingEnergy = _currentEnergy % costPerCourse;
			
			//Get the total amount of runs possible
			_totalRunsPossible = initialEnergy / costPerCourse;
			
			_realPercentage = _nextTarget =  (float)_currentEnergy / (float)initialEnergy;
			
			//Get the amount of runs available right now
			_currentRunsAvailable = _lastRunsAvailable = _currentEnergy / costPerCourse;
			
			_currentFill = (_currentEnergy >= initialEnergy) ? FillSpeed : (float)remainingEnergy / (float)costPerCourse;
			
			if(EnergyGreen.activeSelf)
			{
				SpriteGreen.fillAmount = _currentFill;
			}
			else
			{
				SpriteYellow.fillAmount = _currentFill;
			}
			
			NbCourses.text = _currentRunsAvailable.ToString();
			UpdateEnergyBar();
		}
	}
	
	private void UpdateEnergyBar()
	{
		CheckManagers();

        // costPerCourse is used for the energy bar fill comparison
        int costPerCourse = _energySystem.GetCostPerCourse();
        int initialEnergy = _energySystem.GetInitialEnergy();

		// The green bar needs at least one course's worth of energy; below that the yellow bar is
		// used.
		if(_currentEnergy >= costPerCourse)
		{
			if(!EnergyGreen.activeSelf)
			{
				// [HACK] This check is done so that no one can start a run without the tutorial
				bool isTutorialComplete = TutorialManager.Instance.IsInProgress( TutorialManager.TutorialIDs.CompleteGroup, TutorialManager.TutorialGroupIDs.GroupRefillEnergy);
				// While that tutorial step is in progress, the bar stays as it was and the
				// countdown text is blanked, even though a course is affordable.
				if(!isTutorialComplete)
				{
					EnergyGreen.SetActive(true);
					EnergyYellow.SetActive(false);
				}
				else
				{
					RemainingTime.text = string.Empty;
				}
			}
		}
		else 
		{
			if(!EnergyYellow.activeSelf)
			{
				EnergyGreen.SetActive(false);
				EnergyYellow.SetActive(true);
			}
		}

		// Check for sprite fill depending on the type
        if(EnergyGreen.activeSelf)
        {
            CheckSpriteFill(SpriteGreen, initialEnergy, costPerCourse);
        }
        else
        {
            CheckSpriteFill(SpriteYellow, initialEnergy, costPerCourse);
        }
	}
	
	private void CheckSpriteFill( UISprite sprite, int initialEnergy, int costPerCourse )
	{
        CheckManagers();
		// The bar animates while the animated share differs from the target and rests once they
		// match.
		if(_realPercentage != _nextTarget)
		{
			int changeDirection = (_currentEnergy < _lastEnergy) ? -1 : 1;
			// With FillSpeed at 1, a whole segment takes one second to fill or empty.
			float changeValue = Time.deltaTime * changeDirection * FillSpeed;
			
			_currentFill +=  changeValue ;
			// The overall share moves by the segment step divided by the number of segments; with
			// 3 runs possible, a 0.1 step moves it by about 0.033.
			_realPercentage += changeValue / _totalRunsPossible;
			_realPercentage = Mathf.Clamp01(_realPercentage);
			
			// Reaching either end of a segment means a course boundary was crossed. The run count
			// steps by one unless the energy's own count already equals the previous count, and
			// the segment wraps to its other end.
			if((_currentFill <= 0.0f ) || (_currentFill >= 1.0f))
			{
				_lastRunsAvailable = _currentRunsAvailable;
				_currentRunsAvailable = (_currentEnergy / costPerCourse == _lastRunsAvailable ) ? _currentRunsAvailable : _currentRunsAvailable + changeDirection;
				NbCourses.text = _currentRunsAvailable.ToString();
				
				_nextTarget = (float)_currentEnergy / (float)initialEnergy;
				
				if(_lastRunsAvailable > _currentRunsAvailable)
				{
					if(_currentFill <= 0.0f)
					{
						_currentFill = FillSpeed;
					}
				}
				else if(_lastRunsAvailable < _currentRunsAvailable)
				{
					if(_currentFill >= 1.0f)
					{
						_currentFill = 0.0f;
					}
				}
			}
			
			// An overshoot is snapped back to the target, and the listener for that direction
			// fires.
			if(changeDirection > 0)
			{
				if(_realPercentage > _nextTarget)
				{
					_realPercentage = _nextTarget;
					if(_onRefillCompleted != null)
					{
						_onRefillCompleted();
					}
				}
			}
			else if(changeDirection < 0)
			{
				if(_realPercentage < _nextTarget)
				{
					_realPercentage = _nextTarget;
					if(_onDepleteCompleted != null)
					{
						_onDepleteCompleted();
					}
				}
			}
		}
		else
		{
			// At rest, the run label is kept in sync with the energy. The listeners fire on every
			// call while the share rests at empty or full.
			_currentRunsAvailable = _currentEnergy/costPerCourse;
			if(_lastRunsAvailable != _currentRunsAvailable)
			{
				_lastRunsAvailable = _currentRunsAvailable;
				NbCourses.text = _currentRunsAvailable.ToString();
			}
			
			if(_realPercentage <= 0.0)
			{
                _currentFill = 0.0f;
				if(_onDepleteCompleted != null)
				{
					_onDepleteCompleted();
				}
			}
			
			if(_realPercentage >= 1.0)
			{
               	_currentFill = 1.0f;
				if(_onRefillCompleted != null)
				{
					_onRefillCompleted();
				}
			}
			
            // Plays the scale pulse started in Update backward once it has nearly finished.
            if((ScaleTween != null) && (ScaleTween.tweenFactor > 0.99f))
            {
				ScaleTween.PlayReverse();
            }
		}
		//Update the sprite real fill;
		sprite.fillAmount = _currentFill;
	}
	
	public void OnRefillClicked()
	{
        // We cannot buy refill energy once gameplay has been triggered
        if(GoingToGameplay)
        {
            return;
        }

        CheckManagers();

        // Check for the first time energy is refilled
        if(PlayerPrefs.GetInt("FisrtTimeRefillEnergy", 0) == 0)
        {
            Logger.Log("Refill Energy for the Very First Time! Like a virgin! Wooo ooooo!");

            // Set the flag
            PlayerPrefs.SetInt("FisrtTimeRefillEnergy", 1);

            // Do the free purchase
            _energySystem.RefillAllAvatar();
        }
        else
        {
            // We cannot refill if the item is not valid
            if(_refillEnergyItem == null)
            {
                return;
            }

            // We need to check using HC because characters only use HC
            float price = _refillEnergyItem.HardCurrencyPrice;
            // The confirmation popup is shown only when the player holds enough hard currency;
            // otherwise PurchaseItem is called directly.
            if(price <= InventoryManager.Instance.GetTotalHardCurrency())
            {
                // We show the popup first.
                CatalogManager.Instance.ShowConfirmPurchase(_refillEnergyItem, StoreItem.CurrencyType.HardCurrency);
            }
            else
            {
                CatalogManager.Instance.PurchaseItem(_refillEnergyItem, StoreItem.CurrencyType.HardCurrency, "RefillEnergy_purchased", true);
            }
        }
	}
}
