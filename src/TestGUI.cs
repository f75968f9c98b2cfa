/*
 * Shows a debug button that asks the native Android notifier for a test notification, which the
 * label gives a 5-second delay.
 */
using UnityEngine;

using Soomla;

public class TestGUI : MonoBehaviour {

    void OnGUI() {

		if (GUI.Button(new Rect(5, 5, 300, 100), "Send Notification in 5 seconds")) {
		  	AndroidJavaObject notif = new AndroidJavaObject(
			  "com.zeljkosassets.notifications.Notifier");
		  	notif.CallStatic("sendNotification","Test Name","Test Title","Test Label",5);
		  	notif.Dispose();
		}

    }
}
