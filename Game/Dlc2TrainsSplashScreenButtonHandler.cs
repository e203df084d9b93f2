using TordeRel;
using UnityEngine;

/// <summary>
/// The buttons of the splash screen that offers the trains DLC: "BuyButton" asks the store, and a
/// purchase gives its reward and shows the confirmation, whose "OKButton" opens the trains world
/// on the world map; "BackButton" goes back there.
/// </summary>
public class Dlc2TrainsSplashScreenButtonHandler : ButtonHandler
{
	public GameObject buyConfirmation;

	/// <summary>
	/// The world and the coins that come with it.
	/// </summary>
	public static void GiveDlc2TrainsPurchaseReward()
	{
		SingletonMonoBehaviour<Dlc2Trains>.Instance.SetAcquired();
		PlayerProfile.AddIngameCredits(SingletonMonoBehaviour<Dlc2Trains>.Instance.freeCoinsAddedOnPurchase);
	}

	public override void OnButtonPressed(Button button)
	{
		switch (button.name)
		{
			case "BuyButton":
				SingletonMonoBehaviour<Dlc2Trains>.Instance.setDlc2TrainsWorldUponPurchase = true;
				DlcPurchase.Start(InAppStoreManager.Product.Dlc2Trains, () =>
				{
					GiveDlc2TrainsPurchaseReward();
					buyConfirmation.SetActive(true);
				});
				break;
			case "OKButton":
			case "BackButton":
				ScreenController.Instance.GoToWorldMap();
				break;
		}
	}

	public override void OnButtonEntered(Button button) { }
	public override void OnButtonExited (Button button) { }
}
