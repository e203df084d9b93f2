/*
 * Shows this object's renderer once free build mode counts as unlocked for the current level. That
 * holds when the level profile stores a positive value, or when the static InAppStoreManager flag
 * is set. The renderer is hidden at Start, and once it is shown the activation flag is never
 * reset.
 */
using UnityEngine;
using TordeRel;

public class BarMoneyUnlocked : MonoBehaviour
{
	LevelProfile _levelProfile;

	// Bool-flags	
	bool isBarMoneyUnlockedSymbolActivated = false;

	void Start () 
    {
		_levelProfile = SingletonInitializationBehaviour<PlayerProfile>.instance.GetCurrentLevelProfile();
		GetComponent<Renderer>().enabled = false;
	}

	void LateUpdate()
	{
		if(_IsCurrentLevelUnlocked() == true && isBarMoneyUnlockedSymbolActivated == false)
		{
			ActivateBarMoneyUnlockedSymbol();
		}
		else if(isBarMoneyUnlockedSymbolActivated == false && GetComponent<Renderer>().enabled == true)
		{
			// Until the symbol has been activated, a renderer that was switched on elsewhere is
			// switched back off each frame.
			GetComponent<Renderer>().enabled = false;
		}
	}

	void ActivateBarMoneyUnlockedSymbol()
	{
		GetComponent<Renderer>().enabled = true;
		isBarMoneyUnlockedSymbolActivated = true;
	}

    bool _IsCurrentLevelUnlocked()
	{
		if(_levelProfile != null)
		{
			int barMoneyUnlocked = 0;
			// Get fills the value through ref and reports whether it could. A stored 0 still
			// counts as locked. The store-wide flag is only consulted while a level profile
			// exists.
			if(_levelProfile.freeBuildModeUnlocked.Get(ref barMoneyUnlocked) && barMoneyUnlocked > 0)
				return true;
			
			
			if(InAppStoreManager.freeBuildModeUnlocked)
				return true;
		}

		return false;
	}
}
