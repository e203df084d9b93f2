/*
 * Defines the contract a player-network backend implements, with its error codes and player
 * record. Initialize receives the network object and its callbacks, and the load, reset, show and
 * report methods each return a GamersNetworkError.
 */
namespace TordeRel.GamersNetwork
{
    public enum GamersNetworkError
    {
        Success,
        NotAvailable, 
        PlayerNotAuthenticated,
        UnsupportedPlatform,
        NotAuthenticated,
        OtherError,

        /// <summary>
        /// None aliases Success, so both are zero and compare equal.
        /// </summary>
        None = Success,
    }

    public struct PlayerInfo
    {
        public string playerID;
        public string playerDisplayName;
    }

    public interface IGamersNetworkImplementation
    {
        GamersNetworkError Initialize(GamersNetwork gamersNetwork, GamersNetwork.Callbacks callbacks);
        bool allowReportLater { get; }
        bool IsPlayerAuthenticated(); 
        string GetImplementationID();
        string GetDisplayName();
        GamersNetworkImplementationFeatures GetSupportedFeatures();
        /// <summary>
        /// PlayerInfo is a struct, so a default instance has both strings null.
        /// </summary>
        PlayerInfo GetPlayerInfo();
        GamersNetworkError LoadAchievements();
        GamersNetworkError ResetAchievements();
        GamersNetworkError ShowAchievements();
        GamersNetworkError ShowLeaderboard(Leaderboard leaderboard);

        GamersNetworkError ReportAchievement(Achievement achievement, float percent);
        GamersNetworkError ReportLeaderboardScore(Leaderboard leaderboard, long score);

        void DeInitialize();
        void Logout();
    }
}
