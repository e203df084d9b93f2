using System;
using UnityEngine;

#if UNITY_ANDROID && GPGS
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
#endif

namespace TordeRel.GamersNetwork
{
    public class GamersNetworkImplementation_PGSAndroid : GamersNetworkImplementationBase, IGamersNetworkImplementation
    {
        #region Enums

        private enum LoginState
        {
            NotLoggedIn,
            DuringLogin,
            LoggedIn,
            LoginFailure
        }

        #endregion

        #region Members

        public bool trySilentLogin = true;

        private LoginState _loginState = LoginState.NotLoggedIn;

        public const string PGS_IMPLEMENTATION_ID = "GPGS";

        public override bool allowReportLater
        {
            get
            {
                return true;
            }
        }

        public override string GetImplementationID()
        {
            return PGS_IMPLEMENTATION_ID;
        }

        private bool _firstLoginAttempt = true;

        #endregion
        #region Unity Functions

        private void Awake()
        {
        }

        #endregion
        #region IGamersNetworkImplementation

        public override GamersNetworkError Initialize(GamersNetwork gamersNetwork, GamersNetwork.Callbacks callbacks)
        {
            return GamersNetworkError.UnsupportedPlatform;
        }

		void _RegisterCallbackEvents()
		{
		}
       
		void _UnregisterCallbackEvents()
		{
		}

        public override GamersNetworkError ReportAchievement(Achievement achievement, float percent)
        {
            return GamersNetworkError.UnsupportedPlatform;
        }

		public override GamersNetworkError ReportLeaderboardScore(Leaderboard leaderboard, long score)
		{
            return GamersNetworkError.UnsupportedPlatform;
        }

		public override bool IsPlayerAuthenticated()
		{
			return false;
		}

		public override GamersNetworkError LoadAchievements()
		{
            return GamersNetworkError.UnsupportedPlatform;
        }

		public override GamersNetworkError ResetAchievements()
		{
            return GamersNetworkError.UnsupportedPlatform;
        }

		public override GamersNetworkError ShowAchievements()
		{
            return GamersNetworkError.UnsupportedPlatform;
		}

		private string _TrimWhitespace(string s)
		{
            return s.Trim();
		}

		public override GamersNetworkError ShowLeaderboard(Leaderboard leaderboard)
		{
            return GamersNetworkError.UnsupportedPlatform;
        }

		public override void DeInitialize()
		{
		}

		public override void Logout()
		{
		}

        public override string GetDisplayName()
        {
            return "Google Play Games Services";
        }

        public override PlayerInfo GetPlayerInfo()
        {
            return new PlayerInfo();
        }

        public override GamersNetworkImplementationFeatures GetSupportedFeatures()
        {
            GamersNetworkImplementationFeatures features = new GamersNetworkImplementationFeatures();
            features.logoutSupported = true;
            features.playerInfos = true;
            return features;
        }

        #endregion
    }
}
