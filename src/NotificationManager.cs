/*
 * Schedules a next-day reminder with one of two randomly chosen messages. On enable it calls a
 * native Android notifier; SendNotification goes through the iOS local notification service
 * instead. The object persists across scenes.
 */
using UnityEngine;
using System;
using UnityEngine.iOS;

public class NotificationManager : MonoBehaviour {

	void Awake(){
		DontDestroyOnLoad (gameObject);
	}

	void OnEnable(){
		AndroidJavaObject notif = new AndroidJavaObject(
			"com.zeljkosassets.notifications.Notifier");
		string message=string.Empty;
		// Picks 0, 1 or 2, so the first message is chosen two times in three.
		int randomValue = UnityEngine.Random.Range (0, 3);
		if (randomValue <= 1) {
			message="It's mad out there! Let's make them more madder. Start those engines.";
		} else {
			message="Your Daily Reward is here. Let's drive those mad machines.";
		}

		notif.CallStatic("sendNotification","Mad Car Drive","Mad Car Drive",message,86400);
	}

	public void SendNotification(){
		string message=string.Empty;
		int randomValue = UnityEngine.Random.Range (0, 3);
		if (randomValue <= 1) {
			message="It's mad out there! Let's make them more madder. Start those engines.";
		} else {
			message="Your Daily Reward is here. Let's drive those mad machines.";
		}
		// The fire time is local time plus one day from the moment of the call.
		ScheduleNotificationForiOSWithMessage (message, DateTime.Now.AddDays (1));
	}

	private void ScheduleNotificationForiOSWithMessage(string text, DateTime fireDate) {
		LocalNotification notification = new LocalNotification ();
		notification.fireDate = fireDate;
		notification.alertBody = text;
		NotificationServices.ScheduleLocalNotification (notification);
	}

}
