using UnityEngine;

/// <summary>
/// Builds in code the objects and components that the game's scenes would hold.
/// </summary>
public static class Scenes
{
    public const string Entry = "EntryScene";

    public static void Register()
    {
        Host.RegisterScene(Entry, BuildEntryScene);
    }

    /// <summary>
    /// The entry scene: the application object, kept across scene loads and unique by name.
    /// </summary>
    public static void BuildEntryScene()
    {
        var application = new GameObject("Application");
        application.AddComponent<UniqueGameObjectByName>();
        Object.DontDestroyOnLoad(application);
    }
}
