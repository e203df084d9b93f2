/*
 * Each time the component is enabled, it writes the inspector values into the static Pushwoosh
 * settings. When the component's flag is set and an instance exists, it also subscribes logging
 * handlers to the registration and notification events and asks for registration. OnDisable
 * removes the same handlers under the same condition. The handlers only log, and keep the latest
 * error or payload text in a private field.
 */
using UnityEngine;

public class TorderelPushwooshNotificator : MonoBehaviour {
	
	private string notificationText = "Pushwoosh is not initialized";
	public string pushwooshAppCode;
	public string pushwooshGcmProjectNumber;
	public bool pushwooshEnabled = true;
	
	void OnEnable() {
		if (pushwooshEnabled)
			Debug.Log ("Enable Pushwoosh with AppID "+pushwooshAppCode);
		else
			Debug.Log ("Disable Pushwoosh");
		// These static settings are written even when the flag is false, so turning it off here
		// also marks Pushwoosh as disabled.
		Pushwoosh.disabled = !pushwooshEnabled;
		Pushwoosh.ApplicationCode = pushwooshAppCode;
		Pushwoosh.GcmProjectNumber = pushwooshGcmProjectNumber;
		// The handlers are attached before RegisterForPushNotifications, so they are in place when
		// registration reports back.
		if(Pushwoosh.Instance && pushwooshEnabled) {
			Pushwoosh.Instance.OnRegisteredForPushNotifications += onRegisteredForPushNotifications;
			Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += onFailedToRegisteredForPushNotifications;
			Pushwoosh.Instance.OnPushNotificationsReceived += onPushNotificationsReceived;
			
			Pushwoosh.Instance.RegisterForPushNotifications();
		}
	}

	void OnDisable() {
		if(Pushwoosh.Instance && pushwooshEnabled) {
			Pushwoosh.Instance.OnRegisteredForPushNotifications -= onRegisteredForPushNotifications;
			Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications -= onFailedToRegisteredForPushNotifications;
			Pushwoosh.Instance.OnPushNotificationsReceived -= onPushNotificationsReceived;
		}
	}
	
	void onRegisteredForPushNotifications(string token) {
		Debug.Log("Pushwoosh Token: " + token);
	}	
	
	void onFailedToRegisteredForPushNotifications(string error) {
		notificationText = "Error ocurred while registering to push notifications: \n" + error;
		Debug.Log(notificationText);
	}	
	
	void onPushNotificationsReceived(string payload) {
		notificationText = "Received push notification: \n" + payload;
		Debug.Log(notificationText);
	}		
}
