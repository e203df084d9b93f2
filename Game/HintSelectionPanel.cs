/*
 * Shows as many of the panel's hint objects as the current level's profile has unlocked for
 * hintType, and hides the rest. The unlock button asks the store manager to sell exactly one more
 * hint for credits, and the panel redraws only after that sale succeeds. The credit buttons open
 * purchase dialogs.
 */
using TordeRel;
using UnityEngine;

/// <summary>
/// The panel where the player picks hints to unlock with in-game credits, and buys credits. Its
/// hints for the vehicle of hintType are shown as far as they are unlocked; "UnlockHintButton"
/// unlocks the next one.
/// </summary>
public class HintSelectionPanel : ButtonHandler
{
	public HintType hintType = HintType.Truck;
	public GameObject[] hints;

	private void Start()
	{
		ShowUnlockedHints();
	}

	/// <summary>
	/// The value comes through the current level's profile on every access, so the panel always
	/// follows whichever level is loaded.
	/// </summary>
	private ProfileInt UnlockedHintCount
	{
		get { return SingletonInitializationBehaviour<PlayerProfile>.instance.GetCurrentLevelProfile().UnlockedHintCount(hintType); }
	}

	private int GetUnlockedHintCount()
	{
		int count = 0;
		UnlockedHintCount.Get(ref count);
		return count;
	}

	private void ShowUnlockedHints()
	{
		int count = GetUnlockedHintCount();
		for (int i = 0; i < hints.Length; i++)
		{
			// For example, a count of 2 with 5 hints leaves hints 0 and 1 active and hides hints 2
			// to 4.
			hints[i].SetActive(i < count);
		}
	}

	public override void OnButtonPressed(Button button)
	{
		switch (button.name)
		{
			case "UnlockHintButton":
				int count = GetUnlockedHintCount();
				// When every hint is already shown, nothing is sold.
				if (count >= hints.Length) return;
				var manager = SingletonMonoBehaviour<InAppStoreManager>.Instance;
				// internalIndex is the zero-based index of the hint being unlocked, which is one
				// below newCount.
				var hintUnlock = new HintUnlock
				{
					cost = manager.GetCoinsCostForHints(1),
					newCount = count + 1,
					unlockedHintCount = UnlockedHintCount,
					unlockTruckHint = hintType == HintType.Truck,
					internalIndex = count
				};
				// Without the redraw, a successful sale would not show the new hint until the
				// panel starts again.
				if (manager.UnlockHints(hintUnlock)) ShowUnlockedHints();
				break;
			case "GetSmallCreditsButton":
				PurchaseSmallCreditsPackageWithDialog();
				break;
			case "GetLargeCreditsButton":
				PurchaseLargeCreditsPackageWithDialog();
				break;
		}
	}

	public override void OnButtonEntered(Button button) { }
	public override void OnButtonExited (Button button) { }

	public static void PurchaseSmallCreditsPackageWithDialog()
	{
		BridgeConstructorInAppStore.CastedInstance().PurchaseWithDialog(InAppStoreManager.Product.Dlc1SmallCreditsPackage.ToString());
	}

	public static void PurchaseLargeCreditsPackageWithDialog()
	{
		BridgeConstructorInAppStore.CastedInstance().PurchaseWithDialog(InAppStoreManager.Product.Dlc1LargeCreditsPackage.ToString());
	}
}
