using TordeRel.AdProvider;
using UnityEngine;

/// <summary>
/// The ads: the application's ad provider with its networks, and the ad test screen.
/// </summary>
public static partial class Scenes
{
    public const string AdProviderTest = "AdProviderTest";

    /// <summary>
    /// The ad provider with the networks its fields name: Chartboost for the first fullscreen
    /// network, more apps and promotions, Ogury and Vungle for the second and third fullscreen
    /// network, and IronSource (Supersonic) for mediation only.
    /// </summary>
    private static void BuildAds(GameObject application)
    {
        Locations(application.AddComponent<AdProviderImplementation_Chartboost>());
        Locations(application.AddComponent<AdProviderImplementation_Ogury>());
        Locations(application.AddComponent<AdProviderImplementation_Vungle>());
        Locations(application.AddComponent<AdProviderImplementation_Supersonic>()).onlyInitializeForMediation = true;
        var ads = application.AddComponent<BridgeConstructorAdProvider>();
        ads.adProvider_Fullscreens2 = BridgeConstructorAdProvider.Provider.Ogury;
        ads.adProvider_Fullscreens3 = BridgeConstructorAdProvider.Provider.Vungle;
        ads.adProvider_Mediation1 = BridgeConstructorAdProvider.Provider.Supersonic;
    }

    /// <summary>
    /// Each location's settings, as the inspector makes them, with the location's name as its ID.
    /// </summary>
    private static T Locations<T>(T implementation) where T : AdProviderImplementationBase
    {
        foreach (AdLocation location in System.Enum.GetValues(typeof(AdLocation)))
        {
            var field = typeof(AdProviderImplementationBase).GetField("location_" + location);
            if (field != null)
            {
                field.SetValue(implementation, new AdProviderImplementationBase.LocationSettings { internalLocationID = location.ToString() });
            }
        }
        return implementation;
    }

    /// <summary>
    /// The ad test screen, whose immediate-mode buttons are pressed by their labels.
    /// </summary>
    public static void BuildAdProviderTest()
    {
        new GameObject(AdProviderTest).AddComponent<global::AdProviderTest>();
    }
}
