namespace TordeRel.UnlockCode
{
    /// <summary>
    /// What the service-code screen knows of the game: its product, the versions a code must fit,
    /// and the scene to go back to when it closes. Checking a code is not part of the game here,
    /// so no code is accepted.
    /// </summary>
    public static class ServiceCodeHandling
    {
        public static int appID;
        public static string productLine;
        public static int codeVersion;
        public static int codeVersionSecret;
        public static int appVersionMajor;
        public static int appVersionMinor;
        public static string sceneToLoadOnExit;
    }
}
