using System;
using UnityEngine;

/// <summary>
/// The buttons of the splash screen that offers the trains DLC.
/// </summary>
public class Dlc2TrainsSplashScreenButtonHandler : MonoBehaviour
{
	public static void GiveDlc2TrainsPurchaseReward()
	{
		throw new NotImplementedException("Store: the reward for buying the trains DLC is not known yet.");
	}
}
