// Stand-in for the Standard Assets water's WaterBase: keeps its quality, edge blending and shared
// material; renders nothing.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
    /// <summary>
    /// The water's quality levels by number, higher is better; Low is 0.
    /// </summary>
    public enum WaterQuality
    {
        Low = 0
    }

    public Material sharedMaterial;
    public WaterQuality waterQuality;
    public bool edgeBlend = true;

    public void WaterTileBeingRendered(Transform tr, Camera currentCam)
    {
    }
}
