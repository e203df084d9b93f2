/*
 * Connects the gamers network to GameCircle. Initialize answers NotAvailable, and the report,
 * load, reset and show calls return Success without further work here. Sign-in events go through
 * _OnUserLoggedIn, which caches the state that IsPlayerAuthenticated returns and fires the
 * matching callback. Report handlers map a GameCircle implementation ID back to the game's own
 * achievement or leaderboard through _gamersNetwork before calling _callbacks. DeInitialize drops
 * _callbacks, which silences those handlers.
 */
using System;
using UnityEngine;

namespace TordeRel.GamersNetwork
{
    public class GamersNetworkImplementation_GameCircle : GamersNetworkImplementationBase
    {
        #region Members

        /// <summary>
        /// Public and marked SerializeField, so a value set in the Unity inspector is saved with
        /// the component; it defaults to true.
        /// </summary>
        [SerializeField]
        public bool usesLeaderboards = true;

		[SerializeField]
		public bool usesAchievements = true;

		/// <summary>
		/// Sole source for IsPlayerAuthenticated; written only by Awake and _OnUserLoggedIn.
		/// </summary>
		private bool _lastLoggedInState;

        public const string GAMECIRCLE_IMPLEMENTATION_ID = "GameCircle";

        /// <summary>
        /// Returns true, where the Switch backend returns false.
        /// </summary>
        public override bool allowReportLater
        {
            get
            {
                return true;
            }
        }

        public override string GetImplementationID()
        {
            return GAMECIRCLE_IMPLEMENTATION_ID;
        }

        #endregion

        #region Unity Functions

        /// <summary>
        /// Starts every component logged out until a sign-in event says otherwise.
        /// </summary>
        private void Awake()
        {
            _lastLoggedInState = false;
        }

        #endregion

        #region IGamersNetworkImplementation

        bool usesWhispersync = false;
        bool onServiceReadyAlreadyCalled = false;
        bool initializeAlreadyCalled = false;
        bool showUserRegistrationDialogOnServiceReady = false;

        /// <summary>
        /// Returns NotAvailable without storing gamersNetwork or callbacks.
        /// </summary>
        public override GamersNetworkError Initialize(GamersNetwork gamersNetwork, GamersNetwork.Callbacks callbacks)
        {
            return GamersNetworkError.NotAvailable;
        }

		void _RegisterCallbackEvents()
		{
		}

		void _UnregisterCallbackEvents()
		{
		}

		//  GameCircle has not reported achievements on the player's device so, the device 
		//  might not have all achievements
		void _OnRequestAchievementFailed(string error)
		{
			UnityEngine.Debug.LogWarning("GameCircle: RequestAchievementsFailedEvent: " + error);
		}

		void _OnAuthenticationFailed(string error)
		{
			UnityEngine.Debug.LogWarning("GameCircle: Player failed to authenticate: " + error);
		}

		void _OnServiceReady()
		{
		}

		/// <summary>
		/// Logs and then hands off to _OnUserLoggedIn, so the state update and callback dispatch
		/// stay in one place.
		/// </summary>
		void OnSignedInStateChanged(bool loggedIn)
		{
			UnityEngine.Debug.Log("GameCircle: OnSignedInStateChanged: " + loggedIn);
            _OnUserLoggedIn(loggedIn);
		}

		void _OnServiceNotReady(string msg)
		{
			Debug.Log("GameCircle: Service not ready - " + msg);
		}

        /// <summary>
        /// The state is stored before any callback runs, so a callback that calls
        /// IsPlayerAuthenticated already sees the new value. True fires playerAuthenticated, false
        /// fires playerLoggedOut, and a null delegate is skipped.
        /// </summary>
        void _OnUserLoggedIn(bool loggedIn)
        {
            _lastLoggedInState = loggedIn;
            if (loggedIn && _callbacks.playerAuthenticated != null)
                _callbacks.playerAuthenticated();
            else if (!loggedIn && _callbacks.playerLoggedOut != null)
                _callbacks.playerLoggedOut();
        }

        void _AliasFailed(string msg)
        {
            Debug.Log("PlayerAliasFailed :" + msg);
        }

        /// <summary>
        /// The callback receives the game-level achievementID, not GameCircle's ID. If no
        /// achievement matches, or _callbacks was cleared by DeInitialize, only the log line
        /// remains.
        /// </summary>
        void _OnReportAchievementFailed(string implementationID, string error)
        {
            Debug.LogFormat("GameCircle: _OnReportAchievementFailed (implementationID): {0} Error: {1}", implementationID, error);
            Achievement achievement = _gamersNetwork.GetAchievementWithImplementationID(implementationID);

            if (_callbacks != null && _callbacks.reportAchievementFailed != null && achievement != null)
                _callbacks.reportAchievementFailed(achievement.achievementID);
        }

        /// <summary>
        /// Same lookup as for achievements, keyed by the leaderboard's implementation ID.
        /// </summary>
        void _OnReportLeaderboardSuccess(string implementationID)
        {
            Leaderboard leaderboard = _gamersNetwork.GetLeaderboardWithImplementationID(implementationID);

            if (_callbacks != null && _callbacks.reportLeaderboardSuccess != null && leaderboard != null)
                _callbacks.reportLeaderboardSuccess(leaderboard.leaderboardID);
        }

        void _OnReportLeaderboardFailed(string implementationID, string error)
        {
            Leaderboard leaderboard = _gamersNetwork.GetLeaderboardWithImplementationID(implementationID);
            if (_callbacks != null && _callbacks.reportLeaderboardFailed != null && leaderboard != null)
                _callbacks.reportLeaderboardFailed(leaderboard.leaderboardID);
        }

        public override GamersNetworkError ReportAchievement(Achievement achievement, float percent)
        {
            return GamersNetworkError.Success;
        }

		public override GamersNetworkError ReportLeaderboardScore(Leaderboard leaderboard, long score)
		{
            return GamersNetworkError.Success;
        }

		/// <summary>
		/// Reads the cached flag rather than asking the service.
		/// </summary>
		public override bool IsPlayerAuthenticated()
		{
			return _lastLoggedInState;
		}

		public override void Logout()
		{
		}

		public override GamersNetworkError LoadAchievements()
		{
            return GamersNetworkError.Success;
		}

		public override GamersNetworkError ResetAchievements()
		{
            return GamersNetworkError.Success;
		}

		public override GamersNetworkError ShowAchievements()
		{
            return GamersNetworkError.Success;
		}

		/// <summary>
		/// string.Trim throws NullReferenceException when s is null.
		/// </summary>
		private string _TrimWhitespace(string s)
		{
            return s.Trim();
		}

		public override GamersNetworkError ShowLeaderboard(Leaderboard leaderboard)
		{
			return GamersNetworkError.Success;
		}

		/// <summary>
		/// The null check makes a second call do nothing.
		/// </summary>
		public override void DeInitialize()
		{
			if(_callbacks != null)
			{
				_UnregisterCallbackEvents();

                // Clearing this makes the report handlers skip their callbacks from then on.
                _callbacks = null;
			}
		}

        public override string GetDisplayName()
        {
            return "Amazon Game Circle";
        }

        public override GamersNetworkImplementationFeatures GetSupportedFeatures()
        {
            // Every feature flag stays at its default value.
            return new GamersNetworkImplementationFeatures();
        }

        #endregion
    }
}
