/*
 * Shows the splash visuals at start. Once more than three seconds of frame time have passed while
 * the device-not-supported object is inactive, it asks GameFlowService for a single transition to
 * the main menu.
 */
using UnityEngine;
using Attachments;

public class SplashScreen : MonoBehaviour
{
    [SerializeField]
    public GameObject ABC = null;

    [SerializeField]
    public GameObject Background = null;

    [SerializeField]
    public GameObject DeviceNotSupported = null;

    private float _timer = 0f;
    private bool _transitionRequested = false;

    private float _stayTime = 3f;
    // Start is called before the first frame update
    void Start ()
    {
        if (ABC != null && Background != null && DeviceNotSupported != null)
        {
            NGUITools.SetActive (ABC, true);
            DeviceNotSupported.SetActive (false);
            NGUITools.SetActive (Background, true);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The timer only advances while that object is hidden, so activating it holds the splash
        // screen indefinitely.
        if (DeviceNotSupported.activeSelf == false)
        {
            _timer += Time.deltaTime;
            // _timer keeps growing after the deadline, so _transitionRequested is what limits the
            // request to one call.
            if (_timer > _stayTime && !_transitionRequested)
            {
                UnityService<GameFlowService>.Instance.RequestMainTransition (MainContextGroup.ContextUid.MainMenu);
                _transitionRequested = true;
            }
        }
    }
}
