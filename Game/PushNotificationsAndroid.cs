/// <summary>
/// Declares an empty Pushwoosh subtype with no members of its own.
/// </summary>
public class PushNotificationsAndroid : Pushwoosh
{
}
