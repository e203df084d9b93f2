using UnityEngine;

/// <summary>
/// The panel where the player picks hints to unlock with in-game credits, and buys credits.
/// </summary>
public class HintSelectionPanel : MonoBehaviour
{
	public static void PurchaseSmallCreditsPackageWithDialog()
	{
		BridgeConstructorInAppStore.CastedInstance().PurchaseWithDialog(InAppStoreManager.Product.Dlc1SmallCreditsPackage.ToString());
	}

	public static void PurchaseLargeCreditsPackageWithDialog()
	{
		BridgeConstructorInAppStore.CastedInstance().PurchaseWithDialog(InAppStoreManager.Product.Dlc1LargeCreditsPackage.ToString());
	}
}
