using System.Collections;
using System.Collections.Generic;
using TordeRel.AdProvider;
using UnityEngine;

public class AdProviderImplementation_Supersonic : AdProviderImplementationBase
{
    /// <summary>
    /// Starts at -1 so the first credit report with any non-negative total counts as a change and
    /// is passed on.
    /// </summary>
    private int _lastReportedTotalAmount = -1;


    public string appKey_Android;
    public string appKey_iOS;

    public bool useOfferwall;
    public bool useRewardedVideos;
    public bool useInterstitials;

    [Tooltip("Outputs detailed debug info after initialisation")]
    public bool validateIntegration;

    private bool _isInitialized;
    private bool _isRewardedVideoAvailable;
    private string _userID;
    private bool _isPaused = false;
    private bool _initBaseCalled;
    private GameObject _eventsObject;

    private enum SupersonicAdType
    {
        Interstitial,
        RewardedVideo
    }

    private Dictionary<string, SupersonicAdType> _cacheLocationsAfterInit = new Dictionary<string, SupersonicAdType>();

    private string _appKey;

    public string appKey
    {
        // An empty key is treated the same as an unset one.
        get { return string.IsNullOrEmpty(_appKey) ? null : _appKey; }
        set { _appKey = value; }
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (_isInitialized)
        {
            IronSource.Agent.onApplicationPause(isPaused);

            // Credits are re-queried only on a resume that follows a recorded pause; repeated
            // signals with the same state do nothing.
            if (_isPaused && !isPaused)
            {  
                _isPaused = false;
                FirePendingOfferwallEvents();
            }
            else if (!_isPaused && isPaused)
            {
                _isPaused = true;
            }
        }
    }

    #region ### Offerwall Events ###

    //Invoked when unable to get the user’s credit balance
    void _GetOfferwallCreditsFailEvent(IronSourceError error)
    {
        Debug.Log("IronSource: _GetOfferwallCreditsFailEvent: " + error.ToString());
    }

    //Invoked when the user successfully completes an offer and gets credited,
    //or when the user’s credit balance has changed (for example, the user is engaged with a third-party offer which grants credits gradually).
    void _OfferwallAdCreditedEvent(Dictionary<string, object> dict)
    {
        int creditUnits = System.Convert.ToInt32(dict["credits"]);
        int totalCredits = System.Convert.ToInt32(dict["totalCredits"]);

        // Repeated polls with the same total and no new credits are dropped. For example, with
        // credits 0 and total 5 twice, only the first report goes through.
        if (_lastReportedTotalAmount != totalCredits || creditUnits>0)
        {
            _lastReportedTotalAmount = totalCredits;
            Debug.Log("IronSource: OfferwallAdCreditedEvent, current credits = " + creditUnits + " totalCredits = " + totalCredits);

            // A change to a total of 0 with no new credits updates the tracker but rewards
            // nothing.
            if (AdProvider._OnRewardPlayerEvent != null && (creditUnits > 0 || totalCredits > 0))
            {
                AdProvider._OnRewardPlayerEvent(new PlayerReward("credits", creditUnits, totalCredits));
            }
        }
    }

    //Invoked when the user fails to complete the offer.
    void _OfferwallShowFailEvent(IronSourceError error)
    {
        Debug.Log("IronSource: _OfferwallShowFailEvent: " + error.ToString());
    }

    //Invoked when offerwall opened successfully
    void _OfferwallOpenedEvent()
    {
        Debug.Log("IronSource: _OfferwallOpenedEvent");
    }

    //Invoked when initialization of the offerwall fails
    void _OfferwallInitFailEvent(IronSourceError error)
    {
        Debug.Log("IronSource: _OfferwallInitFailEvent: " + error.ToString());
    }

    // Invoked when the offerwall closes
    void _OfferwallClosedEvent()
    {
        Debug.Log("IronSource: _OfferwallClosedEvent");
    }

    //Invoked when initialization of the offerwall succeeds
    void _OfferwallInitSuccessEvent()
    {
        Debug.Log("IronSource: _OfferwallInitSuccessEvent");

        // Polls at 1, 4, 14, 44 and 104 seconds after init success, since credits can arrive late.
        StartCoroutine(PollOfferwallCredits());

    }

#endregion

    public override void Init()
    {
        Debug.Log("IronSource: Init Ad Provider IronSource/Supersonic");
        if (!_isInitialized)
        {
            // Guarded by _isInitialized so repeated Init calls create no second events object.
            _eventsObject = new GameObject("IronSourceEvents", typeof(IronSourceEvents));

            IronSourceConfig.Instance.setClientSideCallbacks(true);
            _isInitialized = true;
        }
    }

    public override void DeInit()
    {
        if (_isInitialized)
        {
            // Clears the flag, so offerwall calls and pause forwarding stop, and destroys the
            // events object, which the next Init creates again.
            _isInitialized = false;
            Destroy(_eventsObject);
        }
    }

    #region ### Interstitial ###
    /************* Interstitial AdInfo Delegates *************/

    bool _wasInterstitialRequested = false;
    bool _wasInterstitialReceived = false;
    bool _showInterstitialAfterReceived = false;
    string _showInterstitialAfterReceivedLocation;

    //Invoked when Interstitial Ad Fails.
    //This callback is not sent when more then one concurrent call is sent to the ad unit and the ad unit’s pool reservation state is preventing additional ad calls. In this case only the Pool is available callback will be sent.
    void _InterstitialLoadFailEvent(IronSourceError error)
    {
        Debug.Log("IronSource:_InterstitialLoadFailEvent: " + error);
        // The failed load is no longer pending, so the next show or cache starts a new one.
        _wasInterstitialRequested = false;
        // The SDK callback carries no location, so Unknown is reported.
        _TriggerLastFullScreenAdNotAvailableEvent(AdLocation.Unknown);
    }

    /************* RewardedVideo AdInfo Delegates *************/
    //Invoked when there is a change in the ad availability status
    void _RewardedVideoAdAvailableEvent(bool isAvailable)
    {
        Debug.Log("IronSource:_RewardedVideoAdAvailableEvent: " + isAvailable);
        _isRewardedVideoAvailable = isAvailable;
        if (isAvailable)
        {
            _TriggerRewardedVideoAvailableEvent(AdLocation.Unknown);
        }
        else
        {
            _ClearRewardedVideoAvailabilityFlag(AdLocation.Unknown);
        }
    }

    // The Rewarded Video ad view received a reward.
    void _RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        int amount = placement.getRewardAmount();

        Debug.Log("IronSource: video reward, current credits = " + amount);

        // The total is 0 because video rewards have no running balance; zero amounts are not
        // forwarded.
        if (AdProvider._OnRewardPlayerEvent != null && amount > 0)
        {
            AdProvider._OnRewardPlayerEvent(new PlayerReward(placement.getRewardName(), amount, 0));
        }
    }
    #endregion

    protected override bool _HasCachedRewardedVideo(string internalLocationID)
    {
        // Ignores the location; the SDK reports one availability state for all placements.
        return _isRewardedVideoAvailable;
    }

    /// <summary>
    /// Runs once. InitBase comes before replaying deferred interstitial caches; rewarded-video
    /// entries are dropped by the Clear.
    /// </summary>
    void _RequestInitialCaching()
    {
        if (_initBaseCalled == false)
        {
            Debug.Log("IronSource: Request initial caching");
            //delayed request from before
            _initBaseCalled = true;
            InitBase();

            foreach (var kvp in _cacheLocationsAfterInit)
            {
                if (kvp.Value == SupersonicAdType.Interstitial)
                {
                    _CacheFullscreenAd(kvp.Key);
                }
            }
            _cacheLocationsAfterInit.Clear();
        }
    }

    void _InterstitialReadyEvent()
    {
        Debug.Log("IronSource: _InterstitialAvailabilityEvent");
        _wasInterstitialReceived = true;
        _TriggerInterstitialAvailableEvent(AdLocation.Unknown);
        if (_showInterstitialAfterReceived)
        {
            // The received flag is already set, so this call shows the ad instead of deferring
            // again.
            _ShowFullscreenAd(_showInterstitialAfterReceivedLocation);
        }
    }

    /// <summary>
    /// Shows only after the ready event. It then resets all three flags so the next show starts a
    /// fresh load. Otherwise it starts a load unless one is pending and defers the show; only the
    /// latest location is kept.
    /// </summary>
    private void _ShowInterstitial(string internalLocationID)
    {
        if (_wasInterstitialReceived)
        {
            IronSource.Agent.showInterstitial(internalLocationID);
            _wasInterstitialRequested = false;
            _wasInterstitialReceived = false;
            _showInterstitialAfterReceived = false;
        }
        else
        {
            if (!_wasInterstitialRequested)
            {
                _CacheFullscreenAd(internalLocationID);
            }
            _showInterstitialAfterReceived = true;
            _showInterstitialAfterReceivedLocation = internalLocationID;
        }
    }

    protected override void _ShowFullscreenAd(string internalLocationID)
    {
        _ShowInterstitial(internalLocationID);
    }

    protected override void _ShowRewardedVideo(string internalLocationID)
    {
        // Queries the SDK directly rather than the cached availability flag.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo(internalLocationID);
        }
        else
        {
            Debug.Log("IronSource: Currently no rewarded video available");
        }
    }

    protected override bool _HasCachedFullscreenAd(string internalLocationID)
    {
        // Always false; interstitial readiness is tracked only through _wasInterstitialReceived.
        return false;
    }

    protected override void _CacheFullscreenAd(string internalLocationID)
    {
        if (!useInterstitials) return;
        if (!_wasInterstitialRequested)
        {
            _wasInterstitialRequested = true;
            // A new load clears any deferred show, so caching alone never shows an ad.
            _showInterstitialAfterReceived = false;

            Debug.Log("IronSource: loadInterstitial");
              IronSource.Agent.loadInterstitial();
        }
    }


    public override AdProviderImplementationFeatures GetSupportedFeatures()
    {
        return new AdProviderImplementationFeatures()
        {
            supportsFullscreenAds = true,
            supportsMoreApps = false,
            supportsReportIAPState = false,
            supportsVirtualGoodPromotion = false,
            supportsBanners = false,
            supportsOfferwall = true
        };
    }

    public override void ShowOfferwall()
    {
        if (!_isInitialized) return;
        Debug.Log("IronSource: ShowOfferwall");
        IronSource.Agent.showOfferwall();
    }

    public override void FirePendingOfferwallEvents()
    {
        // Base events fire first, then a fresh credit query, only when initialised and the
        // offerwall is enabled.
        base.FirePendingOfferwallEvents();
        if (_isInitialized && useOfferwall)
        {
            Debug.Log("IronSource: getOfferwallCredits");
             IronSource.Agent.getOfferwallCredits();
        }
    }

    public override bool IsOfferwallAvailable()
    {
        return _isInitialized && IronSource.Agent.isOfferwallAvailable();
    }

    IEnumerator PollOfferwallCredits()
    {
        yield return new WaitForSeconds(1f);
        FirePendingOfferwallEvents();
        yield return new WaitForSeconds(3f);
        FirePendingOfferwallEvents();
        yield return new WaitForSeconds(10f);
        FirePendingOfferwallEvents();
        yield return new WaitForSeconds(30f);
        FirePendingOfferwallEvents();
        yield return new WaitForSeconds(60f);
        FirePendingOfferwallEvents();
    }

}
