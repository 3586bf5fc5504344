/*
 * On Awake, gets the application context from Unity's current Android activity through JNI, starts
 * the Crittercism crash reporter with it, then sets its opt-out status to false.
 */
using UnityEngine;

public class Crittercism : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {

        Logger.Log("Initialise Crittercism");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject currentActivity = jo.Call<AndroidJavaObject>("getApplicationContext");
        AndroidJavaClass crittercism = new AndroidJavaClass("com.crittercism.app.Crittercism");

        crittercism.CallStatic("initialize", currentActivity, "MyKey");
        crittercism.CallStatic("setOptOutStatus", false);
    }
}
