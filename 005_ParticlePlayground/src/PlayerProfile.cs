using System.Collections;
using TordeRel;

/// <summary>
/// The player's profile, kept in the player preferences.
/// </summary>
public class PlayerProfile : SingletonInitializationBehaviour<PlayerProfile>
{
    private bool persistentProfileLoaded;

    public static bool IsPersistentProfileLoaded()
    {
        return instance != null && instance.persistentProfileLoaded;
    }

    protected override IEnumerable AwakeEx()
    {
        InitializePersistentProfile();
        return base.AwakeEx();
    }

    /// <summary>
    /// The profile's values are read from the player preferences at each access, so loading
    /// only marks it available.
    /// </summary>
    public void InitializePersistentProfile()
    {
        persistentProfileLoaded = true;
    }
}
