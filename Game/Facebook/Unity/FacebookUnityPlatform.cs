namespace Facebook.Unity
{
    // FacebookUnityPlatform refers to Unity's RuntimePlatform instead of the
    // underlying platform the app is running on. This helps for instance with
    // code that runs in the editor while the App is selected as the target,
    // platform specific code will be run instead of generic catch all for
    // everything else.
    internal enum FacebookUnityPlatform
    {
        /// <summary>
        /// Unknown is first, so it is the default value of this enum.
        /// </summary>
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer,
    }
}
