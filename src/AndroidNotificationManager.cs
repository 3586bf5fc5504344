/*
 * Thin static pass-through that forwards scheduling and cancelling of local notifications to
 * AndroidNative with the arguments unchanged.
 */
using UnityEngine;

public class AndroidNotificationManager {

	public static void ScheduleLocalNotification (int uniqueID, string title, string message, int seconds) {
		AndroidNative.ScheduleLocalNotification (uniqueID, title, message, seconds);
	}
	
	public static void CancelLocalNotification (int uniqueID, string title, string message) {
		AndroidNative.CancelLocalNotification (uniqueID, title, message);
	}
}
