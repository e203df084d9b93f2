/*
 * Unity component base for one platform's gamers-network service: a subclass supplies its ID,
 * display name, feature flags, whether reports may be deferred, and Initialize, then overrides
 * just the calls its platform backs. Every other call keeps the defaults below.
 */
using UnityEngine;

namespace TordeRel.GamersNetwork
{
    /// <summary>
    /// An implementation of the gamers network on a platform's service. What a platform does not
    /// offer is NotAvailable, and a player there is never authenticated.
    /// </summary>
    public abstract class GamersNetworkImplementationBase : MonoBehaviour, IGamersNetworkImplementation
    {
        /// <summary>
        /// Nothing in this base assigns these two, so they stay at their default unless a subclass
        /// stores what Initialize receives.
        /// </summary>
        protected GamersNetwork _gamersNetwork;
        protected GamersNetwork.Callbacks _callbacks;

        public abstract bool allowReportLater { get; }
        public abstract string GetImplementationID();
        public abstract string GetDisplayName();
        public abstract GamersNetworkImplementationFeatures GetSupportedFeatures();
        public abstract GamersNetworkError Initialize(GamersNetwork gamersNetwork, GamersNetwork.Callbacks callbacks);

        public virtual bool IsPlayerAuthenticated() { return false; }
        /// <summary>
        /// default(PlayerInfo) is null if PlayerInfo is a class, or an all-default value if it is a
        /// struct.
        /// </summary>
        public virtual PlayerInfo GetPlayerInfo() { return default(PlayerInfo); }
        /// <summary>
        /// These calls report NotAvailable as a returned error rather than throwing, so callers
        /// must check the result.
        /// </summary>
        public virtual GamersNetworkError LoadAchievements() { return GamersNetworkError.NotAvailable; }
        public virtual GamersNetworkError ResetAchievements() { return GamersNetworkError.NotAvailable; }
        public virtual GamersNetworkError ShowAchievements() { return GamersNetworkError.NotAvailable; }
        public virtual GamersNetworkError ShowLeaderboard(Leaderboard leaderboard) { return GamersNetworkError.NotAvailable; }
        public virtual GamersNetworkError ReportAchievement(Achievement achievement, float percent) { return GamersNetworkError.NotAvailable; }
        public virtual GamersNetworkError ReportLeaderboardScore(Leaderboard leaderboard, long score) { return GamersNetworkError.NotAvailable; }
        public virtual void DeInitialize() { }
        public virtual void Logout() { }
    }
}
