// Stand-in for the premium game SDK's native licensing: it never allows the game, and answers as
// the native side does, with a message to the receiving object.
using UnityEngine;

namespace PremiumGameLicensing
{
    public static class Licensing
    {
        public static void CheckLicense(string appId, string appKey, string publicKey, GameObject receiver)
        {
            receiver.SendMessage("OnLicenseDontAllow", "1", SendMessageOptions.RequireReceiver);
        }
    }
}
