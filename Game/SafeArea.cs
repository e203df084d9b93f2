/*
 * Singleton that caches Screen.safeArea and Screen.orientation once initialized and polls both
 * every frame. When either differs from its cached value, it calls SetChanged. The inset
 * properties read the cached rectangle, so they change only in Update.
 */
using TordeRel;
using System.Collections;
using UnityEngine;

public class SafeArea : SingletonInitializationBehaviour<SafeArea>
{
    protected override IEnumerable AwakeEx()
    {
        yield return base.AwakeEx();

        currentArea = safeArea;
        currentOrientation = orientation;
    }

    private Rect currentArea;
    private ScreenOrientation currentOrientation;

    // In actual screen coordinates
    public float left { get { return (currentArea.xMin); } }
    /// <summary>
    /// Each inset is the distance from a screen edge: on a 1080-pixel-wide screen with a safe area
    /// whose xMax is 1000, right is 80. Screen y grows upward, so top uses yMax and bottom uses
    /// yMin.
    /// </summary>
    public float right { get { return (Screen.width - currentArea.xMax); } }
    public float top { get { return (Screen.height - currentArea.yMax); } }
    public float bottom { get { return (currentArea.yMin); } }

    void Update()
    {
        if (!this.IsInitialized())
            return; 

        var changed = false;

        Rect newArea = safeArea;
        if (newArea != currentArea)
        {
            currentArea = newArea;
            changed = true;
        }

        var newOrientation = orientation;
        if (newOrientation != currentOrientation)
        {
            currentOrientation = newOrientation;
            changed = true;
        }

        if (changed)
        {
            // signal
            SetChanged();
        }
    }

    public Rect safeArea { get { return Screen.safeArea; } }
    public ScreenOrientation orientation { get { return Screen.orientation; } }
}
