/*
 * Destroys its game object TimeToLive seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroyProjectile : MonoBehaviour {

    public float TimeToLive;

	// Use this for initialization
	void Start () {

        Destroy(gameObject, TimeToLive);
	}
}
