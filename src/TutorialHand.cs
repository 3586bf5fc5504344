/*
 * A tutorial pointer hand that, in Start, registers with TutorialManager, looks up the UI camera
 * by scene path and hides itself. SetPosition later moves it onto a button and turns it according
 * to where it lands on screen.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour 
{
    [System.NonSerialized]
    public Transform _cachedTransform;
    [System.NonSerialized]
    public Camera UIRootCamera;

    private void Start()
    {
        TutorialManager.Instance.RegisterHand(this);
        _cachedTransform = transform;

        // Because TutorialHand is instantiated in GameView.prefab, we cannot assign camera reference via the Editor as in SoftTutorialPointer
        var cameraGO = GameObject.Find("UI Root/Camera");

        if (cameraGO == null)
        {
            cameraGO = GameObject.Find("UIGameplay/Camera");    // The game is being played via test tir?
        }

        UIRootCamera = cameraGO.GetComponent<Camera>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Places the hand at the centre of the button's collider bounds, keeping its own z. It then
    /// picks a z rotation from its screen position: 180 in the right quarter and bottom quarter,
    /// -70 elsewhere in the right quarter, 90 elsewhere in the bottom quarter, otherwise -20.
    /// Example: on a 1000 by 800 screen, x 900 and y 100 give 180.
    /// </summary>
    public void SetPosition(UIButton button)
    {
        Vector3 buttonPos = button.gameObject.collider.bounds.center;
        _cachedTransform.position = new Vector3(buttonPos.x,buttonPos.y,_cachedTransform.position.z);

        float rotationZDegree = -20;
        Vector3 screenPos = UIRootCamera.WorldToScreenPoint(_cachedTransform.position);
        if(screenPos.x > Screen.width * 0.75f)
        {
            if(screenPos.y < Screen.height * 0.25f)
            {
                rotationZDegree = 180;
            }
            else
            {
                rotationZDegree = -70;
            }
        }
        else
        {
            if(screenPos.y < Screen.height * 0.25f)
            {
                rotationZDegree = 90;
            }
        }
        _cachedTransform.rotation = Quaternion.Euler(0, 0, rotationZDegree);
    }
}
