using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using TordeRel.AdProvider;

/// <summary>
/// AdMob interstitials; a location's internal ID is the AdMob ad unit, and each ad unit keeps its
/// own interstitial. The platform and edition variants derive from it.
/// </summary>
public class AdProviderImplementation_AdMob : AdProviderImplementationBase
{
    public string appID;

    private bool _isInitialized;
    private Dictionary<string, InterstitialAd> _interstitials = new Dictionary<string, InterstitialAd>();

    /// <summary>
    /// Starts the SDK once; repeated calls do nothing until DeInit.
    /// </summary>
    public override void Init()
    {
        Debug.Log("AdMob: Init Ad Provider AdMob");
        if (!_isInitialized)
        {
            MobileAds.Initialize(appID);
            _isInitialized = true;

            InitBase();
        }
    }

    /// <summary>
    /// Drops the interstitials, so a later Init loads them anew.
    /// </summary>
    public override void DeInit()
    {
        _isInitialized = false;
        _interstitials.Clear();
    }

    private InterstitialAd _GetInterstitial(string internalLocationID)
    {
        InterstitialAd interstitial;
        if (!_interstitials.TryGetValue(internalLocationID, out interstitial))
        {
            interstitial = new InterstitialAd(internalLocationID);
            _interstitials.Add(internalLocationID, interstitial);
        }
        return interstitial;
    }

    protected override void _CacheFullscreenAd(string internalLocationID)
    {
        _GetInterstitial(internalLocationID).LoadAd(new AdRequest.Builder().Build());
    }

    protected override void _ShowFullscreenAd(string internalLocationID)
    {
        _GetInterstitial(internalLocationID).Show();
    }

    protected override bool _HasCachedFullscreenAd(string internalLocationID)
    {
        return _GetInterstitial(internalLocationID).IsLoaded();
    }

    public override AdProviderImplementationFeatures GetSupportedFeatures()
    {
        return new AdProviderImplementationFeatures()
        {
            supportsFullscreenAds = true
        };
    }
}
