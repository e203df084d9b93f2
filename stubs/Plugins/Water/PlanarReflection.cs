// Stand-in for the Standard Assets water's PlanarReflection: renders no reflection.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
    public void WaterTileBeingRendered(Transform tr, Camera currentCam)
    {
    }
}
