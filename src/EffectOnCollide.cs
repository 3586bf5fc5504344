/*
 * Spawns the effect prefab when something enters this trigger, at the nearest point on this
 * collider's bounds, using this object's rotation.
 */
using UnityEngine;

public class EffectOnCollide : MonoBehaviour
{
    public GameObject effect;
    private Transform _cachedTransform;


	// Use this for initialization
	void Awake ()
    {
        // cache the transform
        _cachedTransform = transform;
	}
	

    private void OnTriggerEnter(Collider other)
    {
        Instantiate(effect, collider.ClosestPointOnBounds(other.transform.position), _cachedTransform.rotation);
    }
}
