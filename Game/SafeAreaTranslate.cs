/*
 * Moves a transform away from a screen edge by the SafeArea inset. After initialization it records
 * the starting local position and finds a camera. On each service change, it projects that
 * position to the screen, shifts it by the inset times moveXMul or moveYMul, and projects it back
 * into the world.
 */
using TordeRel;
using UnityEngine;

public class SafeAreaTranslate : InitializationBehaviour
{
    public float moveXMul = 0;
    public float moveYMul = 0;

    protected override System.Collections.IEnumerable AwakeEx()
    {
        yield return InitializationBehaviour.WaitAll(
            base.AwakeEx(),
            GetService(out safeArea)
        );

        initialPos = transform.localPosition;

        if (cam == null)
        {
            if (string.IsNullOrEmpty(cameraTag))
                cam = Camera.main;
            else
                cam = GameObject.FindGameObjectWithTag(cameraTag).GetComponent<Camera>();
        }
    }

    SafeArea safeArea;
    Vector3 initialPos;
    public string cameraTag;
    public Camera cam;

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();

        if (cam == null)
        {
            Debug.LogError("Camera is null! SafeArea is ignored!", this);
            return;
        }

        // A positive multiplier picks the left or bottom inset, anything else the right or top;
        // Mathf.Sign returns 1 for zero, so zero picks left/bottom but moves nothing.
        var sideX = Mathf.Sign(moveXMul) > 0 ? safeArea.left : safeArea.right;
        var sideY = Mathf.Sign(moveYMul) > 0 ? safeArea.bottom : safeArea.top;

        // initialPos is local, so it goes through the parent into world space first; the screen
        // point keeps its depth, so the result stays at the same distance from the camera.
        var initialScreenPos = cam.WorldToScreenPoint(transform.parent != null ? transform.parent.TransformPoint(initialPos) : initialPos);
        var newPos = cam.ScreenToWorldPoint(initialScreenPos + new Vector3(sideX * moveXMul, sideY * moveYMul, 0));

        transform.position = newPos;
    }
}
