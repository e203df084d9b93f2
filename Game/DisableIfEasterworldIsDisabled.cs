/*
 * Deactivates its object at Start when the Easter world cheat is Off or this is the demo version.
 */
using TordeRel;
using UnityEngine;

public class DisableIfEasterworldIsDisabled : MonoBehaviour
{
	private void Start()
	{
		bool flag = SingletonMonoBehaviour<Cheat>.Instance.easterworld == Cheat.State.Off || SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion;
		base.gameObject.SetActive(!flag);
	}
}
