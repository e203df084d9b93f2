/*
 * Deactivates this object at Start when the application turns off showSlopeManiaBannerInStartMenu
 * or sets disableSlopeMania.
 */
using TordeRel;
using UnityEngine;

public class DisableSlopeManiaBanner : MonoBehaviour
{
	private void Start()
	{
		// With no application singleton, the object stays active.
		if (SingletonInitializationBehaviour<TordeRelApplication>.DoesSingletonInstanceExist())
		{
			// The cast assumes the application singleton is a BridgeConstructorApplication.
			BridgeConstructorApplication bridgeConstructorApplication = SingletonInitializationBehaviour<TordeRelApplication>.instance as BridgeConstructorApplication;
			if (!bridgeConstructorApplication.showSlopeManiaBannerInStartMenu || bridgeConstructorApplication.disableSlopeMania)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
