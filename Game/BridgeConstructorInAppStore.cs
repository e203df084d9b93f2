/*
 * Chooses the store backend when the store is created, then runs purchases either through the
 * backend's own confirmation dialogs or through a dialog built from a prefab. It reports each
 * outcome through the MyPurchaseSucceeded, MyPurchaseFailed and MyPurchaseCancelled events. Each
 * path subscribes its handlers before it starts and removes them in whichever handler fires first.
 * On the first StartMenu load it checks for a pending confirmation code and, if one is found,
 * opens the dialog on that screen with handlers for the DLC product that hand out the reward on
 * success. Scene hooks follow enable and disable.
 */
using System;
using TordeRel;
using TordeRel.InAppStore;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BridgeConstructorInAppStore : InAppStore
{
	public enum AndroidInAppBillingPlugin
	{
		None,
		Google,
		Amazon,
		Samsung,
		Fortumo,
		Pixtel
	}

	public BridgeConstructorInAppStore.AndroidInAppBillingPlugin primaryPaymentProvider = BridgeConstructorInAppStore.AndroidInAppBillingPlugin.Google;

	public BridgeConstructorInAppStore.AndroidInAppBillingPlugin secondaryPaymentProvider;

	/// <summary>
	/// InitializeDebugImplementation also sets this to true, and while it is true IsAccessible
	/// returns true without asking the base class.
	/// </summary>
	public bool useDebugImplementation;

	[SerializeField]
	private GameObject purchaseDialogPrefab;

	/// <summary>
	/// The dialog that is currently open, or null. PurchaseWithDialog ignores requests while this
	/// is set, and the custom-dialog handlers clear it when a result arrives.
	/// </summary>
	private BridgeConstructor.InAppPurchaseDialog purchaseDialog;

	/// <summary>
	/// Lets the confirmation-code check in OnSceneLoadedCoroutine run only on the first StartMenu
	/// load seen by this instance.
	/// </summary>
	private bool startMenuWasLoaded;

	/// <summary>
	/// These guard flags make sure each DLC handler set is added to the dialog at most once, and
	/// removed only if it was added.
	/// </summary>
	private bool areDlc1EventsRegistered;

	private bool areDlc2TrainsEventsRegistered;

	internal event Action MyPurchaseSucceeded;

	internal event Action MyPurchaseFailed;

	internal event Action MyPurchaseCancelled;

	protected override void OnEnableEx()
	{
		base.OnEnableEx();
		// Paired with the removal in OnDisableEx, so a disabled store gets no scene callbacks and
		// enabling it again does not subscribe twice.
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	protected override void OnDisableEx()
	{
		base.OnDisableEx();
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	protected override void _CreateImplementation()
	{
		// Disabled takes priority over debug: if both are set, the disabled implementation is used
		// and it is initialized with no owner.
		if (disabled)
		{
			_implementation = new DisabledInAppStoreImplementation();
			_implementation.Initialize(null);
		}
		else if (useDebugImplementation)
		{
			InitializeDebugImplementation();
		}
		else
		{
			InitializeGOGImplementation();
		}
	}

	private void InitializeGOGImplementation()
	{
		// Expects the implementation component to be attached to this same GameObject already.
		_implementation = base.gameObject.GetComponent<GOGInAppStoreImplementation>();
		_implementation.Initialize(this);
	}

	private void InitializeDebugImplementation()
	{
		useDebugImplementation = true;
		_implementation = base.gameObject.GetComponent<DebugInAppStoreImplementation>();
		_implementation.Initialize(this);
	}

	public override bool IsAccessible()
	{
		return useDebugImplementation || base.IsAccessible();
	}

	internal static BridgeConstructorInAppStore CastedInstance()
	{
		// Downcasts the shared InAppStore singleton, and throws InvalidCastException if the
		// registered instance is a different InAppStore subclass.
		return (BridgeConstructorInAppStore)SingletonInitializationBehaviour<InAppStore>.instance;
	}

	public bool inAppStoreSupportsNativeDialogues
	{
		get
		{
			return InAppStore.GetSupportedFeatures().displaysConfirmationDialogues;
		}
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		base.StartCoroutine(OnSceneLoadedCoroutine());
	}

	private global::System.Collections.IEnumerator OnSceneLoadedCoroutine()
	{
		// The check uses the active scene, not the loaded scene passed in. The flag is set before
		// the half-second wait, so scene loads that arrive during the wait skip the check.
		if (SceneManager.GetActiveScene().name == "StartMenu" && !startMenuWasLoaded)
		{
			startMenuWasLoaded = true;
			yield return new WaitForSeconds(0.5f);
			var shouldShowAskForConfirmation = BridgeConstructor.InAppPurchaseDialog.ShouldAskForConfirmationCode();
			// A null result means no confirmation code is pending.
			if (shouldShowAskForConfirmation != null)
			{
				purchaseDialog = InstantiatePurchaseDialog();
				// Product IDs are compared with enum member names. A product that matches neither
				// still gets the confirmation screen, but no reward handlers.
				if (shouldShowAskForConfirmation.productID == InAppStoreManager.Product.Dlc1.ToString())
				{
					RegisterDlc1Events();
				}
				else if (shouldShowAskForConfirmation.productID == InAppStoreManager.Product.Dlc2Trains.ToString())
				{
					RegisterDlc2TrainsEvents();
				}
				purchaseDialog.ShowAskForConfirmationCodeScreen(shouldShowAskForConfirmation.productID);
			}
		}
		yield return null;
	}

	private void RegisterDlc1Events()
	{
		if (!areDlc1EventsRegistered)
		{
			purchaseDialog.Succeeded += Dlc1PurchaseSucceeded;
			purchaseDialog.Failed += Dlc1PurchaseFailed;
			// Cancel is sent to the failure handler, so cancelling only unsubscribes and gives no
			// reward.
			purchaseDialog.Cancelled += Dlc1PurchaseFailed;
			areDlc1EventsRegistered = true;
		}
	}

	private void DeRegisterDlc1Events()
	{
		if (areDlc1EventsRegistered)
		{
			purchaseDialog.Succeeded -= Dlc1PurchaseSucceeded;
			purchaseDialog.Failed -= Dlc1PurchaseFailed;
			purchaseDialog.Cancelled -= Dlc1PurchaseFailed;
			areDlc1EventsRegistered = false;
		}
	}

	private void RegisterDlc2TrainsEvents()
	{
		if (!areDlc2TrainsEventsRegistered)
		{
			purchaseDialog.Succeeded += Dlc2TrainsPurchaseSucceeded;
			purchaseDialog.Failed += Dlc2TrainsPurchaseFailed;
			purchaseDialog.Cancelled += Dlc2TrainsPurchaseFailed;
			areDlc2TrainsEventsRegistered = true;
		}
	}

	private void DeRegisterDlc2TrainsEvents()
	{
		if (areDlc2TrainsEventsRegistered)
		{
			purchaseDialog.Succeeded -= Dlc2TrainsPurchaseSucceeded;
			purchaseDialog.Failed -= Dlc2TrainsPurchaseFailed;
			purchaseDialog.Cancelled -= Dlc2TrainsPurchaseFailed;
			areDlc2TrainsEventsRegistered = false;
		}
	}

	private void Dlc1PurchaseFailed()
	{
		DeRegisterDlc1Events();
	}

	private void Dlc1PurchaseSucceeded()
	{
		DeRegisterDlc1Events();
		// The handlers are removed before the reward is granted, so a later outcome from the
		// dialog cannot reach this path again.
		Dlc1SplashScreenButtonHandler.GiveDlc1PurchaseReward();
	}

	private void Dlc2TrainsPurchaseFailed()
	{
		DeRegisterDlc2TrainsEvents();
	}

	private void Dlc2TrainsPurchaseSucceeded()
	{
		DeRegisterDlc2TrainsEvents();
		Dlc2TrainsSplashScreenButtonHandler.GiveDlc2TrainsPurchaseReward();
	}

	internal void PurchaseWithDialog(string productId)
	{
		// Ignores the request while a dialog is open, so repeated requests start only one dialog.
		if (purchaseDialog != null)
		{
			return;
		}
		// If the store shows its own confirmation UI, the static purchase events are used instead
		// of the prefab, and no dialog is created on this path.
		if (inAppStoreSupportsNativeDialogues)
		{
			RegisterRegularEvents();
			Purchase(productId);
			return;
		}
		purchaseDialog = InstantiatePurchaseDialog();
		RegisterCustomDialogEvents(purchaseDialog);
		purchaseDialog.Present(productId);
	}

	private BridgeConstructor.InAppPurchaseDialog InstantiatePurchaseDialog()
	{
		// Creates the prefab with no parent and activates it. The prefab must carry an
		// InAppPurchaseDialog component.
		return GameObjectHelper.Instantiate(purchaseDialogPrefab, null, null, null, null, null, ActivationType.ActivateGameObject).GetComponent<BridgeConstructor.InAppPurchaseDialog>();
	}

	private void RegisterRegularEvents()
	{
		// These are static store events. The subscription lasts until the first success or failure
		// callback removes it.
		InAppStore.OnProductPurchase_Success += OnPurchaseSucceeded;
		InAppStore.OnProductPurchase_Failure += OnPurchaseFailed;
	}

	private void DeregisterRegularEvents()
	{
		InAppStore.OnProductPurchase_Success -= OnPurchaseSucceeded;
		InAppStore.OnProductPurchase_Failure -= OnPurchaseFailed;
	}

	private void RegisterCustomDialogEvents(BridgeConstructor.InAppPurchaseDialog purchaseDialog)
	{
		purchaseDialog.Succeeded += OnCustomDialogSucceeded;
		purchaseDialog.Failed += OnCustomDialogFailed;
		purchaseDialog.Cancelled += OnCustomDialogCancelled;
	}

	private void DeregisterCustomDialogEvents(BridgeConstructor.InAppPurchaseDialog purchaseDialog)
	{
		purchaseDialog.Succeeded -= OnCustomDialogSucceeded;
		purchaseDialog.Failed -= OnCustomDialogFailed;
		purchaseDialog.Cancelled -= OnCustomDialogCancelled;
	}

	private void OnPurchaseSucceeded(InAppStoreProduct arg1, InAppStorePurchaseInfo info)
	{
		// The static events report purchases of every product, so the first result received ends
		// this subscription, whatever product it was for.
		DeregisterRegularEvents();
		FireSucceeded();
	}

	private void OnPurchaseFailed(InAppStoreProduct arg1, string error)
	{
		DeregisterRegularEvents();
		FireFailed();
	}

	private void OnCustomDialogSucceeded()
	{
		// Clearing purchaseDialog here lets PurchaseWithDialog accept the next request.
		DeregisterCustomDialogEvents(purchaseDialog);
		purchaseDialog = null;
		FireSucceeded();
	}

	private void OnCustomDialogFailed()
	{
		DeregisterCustomDialogEvents(purchaseDialog);
		purchaseDialog = null;
		FireFailed();
	}

	private void OnCustomDialogCancelled()
	{
		DeregisterCustomDialogEvents(purchaseDialog);
		purchaseDialog = null;
		FireCancelled();
	}

	private void FireSucceeded()
	{
		// The null check skips firing when nobody has subscribed, because invoking an event with
		// no subscribers would throw.
		if (MyPurchaseSucceeded != null)
		{
			MyPurchaseSucceeded();
		}
	}

	private void FireFailed()
	{
		if (MyPurchaseFailed != null)
		{
			MyPurchaseFailed();
		}
	}

	private void FireCancelled()
	{
		if (MyPurchaseCancelled != null)
		{
			MyPurchaseCancelled();
		}
	}
}
