namespace Facebook.Unity
{
    // Callback for when Unity is hidden/unhidden.
    public delegate void HideUnityDelegate(bool isUnityShown);
}
