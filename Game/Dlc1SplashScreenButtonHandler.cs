using TordeRel;
using UnityEngine;

/// <summary>
/// The buttons of the splash screen that offers the first DLC: "BuyButton" asks the store, and a
/// purchase gives its reward and opens its world on the world map; "BackButton" goes back there.
/// </summary>
public class Dlc1SplashScreenButtonHandler : ButtonHandler
{
	/// <summary>
	/// The world and the coins that come with it.
	/// </summary>
	public static void GiveDlc1PurchaseReward()
	{
		SingletonMonoBehaviour<Dlc1>.Instance.SetAcquired();
		PlayerProfile.AddIngameCredits(SingletonMonoBehaviour<Dlc1>.Instance.freeCoinsAddedOnPurchase);
	}

	public override void OnButtonPressed(Button button)
	{
		switch (button.name)
		{
			case "BuyButton":
				SingletonMonoBehaviour<Dlc1>.Instance.setDlc1WorldUponPurchase = true;
				DlcPurchase.Start(InAppStoreManager.Product.Dlc1, () =>
				{
					GiveDlc1PurchaseReward();
					ScreenController.Instance.GoToWorldMap();
				});
				break;
			case "BackButton":
				ScreenController.Instance.GoToWorldMap();
				break;
		}
	}

	public override void OnButtonEntered(Button button) { }
	public override void OnButtonExited (Button button) { }
}
