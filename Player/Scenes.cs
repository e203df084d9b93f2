using TordeRel.Tracker;
using UnityEngine;

/// <summary>
/// Builds in code the objects and components that the game's scenes would hold.
/// </summary>
public static class Scenes
{
    public const string Entry = "EntryScene";

    /// <summary>
    /// The game's own first scene after the entry scene.
    /// </summary>
    public const string StartMenu = "StartMenu";

    public static string FirstScene = StartMenu;

    public static string ShopURL = "https://shop.example.com/bridge";

    public static void Register()
    {
        Host.RegisterScene(Entry, BuildEntryScene);
    }

    /// <summary>
    /// The entry scene: the application object, kept across scene loads, with the services the
    /// game finds as singletons.
    /// </summary>
    public static void BuildEntryScene()
    {
        var application = new GameObject("Application");
        application.SetActive(false);
        application.AddComponent<UniqueGameObjectByName>();

        application.AddComponent<ShaderReferences>().shaders = new[] { "Unlit/Texture", "Sprites/Default", "Transparent/Diffuse" };

        var localizer = application.AddComponent<ConfigurableLocalizer>();
        localizer.localisations = new[]
        {
            new ConfigurableLocalizer.LanguageNameAndTextFile { name = "English", textFile = Resources.Load<TextAsset>("English") }
        };

        var tracker = new GameObject("Tracker");
        tracker.transform.SetParent(application.transform);
        tracker.AddComponent<Tracker>().initializeOnAwake = true;
        var analytics = new GameObject("UnityAnalytics");
        analytics.transform.SetParent(tracker.transform);
        var unityAnalytics = analytics.AddComponent<UnityAnalyticsTrackerImplementation>();
        unityAnalytics.appVersion = "Program";
        unityAnalytics.appVersionNumber = "1.0";

        application.AddComponent<PlayerProfile>();
        application.AddComponent<EntryScene>();

        var bridgeConstructor = application.AddComponent<BridgeConstructorApplication>();
        bridgeConstructor.applicationVersion = "1.0";
        bridgeConstructor.shopURL = ShopURL;
        bridgeConstructor.firstScene = FirstScene;

        Object.DontDestroyOnLoad(application);
        application.SetActive(true);
    }
}
