/*
 * Deactivates its object at Start in the demo version; without a TordeRelApplication singleton it
 * stays active.
 */
using TordeRel;
using UnityEngine;

public class DisableInDemo : MonoBehaviour
{
	private void Start()
	{
		if (SingletonInitializationBehaviour<TordeRelApplication>.DoesSingletonInstanceExist() && SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion)
		{
			base.gameObject.SetActive(false);
		}
	}
}
