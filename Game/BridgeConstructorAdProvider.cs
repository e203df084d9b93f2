/*
 * Chooses which ad implementation components serve each ad class, and warms their caches. Each
 * Provider field is mapped by GetProviderImplementation to a component on this GameObject.
 * _CreateImplementations registers these components for each ImplementationClass.
 * OnImplementationsInitialized later resolves the same fields again and asks the more-apps,
 * fullscreen and promotion implementations to cache ads.
 */
using TordeRel;
using TordeRel.AdProvider;
using TordeRel.PlayerPreferences;
using TordeRel.Tracker;
using UnityEngine;


public class BridgeConstructorAdProvider : global::TordeRel.AdProvider.AdProvider 
{
	public Provider adProvider_Fullscreens = Provider.Chartboost;
	public Provider adProvider_MoreApps = Provider.Chartboost;
	public Provider adProvider_Promotions = Provider.Chartboost;

    /// <summary>
    /// Fields left unset hold Provider.None, the first enum value, and so resolve to no
    /// implementation.
    /// </summary>
    public Provider adProvider_Fullscreens2;
    public Provider adProvider_Fullscreens3;
    public Provider adProvider_Mediation1;
    public Provider adProvider_Mediation2;
    public Provider displayAdsIfPirated;

	public bool cacheAllAtInit = true;

    /// <summary>
    /// Stored flag that makes the piracy events fire only the first time; after that it reads true.
    /// </summary>
    private Bool piracyPref = new Bool("PiracyDetected", false);

    protected override void _CreateImplementations()
    {
		// In the editor nothing is registered, so no ad implementation is active there.
		if(Application.isEditor)
			return;

		IAdProviderImplementation Chartboost = GetProviderImplementation(adProvider_Fullscreens);
        IAdProviderImplementation Ogury = GetProviderImplementation(adProvider_Fullscreens2);
        IAdProviderImplementation Vungle = GetProviderImplementation(adProvider_Fullscreens3);
        IAdProviderImplementation AdMob = GetProviderImplementation(adProvider_Promotions);
        IAdProviderImplementation PlayHaven = GetProviderImplementation(adProvider_MoreApps);
	    bool enableDisplayAdsIfPirated = false;

	    if (enableDisplayAdsIfPirated)
	    {
	        if(Ogury == null)
	            Ogury = GetProviderImplementation(displayAdsIfPirated);

	        if (piracyPref.value == false)
	        {
	            piracyPref.value = true;
	            Flurry.LogEvent("PiracyDetected");
	            Tracker.TrackEvent("PiracyDetected");
            }
	    }

		// Every fullscreen and rewarded class receives the adProvider_Fullscreens, Fullscreens2
		// and Fullscreens3 implementations in that order. Any of them may be null when its field
		// is None or the component is absent.
		AddImplementation(AdProvider.ImplementationClass.RewardedVideo, Chartboost);
		AddImplementation(AdProvider.ImplementationClass.RewardedVideo_BonusCoins, Chartboost);
		AddImplementation(AdProvider.ImplementationClass.Interstitial, Chartboost);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_BonusCoins, Chartboost);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_Start, Chartboost);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_LevelComplete, Chartboost);

        AddImplementation(AdProvider.ImplementationClass.RewardedVideo, Ogury);
		AddImplementation(AdProvider.ImplementationClass.RewardedVideo_BonusCoins, Ogury);
		AddImplementation(AdProvider.ImplementationClass.Interstitial, Ogury);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_BonusCoins, Ogury);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_Start, Ogury);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_LevelComplete, Ogury);

		AddImplementation(AdProvider.ImplementationClass.RewardedVideo, Vungle);
		AddImplementation(AdProvider.ImplementationClass.RewardedVideo_BonusCoins, Vungle);
		AddImplementation(AdProvider.ImplementationClass.Interstitial, Vungle);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_BonusCoins, Vungle);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_Start, Vungle);
		AddImplementation(AdProvider.ImplementationClass.Interstitial_LevelComplete, Vungle);

        // MoreApps and Promotion each take a single implementation, while RateThisApp below takes
        // both mediation providers.
        AddImplementation(AdProvider.ImplementationClass.MoreApps, PlayHaven);
        AddImplementation(AdProvider.ImplementationClass.Promotion, AdMob);
        
        AddImplementation(AdProvider.ImplementationClass.RateThisApp, GetProviderImplementation(adProvider_Mediation1));
        AddImplementation(AdProvider.ImplementationClass.RateThisApp, GetProviderImplementation(adProvider_Mediation2));
 
	}

    /// <summary>
    /// Always reports false.
    /// </summary>
    public static bool IsPiratedAppStoreVersion()
    {

        return false;
    }

    /// <summary>
    /// Always reports false.
    /// </summary>
    private static bool TryStoreReceiptRefresh()
    {
        return false;
    }

    protected override void OnImplementationsInitialized()
	{

		IAdProviderImplementation Chartboost = GetProviderImplementation(adProvider_Fullscreens);
		IAdProviderImplementation Ogury = GetProviderImplementation(adProvider_Fullscreens2);
        IAdProviderImplementation Vungle = GetProviderImplementation(adProvider_Fullscreens3);
        IAdProviderImplementation AdMob = GetProviderImplementation(adProvider_Promotions);
		IAdProviderImplementation PlayHaven = GetProviderImplementation(adProvider_MoreApps);

        if(cacheAllAtInit)
		{
			// More-apps content is cached separately, through the adProvider_MoreApps
			// implementation.
			if(PlayHaven != null)
				PlayHaven.CacheMoreApps();

			//Cache everything early
			foreach(AdProviderImplementationBase uniqueImplementation in GetUniqueImplementations())
			{
                // Casting to object makes each test a plain reference comparison between the base
                // class and the interface values. Only the four fullscreen and promotion
                // implementations cache their fullscreen ads.
                if((object)uniqueImplementation == Chartboost || (object)uniqueImplementation == Ogury || (object)uniqueImplementation == Vungle || (object)uniqueImplementation == AdMob)
					uniqueImplementation.CacheAllFullscreenAds(false);
			}
		}
	}

	private IAdProviderImplementation GetProviderImplementation(Provider provider)
	{
		// None and AdMob yield null without logging. PlayHaven and Addapptr have no case, so they
		// fall through to the error log and also yield null.
		switch(provider)
		{
		
		case Provider.None: return null;
            

		case Provider.Chartboost: return GetComponent<AdProviderImplementation_Chartboost>();
        case Provider.Ogury: return GetComponent<AdProviderImplementation_Ogury>();
        case Provider.AdMob: return null;
            case Provider.Vungle: return GetComponent<AdProviderImplementation_Vungle>();
            case Provider.Supersonic: return GetComponent<AdProviderImplementation_Supersonic>();
		}

		Debug.LogError("No Implementation for " + provider.ToString());
		return null;
	}

	public enum Provider
	{
		None,
		Chartboost,
		PlayHaven,
		Addapptr,
		AdMob,
        Ogury,
        Vungle,
        Supersonic,
    }

}
