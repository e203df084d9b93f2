/*
 * Declares an empty Pushwoosh subtype with no members of its own.
 */
using UnityEngine;

public class PushNotificationsIOS : Pushwoosh {
}
