/*
 * Shows or hides this restore-purchases object. It is hidden when the in-app store is disabled.
 * Otherwise it is shown only when the store's supported features report that transactions are not
 * restored automatically.
 */
using System.Collections;
using UnityEngine;

public class EnableRestorePurchasesButton : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start () 
	{
		if (InAppStoreManager.inAppStoreEnabled == false)
		{
			EnableButton (false);
		}
		else
		{
			TordeRel.InAppStore.InAppStoreImplementationFeatures supportedFeatures = TordeRel.InAppStore.InAppStore.GetSupportedFeatures ();
			
			if (supportedFeatures == null)
			{
				this.EnableButton (false);
				
				int tryCount = 0;
				while (supportedFeatures == null)
				{
					yield return new WaitForSeconds (1);
					if (++tryCount > 20) yield break;
					
					supportedFeatures = TordeRel.InAppStore.InAppStore.GetSupportedFeatures ();
				}
				
				if (supportedFeatures.automaticallyRestoresTransactions == false)
				{
					EnableButton (true);
				}
			}
			else
			{
				EnableButton(supportedFeatures.automaticallyRestoresTransactions == false);
			}
		}
	}

	void EnableButton(bool b)
	{
		// Hiding deactivates the whole GameObject, not only its renderer.
		gameObject.SetActive(b);
	}
}
