// Stand-in for the Chartboost ad SDK: it initializes (its object is made, as the SDK does) and
// never has an interstitial; caching and showing do nothing.
using UnityEngine;

public class Chartboost : MonoBehaviour
{
    public static Chartboost CreateWithAppId(string appId, string appSignature)
    {
        return new GameObject("Chartboost").AddComponent<Chartboost>();
    }

    public static void cacheInterstitial(CBLocation location)
    {
    }

    public static bool hasInterstitial(CBLocation location)
    {
        return false;
    }

    public static void showInterstitial(CBLocation location)
    {
    }
}
