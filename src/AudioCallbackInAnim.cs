/*
 * Receiver of the avatar animations' sound events. Unity requires it on every AvatarController
 * object (RequireComponent) so the clips' events find a target; the events themselves name the
 * sounds, and no script calls into it.
 */
using UnityEngine;

public class AudioCallbackInAnim : MonoBehaviour
{
}
