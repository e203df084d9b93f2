using System.Collections.Generic;
using UnityEngine;
using TordeRel.AdProvider;

/// <summary>
/// Ogury interstitials; a location's internal ID is the Ogury ad unit, and each ad unit keeps its
/// own interstitial.
/// </summary>
public class AdProviderImplementation_Ogury : AdProviderImplementationBase
{
    public string assetKey;

    private bool _isInitialized;
    private Dictionary<string, OguryInterstitialAd> _interstitials = new Dictionary<string, OguryInterstitialAd>();

    /// <summary>
    /// Starts the SDK once; repeated calls do nothing until DeInit.
    /// </summary>
    public override void Init()
    {
        Debug.Log("Ogury: Init Ad Provider Ogury");
        if (!_isInitialized)
        {
            Ogury.Start(assetKey);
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

    private OguryInterstitialAd _GetInterstitial(string internalLocationID)
    {
        OguryInterstitialAd interstitial;
        if (!_interstitials.TryGetValue(internalLocationID, out interstitial))
        {
            interstitial = new OguryInterstitialAd(internalLocationID);
            _interstitials.Add(internalLocationID, interstitial);
        }
        return interstitial;
    }

    protected override void _CacheFullscreenAd(string internalLocationID)
    {
        _GetInterstitial(internalLocationID).Load();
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
