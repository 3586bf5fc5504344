/*
 * Places a projector shadow above the avatar's followed transform each frame, raised by YOffset
 * with z pinned to 0. It disables the projector while the avatar is ragdolled, has nothing to
 * follow, or GameManager holds no avatar.
 */
using UnityEngine;


public class BlobShadowComponent : MonoBehaviour
{
	#region Attributes
	private AvatarController _avatarController;
	public float YOffset = 2.0f;
    private Projector _projectorComponent;
    private Transform _cachedTransform;
	#endregion

	private void Awake()
	{
        _cachedTransform = transform;
        _projectorComponent = gameObject.GetComponent<Projector>();
	}

	private void Update()
	{
		if(GameManager.Instance.AvatarController != null)
		{
			// The AvatarController is fetched on the first frame an avatar exists and reused after
			// that.
			if( _avatarController == null )
			{
				_avatarController = GameManager.Instance.AvatarController.GetComponent<AvatarController>();
			}

            if (!_avatarController.IsRagdolled && _avatarController.TransformToFollow != null)
            {
                Vector3 transformPosition = _avatarController.TransformToFollow.position;

                _cachedTransform.position = new Vector3(transformPosition.x, transformPosition.y + YOffset, 0);
                _projectorComponent.enabled = true;
            }
            else
            {
                _projectorComponent.enabled = false;
            }
		}
		else
		{
            _projectorComponent.enabled = false;
		}
	}
}
