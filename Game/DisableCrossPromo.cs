/*
 * Hides the cross-promotion object when the parent StartMenuButtonHandler has no cross-promotion
 * URLs, or once a product with ID GooglePlayPass is bought. The purchase handler is attached to
 * InAppStore's static event on enable and detached on disable, and only while the store singleton
 * exists.
 */
using TordeRel;
using TordeRel.InAppStore;
using UnityEngine;

public class DisableCrossPromo : MonoBehaviour
{
	private void Start()
	{
		StartMenuButtonHandler startMenu = GetComponentInParent<StartMenuButtonHandler>();
		if (string.IsNullOrEmpty(startMenu.medievalCrossPromoUrl) && string.IsNullOrEmpty(startMenu.playgroundCrossPromoUrl) && string.IsNullOrEmpty(startMenu.stuntsCrossPromoUrl))
		{
			Disable();
		}
	}

	private void Disable()
	{
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		if (SingletonInitializationBehaviour<InAppStore>.DoesSingletonInstanceExist())
		{
			InAppStore.OnProductPurchase_Success += _OnProductPurchaseSuccess;
		}
	}

	private void _OnProductPurchaseSuccess(InAppStoreProduct product, InAppStorePurchaseInfo info)
	{
		if (product.productID == "GooglePlayPass")
		{
			// Deactivating the object triggers OnDisable, which detaches this handler.
			Disable();
		}
	}

	private void OnDisable()
	{
		if (SingletonInitializationBehaviour<InAppStore>.DoesSingletonInstanceExist())
		{
			InAppStore.OnProductPurchase_Success -= _OnProductPurchaseSuccess;
		}
	}
}
