/*
 * Tests that use the whole game start it through the Launcher and check the ad code only by
 * counting lines it writes to Host.Log. The other tests build their own hub on one GameObject
 * holding three recording Network components. Each Network's calls list then shows, in order,
 * which network was asked to init, cache, show, report or deinit. The static AdProvider methods
 * reach whatever hub exists, and the last test calls them when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using TordeRel.AdProvider;
using TordeRel.InAppStore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;

/// <summary>
/// The ads: the game asks for them where its code does, every network's stand-in has none and the
/// game goes on; then the hub's rules with networks of the test's own.
/// </summary>
public class AdTests : WorldTest
{
    /// <summary>
    /// Runs 30 frames after launching so the scene and its ad objects have started before the test
    /// acts.
    /// </summary>
    private static void Start(string scene = null)
    {
        Launcher.Start(scene);
        Host.Frames(30);
    }

    /// <summary>
    /// Matches by prefix, so one call can count a whole family of lines: "AdProvider:" counts every
    /// line the hub wrote.
    /// </summary>
    private static int Lines(string start)
    {
        return Host.Log.Count(line => line.StartsWith(start));
    }

    [Fact]
    public void TheWorldMapAsksForItsPromotionAndGoesOnWithoutOne()
    {
        Start();
        LevelTest.Run("press PlayButton");
        LevelTest.Run("frames 10");
        Assert.Equal(Scenes.WorldMap, SceneManager.GetActiveScene().name);
        // Exactly one line means the world map asked once for its promotion, and the next steps
        // show the game did not stop waiting for it.
        Assert.Equal(1, Lines("AdProvider: AdProviderImplementation_Chartboost has no Promotion at WorldMap"));
        LevelTest.Run("press OKButton");
        LevelTest.Run("frames 3");
        LevelTest.Run("press Region0");
        LevelTest.Run("frames 10");
        Assert.Equal("Region0", SceneManager.GetActiveScene().name);

        // The pirated-app display ads are switched off in the code, so nothing is marked.
        Assert.False(PlayerPrefs.HasKey("PiracyDetected"));
    }

    [Fact]
    public void TheAdTestScreensButtonsAskTheirNetworksWhichHaveNone()
    {
        Start(Scenes.AdProviderTest);
        foreach (var location in new[] { "Default", "GameStart", "LevelStart", "LevelFinished" })
        {
            LevelTest.Run("press Ad: " + location);
            LevelTest.Run("press Promo: " + location);
            foreach (var network in new[] { "Chartboost", "Ogury", "Vungle" })
            {
                // Each of the four locations gives one fullscreen line per network and one
                // promotion line, 4 × (3 + 1) = 16 lines.
                Assert.Equal(1, Lines("AdProvider: AdProviderImplementation_" + network + " has no FullscreenAd at " + location));
            }
            Assert.Equal(1, Lines("AdProvider: AdProviderImplementation_Chartboost has no Promotion at " + location));
        }
        LevelTest.Run("press More Games");
        Assert.Equal(1, Lines("AdProvider: AdProviderImplementation_Chartboost has no more apps"));
        // The 16 location lines plus the single more-apps line make 17, so no button asked any
        // network a second time.
        Assert.Equal(17, Lines("AdProvider:"));
    }

    [Fact]
    public void APurchaseIsReportedToEveryNetwork()
    {
        Start();
        InAppStore.FireProductPurchaseSucceeded(InAppStore.GetProduct("Dlc1"), new InAppStorePurchaseInfo());
        // The purchase reaches the networks only after 60 frames have run, and all four,
        // Supersonic included, must report it once.
        Host.Frames(60);
        foreach (var network in new[] { "Chartboost", "Ogury", "Vungle", "Supersonic" })
        {
            Assert.Equal(1, Lines("AdProvider: Dlc1 purchased reported to AdProviderImplementation_" + network));
        }
    }

    /// <summary>
    /// A network with ads ready where the test puts them; it records what it is asked.
    /// </summary>
    private class Network : AdProviderImplementationBase
    {
        /// <summary>
        /// Each entry is one call in the order it was made, such as "init" or "cache D", so a test
        /// compares the whole history as one string.
        /// </summary>
        public readonly List<string> calls = new List<string>();
        /// <summary>
        /// Internal location IDs that have an ad ready; showing one removes it, so each ready ad is
        /// shown once.
        /// </summary>
        public readonly HashSet<string> ready = new HashSet<string>();

        public override void Init() { calls.Add("init"); }
        public override void DeInit() { calls.Add("deinit"); }
        protected override void _CacheFullscreenAd(string id) { calls.Add("cache " + id); }
        protected override void _ShowFullscreenAd(string id) { calls.Add("show " + id); ready.Remove(id); }
        protected override bool _HasCachedFullscreenAd(string id) { return ready.Contains(id); }
        protected override void _ShowRewardedVideo(string id) { calls.Add("rewarded " + id); }
        /// <summary>
        /// An empty feature set, since these tests only use fullscreen ads, promotions, rewarded
        /// videos and purchase reports.
        /// </summary>
        public override AdProviderImplementationFeatures GetSupportedFeatures() { return new AdProviderImplementationFeatures(); }

        public override void ReportIAPState(AdProvider.InAppPurchase iap, AdProvider.InAppPurchaseState state)
        {
            calls.Add(state + " " + iap.productIdentifier);
        }
    }

    /// <summary>
    /// Interstitials from the first network, then the second; the game start's from the third,
    /// promotions from the second only.
    /// </summary>
    private class Hub : AdProvider
    {
        protected override void _CreateImplementations()
        {
            // The three Network components come back in the order Networks added them, so
            // networks[0] is n[0] in the tests.
            var networks = GetComponents<Network>();
            AddImplementation(ImplementationClass.Interstitial, networks[0]);
            AddImplementation(ImplementationClass.Interstitial, networks[1]);
            AddImplementation(ImplementationClass.Interstitial_Start, networks[2]);
            AddImplementation(ImplementationClass.Promotion, networks[1]);
            // A null entry in the promotion list; the first test shows a promotion still asks only
            // the second network.
            AddImplementation(ImplementationClass.Promotion, null);
        }
    }

    /// <summary>
    /// Builds the hub used by the later tests and returns its networks.
    /// </summary>
    private static Network[] Networks()
    {
        var go = new GameObject("Ads");
        // The object stays inactive while components are added, so the location settings below are
        // in place before the components are switched on.
        go.SetActive(false);
        var networks = new[] { go.AddComponent<Network>(), go.AddComponent<Network>(), go.AddComponent<Network>() };
        foreach (var network in networks)
        {
            network.location_Default = new AdProviderImplementationBase.LocationSettings { internalLocationID = "D" };
            network.location_GameStart = new AdProviderImplementationBase.LocationSettings { internalLocationID = "G" };
            // Only these three locations get IDs; the tests use D, G and W for Default, GameStart
            // and WorldMap.
            network.location_WorldMap = new AdProviderImplementationBase.LocationSettings { internalLocationID = "W" };
        }
        go.AddComponent<Hub>();
        go.SetActive(true);
        return networks;
    }

    /// <summary>
    /// Joins the calls with ", ", for example "init, show D, cache W".
    /// </summary>
    private static string Calls(Network network)
    {
        return string.Join(", ", network.calls);
    }

    [Fact]
    public void TheFirstNetworkWithAnAdReadyForTheLocationsKindShowsItAndTheOthersCacheOne()
    {
        // Trace: Default goes through the interstitials; n[0] has no D ready and caches one, then
        // n[1], which has D, shows it. GameStart belongs to Interstitial_Start, so only n[2] is
        // asked, and it caches G. The WorldMap promotion asks only n[1], which caches W.
        var n = Networks();
        n[1].ready.Add("D");
        AdProvider.ShowFullscreenAd(AdLocation.Default);
        AdProvider.ShowFullscreenAd(AdLocation.GameStart);
        AdProvider.ShowPromotion(AdLocation.WorldMap);
        Assert.Equal("init, cache D", Calls(n[0]));
        Assert.Equal("init, show D, cache W", Calls(n[1]));
        Assert.Equal("init, cache G", Calls(n[2]));

        // Once n[0] has D ready it shows it first, and n[1] is not asked at all, since its calls
        // stay unchanged.
        n[0].ready.Add("D");
        AdProvider.ShowFullscreenAd(AdLocation.Default);
        Assert.Equal("init, cache D, show D", Calls(n[0]));
        Assert.Equal("init, show D, cache W", Calls(n[1]));
    }

    [Fact]
    public void ARefusedAdPassesToTheNextNetwork()
    {
        var n = Networks();
        n[0].ready.Add("D");
        n[1].ready.Add("D");
        // With fullscreen off at Default, n[0] is neither asked to show nor to cache, although it
        // has D ready, and n[1] shows.
        n[0].location_Default.supportFullscreen = false;
        AdProvider.ShowFullscreenAd(AdLocation.Default);
        Assert.Equal("init", Calls(n[0]));
        Assert.Equal("init, show D", Calls(n[1]));
    }

    [Fact]
    public void EachNetworkIsInitializedOnceHearsOfAPurchaseAndEndsWithTheHub()
    {
        var n = Networks();
        var purchase = new AdProvider.InAppPurchase { productIdentifier = "Dlc1", quantity = 1 };
        AdProvider.ReportIAPState(purchase, AdProvider.InAppPurchaseState.purchased);
        // Destroying the hub is what makes each network get deinit, after exactly one init and the
        // purchase report.
        Object.DestroyImmediate(Object.FindObjectOfType<Hub>());
        Assert.All(n, network => Assert.Equal("init, purchased Dlc1, deinit", Calls(network)));
    }

    [Fact]
    public void ARewardedVideoIsShownAgainOnceItsMinimumMinutesHavePassed()
    {
        var network = Networks()[0];
        network.location_Default.supportRewardedVideos = true;
        network.location_Default.minimumMinutesBetweenRewardedVideos = 1;
        // With the fullscreen fallback off, a refused rewarded video leaves no call at all in the
        // list.
        network.location_Default.showFullscreenAdIfRewardedVideoMinimumMinutesNotMet = false;
        Host.Frame();
        network.ShowRewardedVideo(AdLocation.Default);
        // This step of 30 stays under the one-minute minimum, so the second call adds nothing. The
        // steps of 30 and 31 add to 61, which passes it, so the third call is shown.
        Host.Frame(30);
        network.ShowRewardedVideo(AdLocation.Default);
        Host.Frame(31);
        network.ShowRewardedVideo(AdLocation.Default);
        Assert.Equal("init, rewarded D, rewarded D", Calls(network));
    }

    [Fact]
    public void IronSourceLoadsAnInterstitialAgainAfterAFailedLoadAndKeepsOneEventsObject()
    {
        var go = new GameObject("Ads");
        var ironSource = go.AddComponent<AdProviderImplementation_Supersonic>();
        ironSource.location_Default = new AdProviderImplementationBase.LocationSettings { internalLocationID = "D" };
        ironSource.useInterstitials = true;
        ironSource.Init();
        ironSource.CacheFullscreenAd(AdLocation.Default);
        // RequireReceiver makes the message fail if the IronSource implementation has no
        // _InterstitialLoadFailEvent handler.
        go.SendMessage("_InterstitialLoadFailEvent", new IronSourceError(), SendMessageOptions.RequireReceiver);
        ironSource.CacheFullscreenAd(AdLocation.Default);
        // Two loadInterstitial lines: after the failed load, the second cache request loads again.
        Assert.Equal(2, Lines("IronSource: loadInterstitial"));

        ironSource.DeInit();
        // A frame passes between DeInit and Init, so anything DeInit destroyed with Unity's
        // end-of-frame Destroy is gone before the events objects are counted.
        Host.Frame();
        ironSource.Init();
        Assert.Single(Object.FindObjectsOfType<IronSourceEvents>());
    }

    [Fact]
    public void WithoutAHubNothingIsShownAndNothingFails()
    {
        // No Networks() call here, so these static calls run with no hub. Only the promotion and
        // more-apps calls are checked for a log line; the others must simply not throw.
        AdProvider.ShowFullscreenAd(AdLocation.LevelFinished);
        AdProvider.ShowPromotion(AdLocation.WorldMap);
        AdProvider.ShowMoreApps();
        AdProvider.ReportIAPState(new AdProvider.InAppPurchase(), AdProvider.InAppPurchaseState.purchased);
        Assert.Contains("AdProvider: no network for Promotion at WorldMap", Host.Log);
        Assert.Contains("AdProvider: no network for more apps", Host.Log);
    }
}
