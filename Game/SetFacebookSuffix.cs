/*
 * On Awake, sets the URL scheme suffix of the FacebookAuthorizerController on this GameObject to
 * "free" in the demo version and "full" otherwise.
 */
using UnityEngine;
using TordeRel;

public class SetFacebookSuffix : MonoBehaviour
{
    private void Awake()
    {
        FacebookAuthorizerController facebookController = GetComponent<FacebookAuthorizerController>();
        if (SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion)
        {
            facebookController.urlSchemeSuffix = "free";
        }
        else
        {
            facebookController.urlSchemeSuffix = "full";
        }
    }
}
