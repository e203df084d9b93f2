// Stand-in for the platform helper of the mesh-swap sample: the kind of device the game runs on.
using UnityEngine;

public enum Platform
{
    Desktop,
    iPhone
}

public static class Platforms
{
    public static Platform platform
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? Platform.iPhone : Platform.Desktop; }
    }
}
