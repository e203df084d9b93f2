/*
 * Deactivates this object once at Start when the runtime platform is Switch.
 */
using UnityEngine;

public class DisableOnSwitch : MonoBehaviour
{
	private void Start()
	{
		if (Application.platform == RuntimePlatform.Switch)
		{
			gameObject.SetActive(false);
		}
	}
}
