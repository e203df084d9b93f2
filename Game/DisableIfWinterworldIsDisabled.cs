/*
 * Deactivates its object at Start when the Winter world cheat is Off or this is the demo version.
 */
using TordeRel;
using UnityEngine;

public class DisableIfWinterworldIsDisabled : MonoBehaviour
{
	private void Start()
	{
		bool flag = SingletonMonoBehaviour<Cheat>.Instance.winterworld == Cheat.State.Off || SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion;
		base.gameObject.SetActive(!flag);
	}
}
