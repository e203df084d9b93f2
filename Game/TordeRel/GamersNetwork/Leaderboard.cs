namespace TordeRel.GamersNetwork
{
    /// <summary>
    /// A leaderboard: the game's ID and its ID in each implementation.
    /// </summary>
    [System.Serializable]
    public class Leaderboard
    {
        public string leaderboardID;
        public SerializableStringDictionary implementationID = new SerializableStringDictionary();
    }
}
