// Stand-in for the Vungle ad SDK: it initializes and never has an ad, so none of its events is
// raised and playing does nothing.
using System;

public static class Vungle
{
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onLogEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string appID)
    {
    }

    public static void playAd(string placementID)
    {
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}
