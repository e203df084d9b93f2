/*
 * Registers a Switch backend under the ID "Switch", which doubles as its display name. It refuses
 * report-later and declares no logout, player info or leaderboard and achievement UI, and its
 * Initialize answers NotAvailable.
 */
using UnityEngine;

namespace TordeRel.GamersNetwork
{
    public class GamersNetworkImplementation_Switch : GamersNetworkImplementationBase, IGamersNetworkImplementation
    {
        #region Members

        public const string SWITCH_IMPLEMENTATION_ID = "Switch";

        public override bool allowReportLater
        {
            get
            {
                return false;
            }
        }

        public override string GetImplementationID()
        {
            return SWITCH_IMPLEMENTATION_ID;
        }

        #endregion
        #region IGamersNetworkImplementation

        public override string GetDisplayName()
        {
            return SWITCH_IMPLEMENTATION_ID;
        }

        /// <summary>
        /// All three flags are set to false explicitly, so callers learn there is no logout, no
        /// player info and no built-in UI.
        /// </summary>
        public override GamersNetworkImplementationFeatures GetSupportedFeatures()
        {
            return new GamersNetworkImplementationFeatures()
            {
                logoutSupported = false,
                playerInfos = false,
                showLeaderbordsAndAchievements = false,
            };
        }

        /// <summary>
        /// Returns NotAvailable without keeping gamersNetwork or callbacks.
        /// </summary>
        public override GamersNetworkError Initialize(GamersNetwork gamersNetwork, GamersNetwork.Callbacks callbacks)
        {
            return GamersNetworkError.NotAvailable;
        }
        #endregion
    }
}
