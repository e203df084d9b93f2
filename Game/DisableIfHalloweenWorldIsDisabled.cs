/*
 * Deactivates its object at Start when the Halloween world cheat is Off or this is the demo
 * version.
 */
using TordeRel;
using UnityEngine;

public class DisableIfHalloweenWorldIsDisabled : MonoBehaviour
{
	private void Start()
	{
		bool flag = SingletonMonoBehaviour<Cheat>.Instance.halloweenworld == Cheat.State.Off || SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion;
		base.gameObject.SetActive(!flag);
	}
}
