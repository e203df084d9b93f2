/*
 * Records whether the first DLC is owned and decides where the Juggernaut can be used. A level
 * enables it when the level has been cleared with trucks and its region qualifies. Default-world
 * regions qualify only after the final default-world level is accomplished, while DLC1, winter,
 * Easter and Halloween regions always qualify. Cheat flags can unlock the Juggernaut or the DLC
 * outright. SetAcquired marks ownership and, on the first purchase, can switch the player's
 * current world.
 */
namespace TordeRel
{
    internal class Dlc1 : SingletonMonoBehaviour<Dlc1>
    {
        public int freeCoinsAddedOnPurchase = 10;

        private bool isAcquired;
        
        public bool setDlc1WorldUponPurchase;

        /// <summary>
        /// The cheat returns early and skips the profile lookups entirely.
        /// </summary>
        internal bool IsJuggernautEnabledInLevel(int region, int level)
        {
            if (Cheat.Instance.unlockJuggernaut)
            {
                return true;
            }
            PlayerProfile playerProfile = SingletonInitializationBehaviour<PlayerProfile>.instance;
            bool trucksCondition = IsJuggernautEnablementTruckConditionFulfilled(region, level, playerProfile);
            bool worldCondition = IsJuggernautEnablementWorldConditionFulfilled(region, playerProfile);
            return worldCondition && trucksCondition;
        }

        internal static bool IsJuggernautEnablementWorldConditionFulfilled(int region, PlayerProfile playerProfile)
        {
            // check if region is default region
            bool regionIsDefaultWorld = RegionLoader.IsDefaultWorldRegion(region);
            bool regionIsDlc1World = RegionLoader.IsDlc1WorldRegion(region);
            bool regionIsWinter = RegionLoader.IsWinterworldRegion(region);
            bool regionIsEaster = RegionLoader.IsEasterworldRegion(region);
            bool regionIsHalloween = RegionLoader.IsHalloweenworldRegion(region);
            // check if level is last default level (boss level)
            RegionLoader.GetRegionAndLevel(RegionLoader.GetDefaultWorldLevelCount()-1, out var bossRegion, out var bossLevel);
            bool playerCompletedDefaultWorld =  playerProfile.IsAccomplished(bossRegion, bossLevel, true);
            bool worldCondition = (regionIsDefaultWorld && playerCompletedDefaultWorld) || regionIsDlc1World || regionIsWinter || regionIsEaster || regionIsHalloween;
            return worldCondition;
        }

        internal static bool IsJuggernautEnablementTruckConditionFulfilled(int region, int level, PlayerProfile playerProfile)
        {
            // check if level chosen is won with trucks
            return playerProfile.GetLevelProfile(region, level).IsClearedWithTrucks();
        }

        public bool IsAcquired()
        {
            // The cheat reports ownership without setting the stored flag.
            return isAcquired || Cheat.Instance.unlockDlc1;
        }

        internal void SetAcquired()
        {
            PlayerProfile playerProfile = SingletonInitializationBehaviour<PlayerProfile>.instance;
            
            // Switches to the DLC1 world only on the first acquisition and clears the request, so
            // calling this again leaves the world alone.
            if (!isAcquired && setDlc1WorldUponPurchase)
            {
                playerProfile.SetCurrentWorld(PersistentProfile.World.Dlc1);
                setDlc1WorldUponPurchase = false;
            }

            isAcquired = true;
        }

        /// <summary>
        /// Both helpers read the region that the RegionLoader singleton currently has loaded.
        /// </summary>
        public static bool IsCurrentLevelOfDLC1()
        {
            var currentRegion = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
            return RegionLoader.IsDlc1WorldRegion(currentRegion);
        }

        public static bool IsCurrentLevelOfDefaultWorld()
        {
            var currentRegion = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
            return RegionLoader.IsDefaultWorldRegion(currentRegion);
        }
    }
}
