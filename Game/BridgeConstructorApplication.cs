/*
 * Application root that configures frame pacing, sends startup analytics, and loads shaders during
 * initialization. AwakeEx performs the local setup, waits on the base AwakeEx, and then runs
 * Initialize. Start runs afterwards to send the app-info event and initialize effects volume.
 * Store URLs, feature switches and trial or demo flags are exposed as inspector fields and
 * properties for other code to read.
 */
using System.Collections;
using System.Collections.Generic;
using TordeRel;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BridgeConstructorApplication : TordeRelApplication
{
    public string firstScene;

    public string shopURL;
	public string shopURLFullVersion;

	public string shopURL_Android;
	public string shopURLFullVersion_Android;
    public string shopURL_PcMac;
	public string shopURLFullVersion_PcMac;
    public string shopURL_WP8;
	public string shopURLFullVersion_WP8;
    public string shopURL_Metro;
	public string shopURLFullVersion_Metro;

	public string webURL;
    public string[] webGameServerURLs;
	public string privacyPolicyURL;

    public bool screenshotSize512;

    public bool showRateMeDialog = true;
    public bool giveIngameCreditsForTesting = true;

	public bool combineStaticMeshesAtRuntime = true;

	public bool isStressButtonAvailable;

    public bool showSlopeManiaBannerInStartMenu = true;
    public bool disableSlopeMania;

    public bool showDlc2TrainsBannerInStartMenu = true;
    public bool disableDlc2Trains;

    public bool useSteam = true;
    public bool simulateTrialVersionInEditor;

    private bool _isTrial;
    
    private ShaderReferences shaderReferences;
    
    protected override IEnumerable AwakeEx()
    {
        // Cached here so that both Initialize and AfterReinitialization can load shaders without
        // looking the singleton up again.
        shaderReferences = SingletonMonoBehaviour<ShaderReferences>.Instance;

        Debug.Log("[BridgeConstructorApplication] Starting Application " + Application.productName + " "+ applicationVersion);
        
	    _UpdateTrialLicenseInformation();
        
	    // An empty shopURL only logs an error; startup continues.
	    if(string.IsNullOrEmpty(shopURL))
		{
			Debug.LogError("[BridgeConstructorApplication] Invalid shop URL in " + gameObject);
		}
	    
        // Clamps the target frame rate to the display refresh rate within 50 to 100. For example,
        // 60 Hz gives 60, 144 Hz gives 100, and 30 Hz or an unreported 0 gives 50.
        QualitySettings.maxQueuedFrames = 0;
        Application.targetFrameRate = Mathf.Clamp(Screen.currentResolution.refreshRate, 50, 100);
        
        yield return base.AwakeEx();

        // isGenuineApp is inherited, so it is checked only after the base initialization has run.
        if (!isGenuineApp)
        {
            Flurry.LogEvent("AppNotGenuine");
        }
        
        yield return Initialize();
    }
    
    private void OnPrivacyPolicyClicked()
    {
        if(!string.IsNullOrEmpty(privacyPolicyURL))
        {
            Application.OpenURL(privacyPolicyURL);
        }
    }

    void Start()
    {
        _LogApplicationInfoToTracker();

		// Effects volume setup is deferred to Start, so it runs after every AwakeEx.
		SFXVolume.Initialize();
    }

	protected override void OnDestroyEx()
	{
		base.OnDestroyEx();
	}


    void _UpdateTrialLicenseInformation()
    {
    }

    void _LogApplicationInfoToTracker()
    {
        // Skipped in the editor. Elsewhere, the same three parameters go to two analytics event
        // calls.
        if (Application.isEditor)
            return;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("version", applicationVersion);
        parameters.Add("language", SingletonMonoBehaviour<Localizer>.Instance.currentLanguage);
        parameters.Add("systemLanguage", Application.systemLanguage.ToString());

        Flurry.LogEvent("AppInfo", parameters);
        TordeRel.Tracker.Tracker.TrackEvent("AppInfo", parameters);
    }
    
    private const string emptySceneName = "Empty";
    
    public static int Get_J_a_i_l_b_r_e_a_k_Value()
    {
        // Shifts the check's result left by one bit, so 1 becomes 2 and 0 stays 0.
        return StoreKitValidation.is_J_a_i_l_B_r_e_a_k() << 1;
    }
    
    public static bool isFortumoEnabled
    {
        get { return false; }
    }

    public bool isTrialVersion
    {
        get { return _isTrial; }
    }
    public bool isDemoOrTrialVersion
    {
        // True when either the inherited demo flag or the trial flag is set.
        get { return this.isDemoVersion || this.isTrialVersion; }
    }
    
    public string shopURL_currentOS
    {
        get
        {
			// Returns the PcMac URL on every platform.
			return shopURL_PcMac;
        }
    }

	public string shopURLFullVersion_currentOS
    {
        get
        {
			return shopURLFullVersion_PcMac;
        }
    }

    IEnumerable Initialize()
    {
        // Shaders are loaded only when the game was started from the entry scene.
        if (EntryScene.IsRunningFromEntryScene())
        {
            if (shaderReferences != null)
                yield return shaderReferences.LoadShaders();
        }
    }
    
    IEnumerator BeforeReinitialization()
    {
        yield return SceneManager.LoadSceneAsync("GameLoadingScreen");
    }

    IEnumerator AfterReinitialization()
    {
        // The persistent profile is initialized before shader loading begins, and the coroutine
        // waits for the shaders to finish.
        SingletonInitializationBehaviour<PlayerProfile>.instance.InitializePersistentProfile();

		if (shaderReferences != null)
			yield return StartCoroutine(shaderReferences.LoadShaders());
    }

    protected override void PreOnApplicationQuit()
    {
    }

    protected override void PostOnApplicationQuit()
    {
    }

    protected override void PreOnApplicationPause()
    {
    }

    protected override void PostOnApplicationPause()
    {
    }
}
