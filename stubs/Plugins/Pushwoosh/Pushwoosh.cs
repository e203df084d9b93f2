// Stand-in for the Pushwoosh push notification plug-in: there is no push service on this machine,
// so a registration is answered at once with the failure event and no notification is ever
// delivered.
using System;
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
    public const string NoPushService = "No push notification service on this device";

    private static Pushwoosh instance;

    public static string ApplicationCode { get; set; }
    public static string GcmProjectNumber { get; set; }
    public static bool disabled { get; set; }

    /// <summary>
    /// The one there is, else a new one on an object kept across scene loads.
    /// </summary>
    public static Pushwoosh Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Pushwoosh>();
            }
            if (instance == null)
            {
                var go = new GameObject("Pushwoosh");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Pushwoosh>();
            }
            return instance;
        }
    }

    public event Action<string> OnRegisteredForPushNotifications;
    public event Action<string> OnFailedToRegisteredForPushNotifications;
    public event Action<string> OnPushNotificationsReceived;

    public void RegisterForPushNotifications()
    {
        if (disabled)
        {
            return;
        }
        if (OnFailedToRegisteredForPushNotifications != null)
        {
            OnFailedToRegisteredForPushNotifications(NoPushService);
        }
    }
}
