using System;
using UnityEngine;

/// <summary>
/// A DLC's purchase through the store's dialog: the reward follows a success; a failure is logged.
/// </summary>
public static class DlcPurchase
{
	public static void Start(InAppStoreManager.Product product, Action succeeded)
	{
		var store = BridgeConstructorInAppStore.CastedInstance();
		Action failed = null;
		Action success = null;
		success = () =>
		{
			store.MyPurchaseSucceeded -= success;
			store.MyPurchaseFailed -= failed;
			succeeded();
		};
		failed = () =>
		{
			store.MyPurchaseSucceeded -= success;
			store.MyPurchaseFailed -= failed;
			Debug.Log(product + " was not purchased");
		};
		store.MyPurchaseSucceeded += success;
		store.MyPurchaseFailed += failed;
		store.PurchaseWithDialog(product.ToString());
	}
}
