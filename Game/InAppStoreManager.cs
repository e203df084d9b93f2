/*
 * Connects the game to the in-app store: it subscribes to the store's events at start, turns
 * completed purchases into game effects (a game-wide free build mode, credits, DLC acquisition)
 * and spends in-game credits on per-level free build mode and on hints. Credit amounts for the two
 * credit packages start at fallback values. They are re-read from product info each time the
 * product list is obtained or updated, after which CreditsPerPackageChanged fires. Purchase
 * handling waits in a coroutine until the persistent profile is loaded. Product info is requested
 * again when the app resumes after a pause longer than three minutes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TordeRel;
using TordeRel.AdProvider;
using TordeRel.InAppStore;
using TordeRel.Tracker;
using UnityEngine;

public class InAppStoreManager : SingletonMonoBehaviour<InAppStoreManager> {
   /// <summary>
   /// Enum names double as store product IDs: purchases are matched by comparing productID with
   /// each member's ToString(), so a store ID must spell the name exactly.
   /// </summary>
   public enum Product {
      UnlockFreeBuildMode, Dlc1, Dlc1SmallCreditsPackage, Dlc1LargeCreditsPackage, Dlc2Trains
   }
   /// <summary>
   /// Credit amounts used until product info supplies real ones, and whenever a package's amount
   /// cannot be read from its info.
   /// </summary>
   const int creditsPerDlc1SmallCreditsPackageFallback = 20;
   const int creditsPerDlc1LargeCreditsPackageFallback = 60;
   
   /// <summary>
   /// Raised after RetrieveCreditsPackageAmounts has reassigned both package amounts, so listeners
   /// can redisplay them.
   /// </summary>
   internal event Action CreditsPerPackageChanged;

   internal int creditsPerDlc1SmallCreditsPackage { get; private set; }

   internal int creditsPerDlc1LargeCreditsPackage { get; private set; }

   /// <summary>
   /// True only when the store singleton exists and is not disabled; it says nothing about whether
   /// initialization has finished.
   /// </summary>
   public static bool inAppStoreEnabled {
      get {
         return SingletonInitializationBehaviour<InAppStore>.DoesSingletonInstanceExist() && !SingletonInitializationBehaviour<InAppStore>.instance.disabled;
      }
   }

   /// <summary>
   /// Adds the requirement that store initialization has completed, so products can actually be
   /// bought.
   /// </summary>
   public static bool inAppPurchasesEnabled {
      get {
         return inAppStoreEnabled && InAppStore.state == InAppStore.InitializationState.Initialized;
      }
   }

   /// <summary>
   /// Also requires coinsDisabled to be false; since that field defaults to true, coin purchases
   /// stay off unless it is cleared.
   /// </summary>
   public static bool inAppCoinPurchasesEnabled {
      get {
         return inAppStoreEnabled && InAppStore.state == InAppStore.InitializationState.Initialized && !Instance.coinsDisabled;
      }
   }

   /// <summary>
   /// Captured once in Start so OnApplicationQuit detaches exactly the handlers that Start
   /// attached, even if the store's enabled state changes later.
   /// </summary>
   bool inAppPurchasesEnabledAtStart;
   public bool coinsDisabled = true;

   void Start() {
      // Fallback amounts are in place before any product info arrives, so anything reading them
      // earlier gets 20 and 60.
      creditsPerDlc1SmallCreditsPackage = creditsPerDlc1SmallCreditsPackageFallback;
      creditsPerDlc1LargeCreditsPackage = creditsPerDlc1LargeCreditsPackageFallback;

      inAppPurchasesEnabledAtStart = inAppStoreEnabled;

      if (inAppPurchasesEnabledAtStart) {
         // Handlers are attached before Initialize is called so that the initialization and
         // product-list results it raises reach them.
         InAppStore.OnProductPurchase_Success += OnProductPurchase_Success;
         InAppStore.OnProductPurchase_Failure += OnProductPurchase_Failure;
         InAppStore.OnRestoreTransactions_Success += OnRestoreTransactions_Success;
         InAppStore.OnRestoreTransactions_Failure += OnRestoreTransactions_Failure;
         InAppStore.OnProductInfoObtain_Success += OnProductListObtain_Success;
         InAppStore.OnProductInfoObtain_Failure += OnProductListObtain_Failure;
         InAppStore.OnInitialize_Failure += OnInitialize_Failure;
         InAppStore.OnInitialize_Success += OnInitialize_Success;
         InAppStore.OnProductInfoUpdate_Success += OnProductInfoUpdateSucceeded;
         InAppStore.OnProductInfoUpdate_Failure += OnProductInfoUpdateFailed;

         // Resuming from a pause may refresh product info; see OnApplicationPauseChanged.
         SingletonInitializationBehaviour<TordeRelApplication>.instance.ApplicationPauseEvent += OnApplicationPauseChanged;

         InAppStore.Initialize();
      }

      // Testing aid: when the application's testing flag is set and the balance is zero or below,
      // it is set to 10 so credit spending can be exercised.
      if (((BridgeConstructorApplication)SingletonInitializationBehaviour<TordeRelApplication>.instance).giveIngameCreditsForTesting
         && SingletonInitializationBehaviour<PlayerProfile>.instance.ingameCredits <= 0) {
         SingletonInitializationBehaviour<PlayerProfile>.instance.ingameCredits = 10;
      }
   }

   void OnApplicationQuit() {
      if (inAppPurchasesEnabledAtStart) {
         InAppStore.OnProductPurchase_Success -= OnProductPurchase_Success;
         InAppStore.OnProductPurchase_Failure -= OnProductPurchase_Failure;
         InAppStore.OnRestoreTransactions_Success -= OnRestoreTransactions_Success;
         InAppStore.OnRestoreTransactions_Failure -= OnRestoreTransactions_Failure;
         InAppStore.OnProductInfoObtain_Success -= OnProductListObtain_Success;
         InAppStore.OnProductInfoObtain_Failure -= OnProductListObtain_Failure;
         InAppStore.OnInitialize_Failure -= OnInitialize_Failure;
         InAppStore.OnInitialize_Success -= OnInitialize_Success;
         InAppStore.OnProductInfoUpdate_Success -= OnProductInfoUpdateSucceeded;
         InAppStore.OnProductInfoUpdate_Failure -= OnProductInfoUpdateFailed;

         SingletonInitializationBehaviour<TordeRelApplication>.instance.ApplicationPauseEvent -= OnApplicationPauseChanged;

         // DeInitialize only runs when Initialize ran in Start.
         InAppStore.DeInitialize();
      }
   }

   /// <summary>
   /// Game-wide flag set by the UnlockFreeBuildMode purchase; the per-level unlock bought with
   /// credits is stored in the level profile instead.
   /// </summary>
   [HideInInspector]
   static public bool freeBuildModeUnlocked = false;

   internal const int freeBuildModeCostPerLevel = 5;
   internal const int coinsCostPerHint = 1;

   /// <summary>
   /// Spends 5 credits to unlock free build mode for the current level only. With 7 credits the
   /// check passes, the level flag is set to 1 and 2 credits remain; with 4 credits nothing changes
   /// and an error sound plays.
   /// </summary>
   public void UnlockFreeBuildModeOfCurrentLevel() {
      if (SingletonInitializationBehaviour<PlayerProfile>.instance.ingameCredits >= freeBuildModeCostPerLevel) {
         LevelProfile currentLevelProfile = SingletonInitializationBehaviour<PlayerProfile>.instance.GetCurrentLevelProfile();

         // Reads the level's stored flag; a successful read with a positive value means the level
         // is already unlocked, so no credits are taken.
         int freeBuildModeUnlocked = 0;
         if (currentLevelProfile.freeBuildModeUnlocked.Get(ref freeBuildModeUnlocked)
            && freeBuildModeUnlocked > 0)
         {
            Debug.LogError("Free Build mode already unlocked");
            return;
         }

         // The flag is set before credits are deducted; both happen only after the
         // already-unlocked check.
         currentLevelProfile.freeBuildModeUnlocked.Set(1);

         PlayerProfile.AddIngameCredits(-freeBuildModeCostPerLevel);

         // Material buttons re-check their enabled state now that the level is unlocked.
         if (SingletonMonoBehaviour<MaterialButtonsEnabler>.DoesInstanceExist())
            SingletonMonoBehaviour<MaterialButtonsEnabler>.Instance.UpdateMaterialButtonsEnableState();

         // Removes the store panel and releases its input locks before the confirmation message is
         // shown.
         DisableInAppStoreMenu();
         if (SingletonInitializationBehaviour<Ingame>.DoesSingletonInstanceExist())
            SingletonInitializationBehaviour<Ingame>.instance.ShowMessageBox(SingletonInitializationBehaviour<Ingame>.instance.messageFreeBuildModeUnlocked);
         Debug.Log("The current level is now unlocked");
         AudioController.Play("AchievementUnlocked");
      } else {
         Debug.Log("Not enough credits for unlocking the current level");
         AudioController.Play("BuildError");
      }
   }

   /// <summary>
   /// Linear cost: three hints cost 3 coins at one coin per hint.
   /// </summary>
   internal int GetCoinsCostForHints(int hintCount) {
      return coinsCostPerHint * hintCount;
   }
   
   /// <summary>
   /// Performs the in-app purchase of hints that were previously selected.
   /// Unlocked hints are applied immediately; if an error occurs no hints are unlocked.
   /// </summary>
   /// <returns>True if performing in-app purchase was successful.</returns>
   internal bool UnlockHints(HintUnlock hintUnlock) {
      // The return value of AddIngameCredits decides success; the hint count is only raised when
      // it reports true.
      if (PlayerProfile.AddIngameCredits(-hintUnlock.cost)) {
         hintUnlock.unlockedHintCount.Set(hintUnlock.newCount);
         AudioController.Play("AchievementUnlocked");
         ReportHintUnlockToFlurry(hintUnlock);
         return true;
      } else {
         Debug.Log("Not enough credits for unlocking the hint levels");
         AudioController.Play("BuildError");
         return false;
      }
   }

   /// <summary>
   /// Skipped when either the region or the level loader is absent, since the level label needs
   /// both. With region 2 and level 5 the level parameter is "R2L5"; type is "Truck" or "Tanker".
   /// </summary>
   private void ReportHintUnlockToFlurry(HintUnlock hintUnlock) {
      if (!SingletonMonoBehaviour<RegionLoader>.DoesInstanceExist()
         || !SingletonMonoBehaviour<LevelLoader>.DoesInstanceExist())
         return;

      Dictionary<string,string> parameters = new Dictionary<string, string>();
      parameters.Add("level", string.Format( "R{0}L{1}", SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion, SingletonMonoBehaviour<LevelLoader>.Instance.currentLevel));
      parameters.Add("type", string.Format($"{(hintUnlock.unlockTruckHint ? "Truck" : "Tanker")}"));
      parameters.Add("index", string.Format($"{hintUnlock.internalIndex}"));

      Flurry.LogEvent("HintUnlocked", parameters);
   }

   /// <summary>
   /// Looks up the panel by tag; when there is none or it lacks the handler, nothing happens.
   /// Otherwise input locks are freed before the panel's object is destroyed, so input is not left
   /// locked.
   /// </summary>
   public void DisableInAppStoreMenu() {
      GameObject freeBuildModePanel = GameObject.FindGameObjectWithTag("FreeBuildModePanel");
      if (freeBuildModePanel == null)
         return;
      
      var script = freeBuildModePanel.GetComponent<FreeBuildModeButtonHandler>();
      if (script != null) {
         script.FreeIngameInputLocks();
         Destroy(script.gameObject);
      }
   }
   
   void UnlockPurchasedProduct(InAppStoreProduct product) {
      StartCoroutine(UnlockPurchasedProductCoroutine(product));
   }

   /// <summary>
   /// Polls every half second until the persistent profile is loaded, so credits and acquisitions
   /// land in the loaded profile. The ad provider is then told of the purchase with quantity 1, no
   /// receipt and the store's implementation ID for the product.
   /// </summary>
   IEnumerator UnlockPurchasedProductCoroutine(InAppStoreProduct product) {
      while (!PlayerProfile.IsPersistentProfileLoaded()) {
         yield return new WaitForSeconds(0.5f);
      }
      
      var inAppPurchase = new AdProvider.InAppPurchase() {
         quantity = 1,
         receipt = null,
         productIdentifier = InAppStore.GetProductImplementationID(product)
      };
      
      AdProvider.ReportIAPState(inAppPurchase, AdProvider.InAppPurchaseState.purchased);
      
      // Each branch compares the product ID with an enum member's name; any other ID is logged as
      // an error and grants nothing.
      if (product.productID == Product.UnlockFreeBuildMode.ToString()) {
         freeBuildModeUnlocked = true;
         // The UI refresh and message only happen when the material-buttons instance exists; the
         // static flag is set either way.
         if (SingletonMonoBehaviour<MaterialButtonsEnabler>.DoesInstanceExist()) {
            DisableInAppStoreMenu();
            SingletonMonoBehaviour<MaterialButtonsEnabler>.Instance.UpdateMaterialButtonsEnableState();
            SingletonInitializationBehaviour<Ingame>.instance.ShowMessageBox(SingletonInitializationBehaviour<Ingame>.instance.messageFreeBuildModeUnlockedGame);
         }
         Debug.Log("freeBuildMode is now unlocked");

      } else if (product.productID == Product.Dlc1SmallCreditsPackage.ToString()) {
         // Uses the current package amount, which may already have been replaced by a value read
         // from product info.
         PlayerProfile.AddIngameCredits(creditsPerDlc1SmallCreditsPackage);
         Debug.Log(creditsPerDlc1SmallCreditsPackage + " Credits added, new Credits-Count: " + SingletonInitializationBehaviour<PlayerProfile>.instance.ingameCredits);
         var parameters = new Dictionary<string, string>();
         parameters.Add("credits", creditsPerDlc1SmallCreditsPackage.ToString());
         Flurry.LogEvent("SmallCreditPackageReceived", parameters);

      } else if (product.productID == Product.Dlc1LargeCreditsPackage.ToString()) {
         PlayerProfile.AddIngameCredits(creditsPerDlc1LargeCreditsPackage);
         Debug.Log(creditsPerDlc1LargeCreditsPackage + " Credits added, new Credits-Count: " + SingletonInitializationBehaviour<PlayerProfile>.instance.ingameCredits);
         var parameters = new Dictionary<string, string>();
         parameters.Add("credits", creditsPerDlc1LargeCreditsPackage.ToString());
         Flurry.LogEvent("LargeCreditPackageReceived", parameters);

      } else if (product.productID == Product.Dlc1.ToString()) {
         SingletonMonoBehaviour<Dlc1>.Instance.SetAcquired();
         Debug.Log("DLC1 received");

      } else if (product.productID == Product.Dlc2Trains.ToString()) {
         SingletonMonoBehaviour<Dlc2Trains>.Instance.SetAcquired();
         Debug.Log("DLC2 Trains received");

      } else if (product.productID == "GooglePlayPass") {
         Debug.Log("GooglePlayPass received");

      } else {
         Debug.LogError("An unknown product was bought: " + product.productID);

      }

   }

 
   void OnProductPurchase_Success(InAppStoreProduct product, InAppStorePurchaseInfo info) {
      Debug.Log("InAppStoreManager OnProductPurchase_Success: " + product.productID);

      // Restored purchases are not tracked as new purchases but still unlock the product below.
      if (!info.restoredPurchase) {
         //Analytics: product purchased
         Tracker.TrackEvent("IAP purchased: " + product.productID);
      }

      UnlockPurchasedProduct(product);
   }

   void OnProductPurchase_Failure(InAppStoreProduct product, string error) {
      // A failure can arrive without a product, in which case only the error is logged.
      if (product == null) {
         Debug.Log("InAppstoreManager OnProductPurchase_Failure: " + error);
         return;
      }
      Debug.Log("InAppstoreManager OnProductPurchase_Failure: " + product.productID + "," + error);
      
   }

   void OnRestoreTransactions_Success() {
      Debug.Log("InAppStoreManager OnRestoreTransaction_Success");
      
   }

   void OnRestoreTransactions_Failure(string error) {
      Debug.Log("InAppStoreManager OnRestoreTransactions_Failure: " + error);
      
   }

   void OnProductListObtain_Success() {
      Debug.Log("InAppStoreManager OnProductListObtain_Success");

      // Once the product list arrives, package amounts are re-read from it.
      RetrieveCreditsPackageAmounts();
   }

   /// <summary>
   /// With the debug store implementation the package titles are overwritten with the fallback
   /// amounts, so the title parsing below yields 20 and 60.
   /// </summary>
   void RetrieveCreditsPackageAmounts() {
      if (((BridgeConstructorInAppStore)SingletonInitializationBehaviour<InAppStore>.instance).useDebugImplementation) {
         InAppStore.GetProduct(Product.Dlc1SmallCreditsPackage.ToString()).info.title = "Credits Package " + creditsPerDlc1SmallCreditsPackageFallback;
         InAppStore.GetProduct(Product.Dlc1LargeCreditsPackage.ToString()).info.title = "Credits Package " + creditsPerDlc1LargeCreditsPackageFallback;
      }

      creditsPerDlc1SmallCreditsPackage = GetAmountForCreditsPackage(Product.Dlc1SmallCreditsPackage.ToString(), creditsPerDlc1SmallCreditsPackageFallback);
      creditsPerDlc1LargeCreditsPackage = GetAmountForCreditsPackage(Product.Dlc1LargeCreditsPackage.ToString(), creditsPerDlc1LargeCreditsPackageFallback);

      if (CreditsPerPackageChanged != null) {
         CreditsPerPackageChanged();
      }
   }

   /// <summary>
   /// Preference order: a positive amount from product info when the store supports reading
   /// currency amounts, then the first run of digits in the product title, then the fallback. For
   /// the title "Credits Package 60" the regex captures "60" and 60 is returned; a missing product,
   /// missing info or a title without digits returns the fallback.
   /// </summary>
   int GetAmountForCreditsPackage(string productId, int fallback) {
      var product = InAppStore.GetProduct(productId);
      var quotedProuctId = productId.Quoted();

      if (product != null) {
         if (product.info != null) {
            if (InAppStore.GetSupportedFeatures().canRetrieveVirtualCurrencyAmount && product.info.amount > 0) {
               Debug.Log("Assigned " + product.info.amount + " coins from provided ProductInfo to product" + quotedProuctId);
               return product.info.amount;

            } else {
               var match = Regex.Match(product.info.title, @"(\d+)", RegexOptions.IgnoreCase);
               if (match.Success) {
                  int result;
                  // A digit run too large for int fails to parse and falls through to the
                  // fallback.
                  if (int.TryParse(match.Groups[1].Value, out result)) {
                     Debug.Log("Assigned " + result + " coins to product " + quotedProuctId);
                     return result;
                  }
               } else {
                  Debug.LogError("Could not parse number of coins from info of product " + quotedProuctId + " (" + product.info.title + "). Using fallback coins " + fallback);
               }
            }
         } else {
            Debug.LogError("Product info for " + quotedProuctId + " has not been assigned. Using fallback coins " + fallback);
         }

      } else {
         Debug.LogError("Could not find product " + quotedProuctId + ". Using fallback coins " + fallback);
      }

      return fallback;
   }

   void OnProductListObtain_Failure(string error) {
      Debug.LogWarning("InAppStoreManager OnProductListObtain_Failure " + error);
   }

   /// <summary>
   /// Reports the failure together with the application version, UI language and system language.
   /// </summary>
   void OnInitialize_Failure(string error) {
      Debug.LogWarning("InAppStoreManager OnInitialize_Failure " + error);

      var parameters = new Dictionary<string, string>();
      parameters.Add("version", SingletonInitializationBehaviour<TordeRelApplication>.instance.applicationVersion);
      parameters.Add("language", SingletonMonoBehaviour<Localizer>.Instance.currentLanguage);
      parameters.Add("systemLanguage", Application.systemLanguage.ToString());
      Flurry.LogEvent("InAppStoreNotAvailableWithInfo", parameters);
   }

   void OnInitialize_Success() {
      Debug.Log("InAppStoreManager OnInitialize_Success");

   }

   void OnProductInfoUpdateSucceeded() {
      Debug.Log("InAppStoreManager OnProductInfoUpdateSucceeded");
      // Product info refreshed after a long pause also re-reads the package amounts.
      RetrieveCreditsPackageAmounts();
   }

   void OnProductInfoUpdateFailed(string obj) {
      Debug.Log("InAppStoreManager OnProductInfoUpdateFailed");
   }
      
   internal int GetFreeBuildModeCostPerLevel() {
      return freeBuildModeCostPerLevel;
   }

   /// <summary>
   /// Holds -1 until the first pause is seen.
   /// </summary>
   float realTimeSinceStartupWhenTabbedOut = -1;
   const float minimalPauseTimeToTriggerItemInfoUpdate = 180f;
   /// <summary>
   /// On resume, compares real time with the pause timestamp. Paused at 100 s and resumed at 400 s
   /// gives 300 s, above 180 s, so product infos are requested again; a 60 s pause does nothing.
   /// </summary>
   void OnApplicationPauseChanged(bool isPaused) {
      if (isPaused) {
         realTimeSinceStartupWhenTabbedOut = Time.realtimeSinceStartup;
      } else {
         float realTimeSinceStartupDelta = Mathf.Abs(Time.realtimeSinceStartup - realTimeSinceStartupWhenTabbedOut);
         if (realTimeSinceStartupDelta > minimalPauseTimeToTriggerItemInfoUpdate) {
            Debug.Log("Tabbed back in after " + realTimeSinceStartupDelta + " seconds. Updating product infos.");
            InAppStore.UpdateProductInfos();
         }
      }
   }
}
