using System;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Holds screenshot settings only. The fields are serialized but have no behaviour attached.
/// </summary>
public class Screenshooter2 : MonoBehaviour
{
    /// <summary>
    /// A savegame's screenshot is kept beside it, under its name with this ending.
    /// </summary>
    public const string ScreenshotFileEnding = ".png";

    private Camera[] cameras;

    [Serializable]
    public class Resolution
    {
        public int width;
        public int height;
    }

    [SerializeField]
    private Resolution[] resolutions;

    [SerializeField]
    private string directory = "Screenshots";

    [SerializeField]
    private string prefix = "Screenshot";

    [SerializeField]
    private bool shoot = false;

    [SerializeField]
    private bool pauseAfterShot;

    private bool isShooting;
}
