/*
 * Flags for the optional features an implementation offers; all are false unless set.
 */
namespace TordeRel.GamersNetwork
{
    public class GamersNetworkImplementationFeatures
    {
        public bool logoutSupported;
        public bool playerInfos;
        public bool showLeaderbordsAndAchievements;
    }
}
