/*
 * Forwards clipboard and local-notification requests from Unity C# to static methods of a Java
 * bridge class through Unity's JNI wrappers. Each method gets the current activity from
 * UnityPlayer, loads the bridge class and calls one of its static methods with the activity as the
 * first argument. If any lookup yields null, it logs which one and does nothing else.
 */
using UnityEngine;

public class AndroidLocalNotificationBridge {

	public static void CopyTextToClipboard(string text) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (jc != null) {
			AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
			if (context != null) {
				AndroidJavaClass ajc = new AndroidJavaClass("com.midaria.cooltimer.Bridge");
				if (ajc != null) {
					ajc.CallStatic("CopyTextToClipboard", context, text);
				} else {
					Debug.Log("Android.CopyTextToClipboard.ajc == null");
				}
			} else {
				Debug.Log("Android.CopyTextToClipboard.context == null");
			}
		} else {
			Debug.Log("Android.CopyTextToClipboard.jc == null");
		}
	}

	public static void ScheduleNotification(long secondsFromNow, string timerName, int timerId, int timerType, string soundName, string bundleName) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (jc != null) {
			AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
			if (context != null) {
				AndroidJavaClass ajc = new AndroidJavaClass("com.midaria.cooltimer.Bridge");
				if (ajc != null) {
					// The arguments are passed to the Java method by name and position, so their
					// order and types (secondsFromNow as a long) must match its signature.
					ajc.CallStatic("ScheduleNotification", context, secondsFromNow, timerName, timerId, timerType, soundName, bundleName);
				} else {
					Debug.Log("Android.ScheduleNotification.ajc == null");
				}
			} else {
				Debug.Log("Android.ScheduleNotification.context == null");
			}
		} else {
			Debug.Log("Android.ScheduleNotification.jc == null");
		}
	}

	public static void CancelAllNotifications(int timersCount) {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (jc != null) {
			AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
			if (context != null) {
				AndroidJavaClass ajc = new AndroidJavaClass("com.midaria.cooltimer.Bridge");
				if (ajc != null) {
					ajc.CallStatic("HideAllVisibleNotifications", context);
					// Only IDs 0 through timersCount-1 are cancelled: with timersCount 3, IDs 0, 1
					// and 2 are cancelled, and a count of zero or less cancels none.
					for (int i = 0; i < timersCount; ++i) {
						ajc.CallStatic("CancelNotification", context, i);
					}
				} else {
					Debug.Log("Android.CancelAllNotifications.ajc == null");
				}
			} else {
				Debug.Log("Android.CancelAllNotifications.context == null");
			}
		} else {
			Debug.Log("Android.CancelAllNotifications.jc == null");
		}
	}

}
