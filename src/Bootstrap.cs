/*
 * Keeps the first instance alive across scene loads as Instance and destroys the GameObject of any
 * later duplicate.
 */
using UnityEngine;

public class Bootstrap : MonoBehaviour {

	public static Bootstrap Instance;

	public Bootstrap() {
	}

	void Awake() {
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(this);
		} else {
			Destroy(gameObject);
		}
	}

}
