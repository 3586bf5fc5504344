/*
 * Bridges to Java classes through Unity's JNI wrappers. Each method gets the Unity player's
 * current activity, takes its application context, and calls a static method on a Java controller
 * class with that context and the caller's arguments. Notifications are scheduled and cancelled by
 * an integer ID plus a title and message, and the auto-rotation state is read back as a bool.
 * Every exception from the chain is caught and logged as a warning, so callers never see a throw.
 */
using UnityEngine;


public class AndroidNative {
	

	/*******************************************************************
	* Local Notifications
	*/
	
	
	public static void ScheduleLocalNotification(int uniqueID, string title, string message, int seconds) {
		// The lookups run inside the try too, so a missing Java class or method ends in a logged
		// warning rather than an exception.
		try {
			AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject ctx = activity.Call<AndroidJavaObject> ("getApplicationContext");
			AndroidJavaObject LocalNotificationsController = new AndroidJavaClass ("com.androidnative.localnotification.LocalNotificationsController");
			
			// Arguments go in the order context, ID, title, message, seconds; the Java method's
			// signature must match these types.
			LocalNotificationsController.CallStatic ("scheduleNotification", ctx, uniqueID, title, message, seconds);
		} catch(System.Exception ex) {
			Logger.LogWarning(ex.Message);
		}
	}
	
	public static void CancelLocalNotification(int uniqueID, string title, string message) {
		try {
			AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject ctx = activity.Call<AndroidJavaObject> ("getApplicationContext");
			AndroidJavaObject LocalNotificationsController = new AndroidJavaClass ("com.androidnative.localnotification.LocalNotificationsController");
		
			// Same lookup chain as scheduling, but no delay argument is passed.
			LocalNotificationsController.CallStatic ("cancelNotification", ctx, uniqueID, title, message);
		} catch(System.Exception ex) {
            Logger.LogWarning(ex.Message);
		}
	}


    /*******************************************************************
     * Screen Features
     */


    public static bool IsAutoRotationEnabled() {
        try {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
            AndroidJavaObject ctx = activity.Call<AndroidJavaObject> ("getApplicationContext");
            AndroidJavaObject LocalNotificationsController = new AndroidJavaClass ("com.androidnative.screenLockRotationManager.ScreenLockRotationManager");
            bool value = LocalNotificationsController.CallStatic<bool> ("isAutoRotationEnabled", ctx);
            return value;
        }catch(System.Exception ex) {
            Logger.LogWarning(ex.Message);
        }

        // Reached only when the Java call threw, so false stands for both a disabled setting and a
        // failed query.
        return false;
    }
		
	
}
