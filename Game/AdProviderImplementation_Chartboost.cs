/*
 * Maps the ad provider base's fullscreen-ad hooks onto Chartboost interstitials. Init creates the
 * SDK from the inspector-set appID and appSignature and then runs InitBase. The cache, show and
 * has-cached hooks each build a Chartboost location from the internal ID's name on every call.
 */
using UnityEngine;
using TordeRel.AdProvider;

/// <summary>
/// Chartboost interstitials; a location's internal ID is the Chartboost location name.
/// </summary>
public class AdProviderImplementation_Chartboost : AdProviderImplementationBase
{
    public string appID;
    public string appSignature;

    private bool _isInitialized;

    /// <summary>
    /// Starts the SDK once; repeated calls do nothing until DeInit.
    /// </summary>
    public override void Init()
    {
        Debug.Log("Chartboost: Init Ad Provider Chartboost");
        // Only the first Init after start or after DeInit creates the SDK and runs InitBase.
        if (!_isInitialized)
        {
            Chartboost.CreateWithAppId(appID, appSignature);
            _isInitialized = true;

            InitBase();
        }
    }

    public override void DeInit()
    {
        // Only the flag is cleared, so the next Init calls CreateWithAppId and InitBase again.
        _isInitialized = false;
    }

    protected override void _CacheFullscreenAd(string internalLocationID)
    {
        Chartboost.cacheInterstitial(CBLocation.locationFromName(internalLocationID));
    }

    protected override void _ShowFullscreenAd(string internalLocationID)
    {
        Chartboost.showInterstitial(CBLocation.locationFromName(internalLocationID));
    }

    protected override bool _HasCachedFullscreenAd(string internalLocationID)
    {
        return Chartboost.hasInterstitial(CBLocation.locationFromName(internalLocationID));
    }

    /// <summary>
    /// Fullscreen ads are the only feature this provider declares.
    /// </summary>
    public override AdProviderImplementationFeatures GetSupportedFeatures()
    {
        return new AdProviderImplementationFeatures()
        {
            supportsFullscreenAds = true
        };
    }
}
