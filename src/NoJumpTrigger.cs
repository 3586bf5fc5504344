/*
 * Turns off jumping while the avatar's hips are inside this trigger and turns it back on when they
 * leave. Only the Hips tag is checked, not the layer, and the AvatarController is taken from the
 * hips' grandparent transform.
 */
using UnityEngine;

public class NoJumpTrigger : MonoBehaviour
{
    /// <summary>
    /// This method is used when some other game object has triggered the no jump. 
    /// </summary>
    /// <param name="hit"></param>
    private void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Hips")
        {
            Transform characterTransform = hit.transform.parent.parent;
            AvatarController _avatarControllerScript = characterTransform.GetComponent<AvatarController>();
            _avatarControllerScript.PlayerCanJump = false;
        }
    }

    /// <summary>
    /// Class user when some other Game object leaves the trigger.
    /// </summary>
    /// <param name="hit"></param>
    private void OnTriggerExit(Collider hit)
    {
        if (hit.tag == "Hips")
        {
            Transform characterTransform = hit.transform.parent.parent;
            AvatarController _avatarControllerScript = characterTransform.GetComponent<AvatarController>();
            // The flag is a single bool, so leaving any such zone re-enables jumping.
            _avatarControllerScript.PlayerCanJump = true;
        }
    }
}
