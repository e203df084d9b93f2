/*
 * On Awake, maps the graphics quality reported by BridgeController to a water quality for the
 * required WaterBase, and enables edge blending only above the lowest level. It also destroys any
 * GerstnerDisplace and switches vertex displacement off through global shader keywords.
 */
using UnityEngine;


[AddComponentMenu("Scripts/AdjustWaterQuality")]
[RequireComponent(typeof(WaterBase))]
public class AdjustWaterQuality : MonoBehaviour
{
    void Awake()
    {
        WaterBase water = GetComponent<WaterBase>();

        // High stays if the graphics quality matches none of the four cases; both Fastest and Fast
        // map to WaterQuality.Fastest.
        WaterQuality quality = WaterQuality.High;
        var graphicsQuality = BridgeController.GetGraphicsQuality();
        switch (graphicsQuality)
        {
            case BridgeController.GraphicsQuality.Fastest:
                quality = WaterQuality.Fastest;
                break;
            case BridgeController.GraphicsQuality.Fast:
                quality = WaterQuality.Fastest;
                break;
            case BridgeController.GraphicsQuality.Good:
                quality = WaterQuality.Simple;
                break;
            case BridgeController.GraphicsQuality.Fantastic:
                quality = WaterQuality.High;
                break;
        }

        if ((int)quality <= 0)
        {
            water.edgeBlend = false;
        }
        else
        {
            water.edgeBlend = true;
        }
        // The cast converts by integer value, so the two WaterQuality enums must keep matching
        // values.
        water.waterQuality = (WaterBase.WaterQuality)quality;

        GerstnerDisplace gerstnerDisplace = GetComponent<GerstnerDisplace>();
        if (gerstnerDisplace) Destroy(gerstnerDisplace);

        Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
        Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
    }

    public bool IsLowPixelPerformanceDevice()
    {
        return false;
    }
}
