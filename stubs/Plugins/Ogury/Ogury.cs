// Stand-in for the Ogury ad SDK's start: it initializes and no ad is ever loaded.
public static class Ogury
{
    public static void Start(string assetKey)
    {
    }
}
