/*
 * Modal in-app store menu for buying credit packages or free build mode. While enabled, it listens
 * to InAppStoreManager to keep both credit button labels current. It switches between a selection
 * view and a demo message view by activating one of two GameObjects. Purchase buttons show the
 * demo message in demo or trial builds. Otherwise they check that the store is reachable, and if
 * it is not they log the failure, disable the store menu and show Ingame's no-internet message.
 * ReturnButton restores the input its opener disabled and destroys the menu.
 */
using System.Collections.Generic;
using TordeRel;
using UnityEngine;

public class FreeBuildModeButtonHandler : ButtonHandler
{
    public tk2dTextMesh headline;
    public tk2dTextMesh smallCreditsButtonText;
    public tk2dTextMesh largeCreditsButtonText;

    [HideInInspector]
    public Transform Gui;

    [HideInInspector]
    public List<BoxCollider> disabledColliders;

    [HideInInspector]
    public List<GameObject> disabledGameObjects;

    public GameObject selectionView;
    public GameObject demoCoinsMessageView;

	/// <summary>
	/// Finds a direct or nested child by name and returns its SpriteButton. It returns null after
	/// logging when no child has that name.
	/// </summary>
	SpriteButton _GetButton(string buttonName)
	{
		GameObject button = UnityExtensions.FindChildWithName(this.gameObject, buttonName); 
		if(button)
		{
			return button.GetComponent<SpriteButton>();
		}
		else
		{ 
			Debug.LogError("Button not found: " + buttonName); 
			return null; 
		}
	}

	protected override void OnEnableEx()
	{
		base.OnEnableEx();
		// Paired with the removal in OnDisableEx, so the manager does not keep calling into a
		// disabled or destroyed menu.
		TordeRel.SingletonMonoBehaviour<InAppStoreManager>.Instance.CreditsPerPackageChanged += UpdateCreditsButtonTexts;
	}
	
	protected override void OnDisableEx()
	{
		base.OnDisableEx();
		TordeRel.SingletonMonoBehaviour<InAppStoreManager>.Instance.CreditsPerPackageChanged -= UpdateCreditsButtonTexts;
	}

	void Start () 
    {
		// "{coins}" is replaced with a fixed 5 before LocalizedLabel formats the headline.
		string title = Localizer.Text ("LC_InAppStoreMenu").Replace ("{coins}", 5.ToString ());
        headline.text = headline.GetComponent<LocalizedLabel>().GetFormattedText(title);
        headline.Commit();

		// The event only fires on changes, so the labels are filled once here.
		UpdateCreditsButtonTexts();
        GotoSelectionView();
    }

    void UpdateCreditsButtonTexts()
    {
        SetCreditsButtonTexts(smallCreditsButtonText, largeCreditsButtonText);
    }      

    /// <summary>
    /// Each View value makes exactly one of the two views active.
    /// </summary>
    void GotoView(View view)
    {
        selectionView.SetActive(view == View.Selection);
        demoCoinsMessageView.SetActive(view == View.DemoCoinsMessage);
    }
    
    /// <summary>
    /// Both labels share one localized template. With 100 credits per small package, the small
    /// label gets the template with "{coins}" replaced by 100, and the large label gets its own
    /// count.
    /// </summary>
    internal static void SetCreditsButtonTexts(tk2dTextMesh smallCreditsButtonText, tk2dTextMesh largeCreditsButtonText)
    {
        string localizedText = Localizer.Text("LC_GetCredits");

        smallCreditsButtonText.text = localizedText.Replace("{coins}", TordeRel.SingletonMonoBehaviour<InAppStoreManager>.Instance.creditsPerDlc1SmallCreditsPackage.ToString());
        smallCreditsButtonText.Commit();

        largeCreditsButtonText.text = localizedText.Replace("{coins}", TordeRel.SingletonMonoBehaviour<InAppStoreManager>.Instance.creditsPerDlc1LargeCreditsPackage.ToString());
        largeCreditsButtonText.Commit();
    }

	/// <summary>
	/// Logs the result of the store's IsAccessible check and returns it.
	/// </summary>
	public static bool CanReachInAppStore()
	{
		if (SingletonInitializationBehaviour<TordeRel.InAppStore.InAppStore>.instance.IsAccessible()) {
			Debug.Log ("In-app store is reachable.");
			return true;
		}
		else {
			Debug.LogWarning ("Can not reach in-app store. There is no internet connection available!");
			return false;
		}
	}

    public override void OnButtonPressed(Button button)
    {
		// The demo or trial check in the purchase cases reads this application object.
		BridgeConstructorApplication application = SingletonInitializationBehaviour<TordeRelApplication>.instance as BridgeConstructorApplication;

        // Names not listed here fall through with no action and no log.
        switch(button.name)
        {
            case "GetSmallCreditsButton": 
                if (application.isDemoOrTrialVersion)
                    GotoDemoMessageView();
                else
                    PurchaseSmallCreditsPackage();
                break;

			case "GetLargeCreditsButton": 
				if (application.isDemoOrTrialVersion)
					GotoDemoMessageView();
				else
					PurchaseLargeCreditsPackage();
                break;

			case "UnlockFreeBuildModeButton":
				if (application.isDemoOrTrialVersion)
					GotoDemoMessageView();
				else
					PurchaseFreeBuildMode();
                break;
               
            case "UnlockFreeBuildModeOfCurrentLevelButton":
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // The event key joins region and level, for example region 2, level 5 gives
                // "R2L5". This case has no demo check.
                dict.Add("level", string.Format("R{0}L{1}", TordeRel.SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion, TordeRel.SingletonMonoBehaviour<LevelLoader>.Instance.currentLevel));
                Flurry.LogEvent("UnlockFreeBuildMode", dict);
                TordeRel.SingletonMonoBehaviour<InAppStoreManager>.Instance.UnlockFreeBuildModeOfCurrentLevel();
                break;

            case "ReturnButton":
                // Input is handed back to Ingame and the toolbar before the menu is destroyed.
                FreeIngameInputLocks();
                Destroy(this.gameObject);
                break;
                
            case "OKButton":
                GotoSelectionView();
                break;

            case "OpenAppStoreButton":
                Flurry.LogEvent("BuyFullversion");
                // Opens the shop page without closing the menu.
                Application.OpenURL(URLLabel.GetShopURL_FullVersion());
                break;
                
        }   
    }

	/// <summary>
	/// The product is passed by its enum name, for example "UnlockFreeBuildMode".
	/// </summary>
	static void PurchaseFreeBuildMode()
	{
		if (CanReachInAppStore ())
		{
			Flurry.LogEvent("BuyFreeBuildModeEntireGame");
			(BridgeConstructorInAppStore.CastedInstance ()).PurchaseWithDialog (InAppStoreManager.Product.UnlockFreeBuildMode.ToString ());
		}
		else
		{
			Flurry.LogEvent("NoInternetConnectionWhenTryingToBuy");
			
			TordeRel.SingletonMonoBehaviour<InAppStoreManager>.Instance.DisableInAppStoreMenu();
			
			SingletonInitializationBehaviour<Ingame>.instance.ShowMessageBox ( 
			                                             SingletonInitializationBehaviour<Ingame>.instance.messageNoInternetConnection);
		}
	}

	/// <summary>
	/// The purchase itself is delegated to HintSelectionPanel, after the same reachability check as
	/// the other purchases.
	/// </summary>
	static void PurchaseLargeCreditsPackage()
	{
		if (CanReachInAppStore ())
		{
			HintSelectionPanel.PurchaseLargeCreditsPackageWithDialog();
		}
		else
		{
			Flurry.LogEvent("NoInternetConnectionWhenTryingToBuy");
			
			SingletonMonoBehaviour<InAppStoreManager>.Instance.DisableInAppStoreMenu();
			
			SingletonInitializationBehaviour<Ingame>.instance.ShowMessageBox ( 
			                                             SingletonInitializationBehaviour<Ingame>.instance.messageNoInternetConnection);
		}
	}
	
	static void PurchaseSmallCreditsPackage()
	{
		if (CanReachInAppStore ())
		{
			HintSelectionPanel.PurchaseSmallCreditsPackageWithDialog();
		}
		else
		{
			Flurry.LogEvent("NoInternetConnectionWhenTryingToBuy");
			
			SingletonMonoBehaviour<InAppStoreManager>.Instance.DisableInAppStoreMenu();
			
			SingletonInitializationBehaviour<Ingame>.instance.ShowMessageBox ( 
			                                             SingletonInitializationBehaviour<Ingame>.instance.messageNoInternetConnection);
		}
	}
	
	/// <summary>
	/// Colliders and objects are null-checked because they may have been destroyed while the menu
	/// was open. Clearing disabledColliders makes a second call skip the colliders.
	/// </summary>
	public void FreeIngameInputLocks()
	{
		Ingame ingame = Gui.GetComponent<Ingame>();
	    if(ingame != null)
	    {
	        ingame.enabled = true;
	    }
	    if(disabledColliders != null)
	    {
	        foreach(BoxCollider coll in disabledColliders)
	        {
	            if(coll != null)
	                coll.enabled = true;
	        }
	        disabledColliders = null;
	        
	    }
	    if(disabledGameObjects != null)
	    {
	        foreach(GameObject go in disabledGameObjects)
	        {
	            if(go != null)
	                go.SetActive(true);
	        }
	    }
	}

    void GotoSelectionView()
    {
        GotoView(View.Selection);
    }
    
    void GotoDemoMessageView()
    {
        GotoView(View.DemoCoinsMessage);
    }

    enum View
    {
        Selection,
        DemoCoinsMessage
    }

    public override void OnButtonEntered(Button button) {}
    public override void OnButtonExited (Button button) {}
}
