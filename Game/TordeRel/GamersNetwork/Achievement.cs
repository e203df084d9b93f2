namespace TordeRel.GamersNetwork
{
    /// <summary>
    /// An achievement as the gamers network knows it: the game's ID, its ID in each implementation,
    /// its title and the progress the network holds so far.
    /// </summary>
    [System.Serializable]
    public class Achievement
    {
        public string achievementID;
        public SerializableStringDictionary implementationID = new SerializableStringDictionary();
        public string title;
        public float percent;
    }
}
