// Stands in for the framework's gamers network (sign-in, achievements, leaderboards): no network
// implementation is available here, so no player is ever authenticated, no achievement is ever
// loaded and reports go nowhere.
namespace TordeRel.GamersNetwork
{
    public class GamersNetwork : SingletonMonoBehaviour<GamersNetwork>
    {
        public bool isPlayerAuthenticated
        {
            get { return false; }
        }

        // Null: achievements come from a signed-in network, and none is.
        public static Achievement GetAchievement(string achievementID)
        {
            return null;
        }

        public static void ReportAchievement(string achievementID, float percent)
        {
        }

        public static void ReportLeaderboardScore(string leaderboardID, long score)
        {
        }

        // No network shows a leaderboard.
        public static void ShowLeaderboard(string leaderboardID)
        {
        }
    }
}
