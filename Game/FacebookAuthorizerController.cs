using UnityEngine;

/// <summary>
/// The game's side of the Facebook sign-in: the suffix of the URL scheme the Facebook app calls
/// back with. The Facebook SDK is not here, so no one is ever signed in.
/// </summary>
public class FacebookAuthorizerController : MonoBehaviour
{
    public string urlSchemeSuffix;
}
