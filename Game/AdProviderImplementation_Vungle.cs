/*
 * Bridges the Vungle SDK to the AdProvider base class, using one Vungle ad for both fullscreen and
 * rewarded requests. Init registers the SDK event handlers and starts Vungle with the platform app
 * ID, and DeInit unregisters them. Private flags record whether an ad was requested, whether it
 * has become playable and whether a show is waiting, so a show call either plays at once or waits
 * for _OnAdPlayableEvent. _rewardedAdRequested decides whether a finished or failed ad counts as
 * rewarded.
 */
using UnityEngine;
using TordeRel.AdProvider;

public class AdProviderImplementation_Vungle : AdProviderImplementationBase  
{
	#region member vars

	public string appID_Android;
	public string appID_iOS;
	public string appID_Win;

	public bool logEvents = true;
	public int creditsForRewaredVideo = 1;

	private bool _isInitialized;
	/// <summary>
	/// Set by _CacheInterstitial and cleared when the ad becomes playable or fails, so a pending
	/// request is not repeated.
	/// </summary>
	private bool _wasInterstitialRequested;
	private bool _wasInterstitialReceived;
	/// <summary>
	/// When a show arrives before the ad is playable, this flag and the location below hold it
	/// until _OnAdPlayableEvent plays it.
	/// </summary>
	private bool _showInterstitialAsSoonAsReceived;
	private string _showInterstitialAsSoonAsReceivedLocation;
	/// <summary>
	/// Stays set after the ad plays until the next show call, so later finish and failure events
	/// are handled as rewarded.
	/// </summary>
	private bool _rewardedAdRequested;

	#endregion

	#region init / deinit

	void _RegisterEvents( )
	{
		Vungle.adPlayableEvent+=_OnAdPlayableEvent;
		Vungle.onLogEvent+=_OnLogEvent;
		Vungle.onAdFinishedEvent+=_OnAdFinishedEvent;
	}
	void _DeRegisterEvents( )
	{

		Vungle.adPlayableEvent-=_OnAdPlayableEvent;
		Vungle.onLogEvent-=_OnLogEvent;
		Vungle.onAdFinishedEvent-=_OnAdFinishedEvent;
	}

	void _OnLogEvent( string logTxt)
	{
		if( logEvents)
			Debug.Log("Vungle Event: "+logTxt);
	}

	public override void Init ()
	{
		Debug.Log("Vungle: Init Ad Provider Vungle");

		// Keeps repeated Init calls from registering the handlers twice.
		if (!_isInitialized)
		{
			_RegisterEvents( );
			
			Vungle.init(GetAppID());
			_isInitialized = true;
			
			InitBase();
		}
	}

	public string GetAppID()
	{
		switch (UnityEngine.Application.platform)
		{
			case RuntimePlatform.Android:
			{
				return( appID_Android);
			}
			case RuntimePlatform.IPhonePlayer:
			{
				return appID_iOS;
			}
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WSAPlayerX86:
			case RuntimePlatform.WSAPlayerX64:
			case RuntimePlatform.WSAPlayerARM:
			{
				return( appID_Win);
			}
		}
		// Other platforms, such as the editor, get null, which is still passed to Vungle.init.
		return (null);
	}
	public override void DeInit ()
	{
		if (_isInitialized)
		{
			_DeRegisterEvents( );
			_isInitialized = false;
		}
	}

	#endregion

	#region event processing

	void _OnAdFinishedEvent( string placementID, AdFinishedEventArgs eventArgs ) 
	{
		Debug.Log ("Vungle:_OnAdFinishedEvent isCompleted=" +eventArgs.IsCompletedView + " wasClicked=" + eventArgs.WasCallToActionClicked + " rewardedRequested=" + _rewardedAdRequested);
		if( eventArgs.IsCompletedView)
		{
			if( _rewardedAdRequested)
			{
				if( AdProvider._OnRewardPlayerEvent!=null)
					AdProvider._OnRewardPlayerEvent(new PlayerReward("credits", creditsForRewaredVideo, 0));
			}
			// Complete fires for every completed view, rewarded or not; only the credit reward
			// depends on the flag.
			_TriggerRewardedVideoEvent( AdProvider.RewardedVideoEvent.Complete, AdLocation.Unknown);
		}
		else
		{
			_TriggerRewardedVideoEvent( AdProvider.RewardedVideoEvent.Closed, AdLocation.Unknown);
		}
	}
	void _FailedToReceiveInterstitial ()
	{
		Debug.Log ("Vungle:_FailedToLoadAd");

		_wasInterstitialRequested = false;
		_wasInterstitialReceived = false;

		// A failed rewarded request reports only the rewarded-video event, not the fullscreen one.
		if (_rewardedAdRequested)
		{
			_NotifyLastRewardedVideoNotAvailable(null, false, AdLocation.Unknown);
			return;
		}

		_TriggerLastFullScreenAdNotAvailableEvent(AdLocation.Unknown);
	}
	void _OnAdPlayableEvent( string placementID, bool isAvailable)
	{
		if( isAvailable)
		{
			Debug.Log("Vungle: adPlayableEvent "+isAvailable);

			_wasInterstitialRequested = false;
			_wasInterstitialReceived = true;
			
			// One playable ad serves both kinds, so both availability events fire.
			_TriggerInterstitialAvailableEvent(AdLocation.Unknown);
			
			_TriggerRewardedVideoAvailableEvent(AdLocation.Unknown);
			
			if (_showInterstitialAsSoonAsReceived)
			{
				_displayInterstitial(_showInterstitialAsSoonAsReceivedLocation, _rewardedAdRequested);
			}
		}
		else
		{
			_FailedToReceiveInterstitial();
		}
	}

	void _displayInterstitial(string location = null, bool incentivized = false)
	{
		Vungle.playAd(location);
		_showInterstitialAsSoonAsReceived = false;
		// The played ad is used up, so later shows must wait for a new playable event.
		_wasInterstitialReceived = false;

		if( incentivized)
		{
			_TriggerRewardedVideoEvent(AdProvider.RewardedVideoEvent.Display, AdLocation.Unknown);
		}
	}
	void _ShowInterstitial(string location, bool incentivized)
	{
		// Example: a rewarded show before any ad is playable sets the deferred flag, marks the
		// request, and then plays with incentivized true when adPlayableEvent reports available.
		_rewardedAdRequested = incentivized;

		if (_wasInterstitialReceived)
		{
			_displayInterstitial(location, incentivized); 
		}
		else
		{
			_showInterstitialAsSoonAsReceived = true;
			_showInterstitialAsSoonAsReceivedLocation = location;
			if (!_wasInterstitialRequested)
			{
				_CacheInterstitial(location);
			}
		}
	}

	void _CacheInterstitial(string location)
	{
		// An empty location leaves the state unchanged; this method only sets flags.
		if ((location != string.Empty) && (!_wasInterstitialRequested))
		{
			_wasInterstitialRequested = true;
			_wasInterstitialReceived = false;
		}
	}

	#endregion

	#region implementation of AdProviderImplementationBase

	protected override void _CacheFullscreenAd(string internalLocationID)
	{
		_CacheInterstitial(internalLocationID);
	}
	protected override void _CacheRewardedVideo(string internalLocationID)
	{
		_CacheInterstitial(internalLocationID);
		_rewardedAdRequested = true;
	}

	protected override void _ShowFullscreenAd(string internalLocationID)
	{
		_ShowInterstitial(internalLocationID, false);
	}

	protected override void _ShowRewardedVideo(string internalLocationID)
	{
		_ShowInterstitial(internalLocationID, true);
	}

	/// <summary>
	/// The location is ignored; every location shares the single received flag.
	/// </summary>
	protected override bool _HasCachedFullscreenAd(string internalLocationID)
	{
		return _wasInterstitialReceived;
	}
	protected override bool _HasCachedRewardedVideo(string internalLocationID)
	{
		return _wasInterstitialReceived;
	}


	void OnApplicationPause(bool pauseStatus)
	{
		// Pause and resume reach the SDK only after Init.
		if (!_isInitialized)
			return;

		if( pauseStatus)
		{
			Vungle.onPause();
		}
		else
		{
			Vungle.onResume();
		}
	}

	public override AdProviderImplementationFeatures GetSupportedFeatures()
	{
		return(new AdProviderImplementationFeatures(){
			supportsFullscreenAds=true,
			supportsMoreApps = false,
			supportsReportIAPState = false,
			supportsVirtualGoodPromotion = false,
			supportsBanners = false,
			supportsRewardedVideos = true
		});
	}
	/// <summary>
	/// Features reported as unsupported above are left as no-ops.
	/// </summary>
	public override void ReportIAPState(AdProvider.InAppPurchase iap, AdProvider.InAppPurchaseState state)
	{
	}

	public override bool HasCachedMoreApps ()
	{
		return false;
	}

	public override void CacheMoreApps ()
	{
	}

	public override void ShowMoreApps ()
	{
	}

	public override void CacheBanner (BannerPlacement placement)
	{
		
	}

	public override void ShowBanner ()
	{
	}

	public override void HideBanner ()
	{
	}

	public override void RefreshBanner ()
	{
	}


	#endregion

}
