/*
 * Puts one platform implementation behind static calls. Initialize gets the implementation from
 * the subclass's _AddImplementations and initializes it with a Callbacks object wired to this
 * class. Reports go out only while a player is authenticated. A refused or failed report is kept
 * in a per-ID dictionary that holds the highest value, and _OnPlayerAuthenticated drains both
 * dictionaries and reports again. The game's IDs select listed entries, whose implementationID
 * maps hold each platform's own ID under the key the implementation returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TordeRel.GamersNetwork
{
    /// <summary>
    /// The gamers network: sign-in, achievements and leaderboards through the one implementation
    /// that the subclass adds for its platform. The game's achievements and leaderboards are listed
    /// here with their IDs in each implementation. A report the implementation does not take, e.g.
    /// while no player is signed in, is kept and sent again once one is, where the implementation
    /// allows reports later; else it is dropped.
    /// </summary>
    public class GamersNetwork : SingletonMonoBehaviour<GamersNetwork>
    {
        /// <summary>
        /// What the implementation tells the network.
        /// </summary>
        public class Callbacks
        {
            /// <summary>
            /// The implementation calls these; each is wired in _Initialize to a handler here or to
            /// a log line.
            /// </summary>
            public Action playerAuthenticated;
            public Action playerLoggedOut;
            public Action<string> reportAchievementFailed;
            public Action<string> reportLeaderboardSuccess;
            public Action<string> reportLeaderboardFailed;
        }

        /// <summary>
        /// When set before initialization, Initialize does nothing and every report is dropped or
        /// kept.
        /// </summary>
        public bool disabled;
        public bool useDebugImplementation;
        /// <summary>
        /// Empty by default, so every lookup returns null and nothing is reported until the arrays
        /// are filled.
        /// </summary>
        public Achievement[] achievements = new Achievement[0];
        public Leaderboard[] leaderboards = new Leaderboard[0];

        public event Action OnPlayerAuthenticated;
        public event Action OnPlayerLoggedOut;

        /// <summary>
        /// Null until a subclass calls AddImplementation.
        /// </summary>
        private IGamersNetworkImplementation _implementation;
        private bool _initialized;
        /// <summary>
        /// Keyed by the game's achievement or leaderboard ID; each entry holds the highest value
        /// not yet delivered.
        /// </summary>
        private readonly Dictionary<string, float> _keptAchievements = new Dictionary<string, float>();
        private readonly Dictionary<string, long> _keptScores = new Dictionary<string, long>();

        public bool isPlayerAuthenticated
        {
            // False until initialization succeeds, so the implementation is never asked before
            // then.
            get { return _initialized && _implementation.IsPlayerAuthenticated(); }
        }

        public static void Initialize()
        {
            Instance._Initialize();
        }

        private void _Initialize()
        {
            // After a success, later calls do nothing. After a failure, _initialized stays false,
            // so a later call tries again.
            if (disabled || _initialized) return;
            var error = _AddImplementations();
            if (error == GamersNetworkError.Success)
            {
                // The implementation is initialized only when _AddImplementations reported
                // Success.
                error = _implementation.Initialize(this, new Callbacks
                {
                    playerAuthenticated = _OnPlayerAuthenticated,
                    playerLoggedOut = () => { if (OnPlayerLoggedOut != null) OnPlayerLoggedOut(); },
                    reportAchievementFailed = _OnReportAchievementFailed,
                    reportLeaderboardSuccess = id => Debug.Log("[GamersNetwork]: score reported to " + id),
                    reportLeaderboardFailed = id => Debug.LogWarning("[GamersNetwork]: score not reported to " + id)
                });
            }
            // When the implementation fails to initialize, reports are treated as unauthenticated
            // and kept only if it allows later reports.
            _initialized = error == GamersNetworkError.Success;
            Debug.Log("[GamersNetwork]: " + (_implementation != null ? _implementation.GetDisplayName() : "no implementation")
                      + (_initialized ? " initialized" : " not available: " + error));
        }

        /// <summary>
        /// The subclass adds its platform's implementation here.
        /// </summary>
        protected virtual GamersNetworkError _AddImplementations()
        {
            // The base version adds nothing and returns NotAvailable, so without an override
            // initialization always fails.
            return GamersNetworkError.NotAvailable;
        }

        protected void AddImplementation(IGamersNetworkImplementation implementation)
        {
            // A second call replaces the first; only one implementation is held.
            _implementation = implementation;
        }

        private void _OnPlayerAuthenticated()
        {
            // Listeners hear of the sign-in before the kept reports are sent again.
            if (OnPlayerAuthenticated != null) OnPlayerAuthenticated();
            // The kept values are copied and cleared first, because resending can keep entries
            // again when a report fails. Enumerating a live dictionary while it changes would
            // throw, and clearing it afterwards would lose those entries.
            var achievementsToReport = _keptAchievements.ToArray();
            var scoresToReport = _keptScores.ToArray();
            _keptAchievements.Clear();
            _keptScores.Clear();
            foreach (var kept in achievementsToReport) _ReportAchievement(GetAchievement(kept.Key), kept.Value);
            foreach (var kept in scoresToReport) _ReportLeaderboardScore(_GetLeaderboard(kept.Key), kept.Value);
        }

        /// <summary>
        /// A report the implementation took and then failed is kept like one it did not take.
        /// </summary>
        private void _OnReportAchievementFailed(string achievementID)
        {
            var achievement = GetAchievement(achievementID);
            // An immediate Success has already raised achievement.percent to the reported value,
            // so that is the value kept.
            if (achievement != null) _KeepAchievement(achievement, achievement.percent);
        }

        public static Achievement GetAchievement(string achievementID)
        {
            // Null when no instance exists or the ID is not listed; when IDs repeat, the first
            // entry wins.
            return DoesInstanceExist() ? Instance.achievements.FirstOrDefault(a => a.achievementID == achievementID) : null;
        }

        private Leaderboard _GetLeaderboard(string leaderboardID)
        {
            return leaderboards.FirstOrDefault(l => l.leaderboardID == leaderboardID);
        }

        public Achievement GetAchievementWithImplementationID(string implementationID)
        {
            var key = _implementation.GetImplementationID();
            // Only entries that hold a value under the current implementation's key can match.
            return achievements.FirstOrDefault(a => a.implementationID.ContainsKey(key) && a.implementationID[key] == implementationID);
        }

        public Leaderboard GetLeaderboardWithImplementationID(string implementationID)
        {
            var key = _implementation.GetImplementationID();
            return leaderboards.FirstOrDefault(l => l.implementationID.ContainsKey(key) && l.implementationID[key] == implementationID);
        }

        /// <summary>
        /// An achievement the network does not list is not reported.
        /// </summary>
        public static void ReportAchievement(string achievementID, float percent)
        {
            var achievement = GetAchievement(achievementID);
            if (achievement != null) Instance._ReportAchievement(achievement, percent);
        }

        private void _ReportAchievement(Achievement achievement, float percent)
        {
            // When no player is signed in, the implementation is skipped and the result is treated
            // as PlayerNotAuthenticated.
            var error = isPlayerAuthenticated ? _implementation.ReportAchievement(achievement, percent) : GamersNetworkError.PlayerNotAuthenticated;
            if (error == GamersNetworkError.Success)
            {
                // The percentage only rises; a success at 40 after one at 60 leaves 60.
                achievement.percent = Mathf.Max(achievement.percent, percent);
            }
            else
            {
                _KeepAchievement(achievement, percent, error);
            }
        }

        private void _KeepAchievement(Achievement achievement, float percent, GamersNetworkError error = GamersNetworkError.OtherError)
        {
            // With no implementation, or one that refuses later reports, the report is logged and
            // dropped.
            if (_implementation == null || !_implementation.allowReportLater)
            {
                Debug.Log("[GamersNetwork]: achievement " + achievement.achievementID + " not reported: " + error);
                return;
            }
            float kept;
            _keptAchievements.TryGetValue(achievement.achievementID, out kept);
            // A missing entry reads as 0; for example, kept 30 and then 20 leaves 30.
            _keptAchievements[achievement.achievementID] = Mathf.Max(kept, percent);
        }

        public static void ReportLeaderboardScore(string leaderboardID, long score)
        {
            // Null when no instance exists or the leaderboard is not listed, and then nothing is
            // reported.
            var leaderboard = DoesInstanceExist() ? Instance._GetLeaderboard(leaderboardID) : null;
            if (leaderboard != null) Instance._ReportLeaderboardScore(leaderboard, score);
        }

        private void _ReportLeaderboardScore(Leaderboard leaderboard, long score)
        {
            var error = isPlayerAuthenticated ? _implementation.ReportLeaderboardScore(leaderboard, score) : GamersNetworkError.PlayerNotAuthenticated;
            // A delivered score leaves nothing kept; unlike achievements, no local best is stored.
            if (error == GamersNetworkError.Success) return;
            if (_implementation == null || !_implementation.allowReportLater)
            {
                Debug.Log("[GamersNetwork]: score for " + leaderboard.leaderboardID + " not reported: " + error);
                return;
            }
            long kept;
            _keptScores.TryGetValue(leaderboard.leaderboardID, out kept);
            // Keeps the highest undelivered score per leaderboard; for example, kept 500 and then
            // 300 leaves 500.
            _keptScores[leaderboard.leaderboardID] = System.Math.Max(kept, score);
        }

        /// <summary>
        /// Only a signed-in player is shown a leaderboard.
        /// </summary>
        public static void ShowLeaderboard(string leaderboardID)
        {
            var leaderboard = DoesInstanceExist() ? Instance._GetLeaderboard(leaderboardID) : null;
            if (leaderboard == null || !Instance.isPlayerAuthenticated)
            {
                Debug.Log("[GamersNetwork]: no player is signed in to show leaderboard " + leaderboardID);
                return;
            }
            // Reached only with a listed leaderboard and a signed-in player.
            Instance._implementation.ShowLeaderboard(leaderboard);
        }
    }
}
