using System;
using UnityEngine;

/// <summary>
/// The buttons of the splash screen that offers the first DLC.
/// </summary>
public class Dlc1SplashScreenButtonHandler : MonoBehaviour
{
	public static void GiveDlc1PurchaseReward()
	{
		throw new NotImplementedException("Store: the reward for buying the first DLC is not known yet.");
	}
}
