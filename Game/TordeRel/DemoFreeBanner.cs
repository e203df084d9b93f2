/*
 * Destroys its own GameObject on awake unless the app is the demo version running on a platform
 * other than the macOS player, iOS or tvOS.
 */
using UnityEngine;

namespace TordeRel
{
    public class DemoFreeBanner : MonoBehaviour {

        void Awake()
        {
            bool isDemoVersion = SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion;
            RuntimePlatform platform = Application.platform;
            if (!isDemoVersion ||
                platform == RuntimePlatform.OSXPlayer || 
                platform == RuntimePlatform.IPhonePlayer || 
                platform == RuntimePlatform.tvOS)
            {
                Destroy(gameObject);
            }
        }
    }
}
