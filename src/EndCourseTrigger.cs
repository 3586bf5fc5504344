/*
 * Ends the course when the avatar's hips enter this trigger. Entry stops the course, hides the
 * HUD, takes input away and forces the character forward. From then on, Update calls MoveToCenter
 * every frame, which waits until any slide animation ends and the character is grounded, then
 * centres it on the trigger's position. Only once it is centred does it call
 * GameManager.OnEndCourse. Leaving the trigger hands input back.
 */
using UnityEngine;


/// <summary>
/// End course trigger.
/// </summary>
public class EndCourseTrigger : MonoBehaviour
{
    bool _moveToCenter;
    private AvatarController _avatarControllerScript;   //Varianle for the character controller.
    private Animator _characterAnimator;    //Variable for the character animator component.
    private Transform _cachedTransform; //Cached transform component.
    private GameManager _gameManager;   //Game manager
    public float timeToEndCourseInSeconds = 3f;
    bool _endOnce = true;

    private void Awake()
    {
        _cachedTransform = transform;
        _moveToCenter = false;
        _gameManager = GameManager.Instance;
    }

    private void Update()
    {
        if (_moveToCenter)
        {
            MoveToCenter();
        }
    }

    /// <summary>
    /// This method is used when some other game object has triggered the end.    
    /// </summary>
    /// <param name="hit"></param>
    private void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.layer == Impact.AvatarLayer)
        {
            if (hit.CompareTag("Hips"))
            {
                _gameManager.CourseInProgress = false;
                _gameManager.UIManager.HUD.SetActive(false);
                // The avatar root is the hips collider's grandparent; the controller and the
                // Animator are both fetched from there.
                Transform characterTransform = hit.transform.parent.parent;
                _avatarControllerScript = characterTransform.GetComponent<AvatarController>();
                _avatarControllerScript.ForceGoForward = true;
                _characterAnimator = characterTransform.GetComponent<Animator>();
                _avatarControllerScript.InputActivated = false;
                _characterAnimator.SetBool(AnimatorHashIds.SlideInRequested, false);
                _moveToCenter = true;
            }
        }
    }

    /// <summary>
    /// Class user when some other Game object leaves the trigger.
    /// </summary>
    /// <param name="hit"></param>
    public void OnTriggerExit(Collider hit)
    {
        //Give the input back to the user when the character leaves the trigger.
        if (hit.gameObject.layer == Impact.AvatarLayer)
        {
            if (hit.CompareTag("Hips"))
            {
                _avatarControllerScript.InputActivated = true;
            }
        }


    }

    void MoveToCenter()
    {
        // The base-layer states SlideIn, Slide and SlideOut count as sliding, and centring is
        // deferred until none of them is playing.
        bool grooming = false;
        //Check if the character is still in slide or grooming state.
        if (_characterAnimator != null)
        {
            if (_characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base.SlideIn") || _characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base.Slide") || _characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base.SlideOut"))
            {
                grooming = true;
            }
        }
       
        if (_avatarControllerScript)
        {
            // _endOnce stays false after the course has ended, so re-entering the trigger sets
            // _moveToCenter again but cannot end the course a second time.
            if (grooming == false && _endOnce && _avatarControllerScript.IsOnGround)
            {
                _avatarControllerScript.PlayerHasControl = false;

                //If the character is not on center, then move it to center.
                if (!_avatarControllerScript.CharacterAtCenter)
                {
                    _avatarControllerScript.CenterCharacter(_cachedTransform.position);
                }
                else
                {
                    // Finally call local trigger method to call end course. 
                    TriggerEndCourse();
                }
            }
        }
        else
        {
            // Finally call local trigger method to call end course. 
            TriggerEndCourse();
        }    
    }

    /// <summary>
    /// Ends the course only when the character is centred, then clears both flags so this runs once
    /// and Update stops calling MoveToCenter.
    /// </summary>
    void TriggerEndCourse()
    {
        if (_gameManager != null && _avatarControllerScript.CharacterAtCenter)
        {
            _endOnce = false;
            _moveToCenter = false;
            _gameManager.OnEndCourse();
        }
    }
}
