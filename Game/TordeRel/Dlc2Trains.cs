using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// DLC 2 is named Dlc2Trains in the code base, because the DLC is about trains :)
    /// </summary>
    internal class Dlc2Trains : SingletonMonoBehaviour<Dlc2Trains>
    {
        /// <summary>
        /// Train regions are numbered 10 to 12, after the winter (8) and easter (9) regions and
        /// before the halloween region (13).
        /// </summary>
        public const int firstRegion = 10;

        public const int secondRegion = 11;

        public const int thirdRegion = 12;

        /// <summary>
        /// The last active region of DLC2.
        /// </summary>
        public const int lastRegion = 12;

        /// <summary>
        /// Amount of Levels per region.
        /// </summary>
        public const int usedLevelCountPerRegion = 6;

        /// <summary>
        /// Amount of levels in full version before the Dlc2Trains levels.
        /// </summary>
        public const int levelCountToLastUsedLevel = 22;

        public int freeCoinsAddedOnPurchase = 10;

        public int firstLevelThatRequiresPurchase = 2;
        public float Score_LevelBase = 10000f;
        public float Score_LevelPerTotalMoney = 1f;
        public float Score_PerMoneyLeft = 10f;

        public float Score_LevelBase_Truck = 10000f;
        public float Score_LevelPerTotalMoney_Truck = 0.5f;
        public float Score_PerMoneyLeft_Truck = 15f;

        private bool isAcquired;

        // sometimes the player would have purchased Dlc2Trains but the world would not be activated,
        // so this little hack should resolve the issues once and for all
        public bool setDlc2TrainsWorldUponPurchase;

        public BridgeLinkMaterialSet Wood_Materials_Track;
        public BridgeLinkMaterialSet Steel_Materials_Track;

        internal bool CanSetGridSize(ConstructionPlane.Grid grid)
        {
            return true;
        }

        public bool IsAcquired()
        {
            // Acquisition counts as true whenever the developer unlock switch is on, even if the
            // purchase was never recorded.
            return isAcquired || SingletonMonoBehaviour<Cheat>.Instance.unlockDlc2Trains;
        }

        /// <summary>
        /// Marks the train expansion as owned; the world switch happens only on the first call
        /// after a purchase that requested it.
        /// </summary>
        internal void SetAcquired()
        {
            var playerProfile = SingletonInitializationBehaviour<PlayerProfile>.instance;
            // Checking isAcquired first keeps repeated calls from forcing the player back into the
            // train world.
            if (!isAcquired && setDlc2TrainsWorldUponPurchase)
            {
                playerProfile.SetCurrentWorld(PersistentProfile.World.Dlc2Trains);
                // Clearing the flag makes the world switch a one-time action per request.
                setDlc2TrainsWorldUponPurchase = false;
            }
            isAcquired = true;
        }

        public bool IsCurrentRegionOfDlc2Trains()
        {
            return RegionLoader.IsDlc2TrainsRegion(SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion);
        }

        /// <summary>
        /// Gets the rail track material set for the given link type.
        /// </summary>
        /// <returns>
        /// The material set, or null for other link types.
        /// </returns>
        /// <param name='linkType'>
        /// Link type.
        /// </param>
        public BridgeLinkMaterialSet GetRailTrackMaterialSet(BridgeLinkType linkType, bool batchableLinks)
        {
            switch (linkType)
            {
                case BridgeLinkType.Wood:
                    return Wood_Materials_Track;
                case BridgeLinkType.Steel:
                    return Steel_Materials_Track;
                default:
                    return null;
            }
        }
    }
}
