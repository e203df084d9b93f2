/*
 * Menu button for the in-app store that removes itself on the first default-world level, when the
 * store is disabled, or once free build mode is unlocked for the current level or game-wide.
 */
using TordeRel;
using UnityEngine;

public class InAppStoreMenuButton : MonoBehaviour
{
   LevelProfile _levelProfile;

   void Start () 
   {
      _levelProfile = SingletonInitializationBehaviour<PlayerProfile>.instance.GetCurrentLevelProfile();

      int regionNumber = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
      int levelNumber = SingletonMonoBehaviour<LevelLoader>.Instance.currentLevel;
            
      if (SingletonMonoBehaviour<RegionLoader>.Instance.IsFirstDefaultWorldLevel(regionNumber, levelNumber) 
          || !InAppStoreManager.inAppStoreEnabled) {
         Debug.Log("Destroy InAppStoreMenuButton");
         Destroy(gameObject);
      }
   }

   void Update() {
      // When no current level profile was returned, the button is never removed here.
      if (_levelProfile != null) {
         int value = 0;
         // && binds tighter than ||, so the game-wide flag alone also destroys the button,
         // whatever the level flag says.
         if (_levelProfile.freeBuildModeUnlocked.Get(ref value)
             && value > 0
             || InAppStoreManager.freeBuildModeUnlocked) {
            Destroy(gameObject);
         }
      }
   }
}
