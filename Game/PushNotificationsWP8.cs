/*
 * Declares an empty Pushwoosh subtype with no members of its own.
 */
using UnityEngine;

public class PushNotificationsWP8 : Pushwoosh {
}
