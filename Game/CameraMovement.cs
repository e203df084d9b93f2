/*
 * Turns pointer, touch and Rewired input into camera zoom and pan through the CameraMover service.
 * AwakeEx waits until the bridge controller, joint mover, camera mover and cursor position
 * services are resolved. Only then does it hook the static FingerGestures pinch and two-finger
 * drag events, which OnDestroyEx unhooks again. Update polls the Rewired Zoom and scroll axes
 * every frame and falls back to mouse border scrolling. ZoomCamera and PanCamera both do nothing
 * while the joint mover is in control, and they request a high frame rate from the bridge
 * controller once past their early checks.
 */
using System.Collections;
using System.Collections.Generic;
using OldFingerGestures;
using UnityEngine;
using Rewired;
using TordeRel;
using TordeRel.Math;

public class CameraMovement : InitializationBehaviour
{
    /// <summary>
    /// Null until AwakeEx has resolved the camera mover service.
    /// </summary>
    public CameraMover currentMover { get { return cameraMover; } }

    BridgeController bridgeController;
    JointMover jointMover;
    CameraMover cameraMover;
    CursorPosition cursorPosition;
    Ingame ingame;

    /// <summary>
    /// Pinch deltas and relative Zoom axis values are multiplied by their factor directly.
    /// digitalZoomFactor, digitalScrollingSpeed and MouseBorderScrollingAcceleration are per-second
    /// rates and get multiplied by Time.deltaTime.
    /// </summary>
    public float pinchZoomFactor = 1f;
    public float scrollWheelZoomFactor = 40f;
    public float digitalZoomFactor = 650f;
    public float digitalScrollingSpeed = 20.0f;
    public float MouseBorderScrollingAcceleration = 30.0f;
    /// <summary>
    /// Caps the length of the accumulated border scrolling velocity, so a diagonal corner scroll is
    /// no faster than a straight one.
    /// </summary>
    public float maxMouseBorderScrollSpeed = 20.0f;

    /// <summary>
    /// When false, PanCamera returns at once; zooming is not affected.
    /// </summary>
    [HideInInspector]
    public bool cameraPanEnabled = true;

    /// <summary>
    /// Border scrolling velocity carried between frames. It grows while the cursor stays at an edge
    /// and drops to zero as soon as the cursor leaves.
    /// </summary>
    protected Vector2 _CurrentMouseBorderScrolling;

    Player _player;
    /// <summary>
    /// Rewired player 0, fetched on first use and cached.
    /// </summary>
    public Player player
    {
        get
        {
            if (_player == null)
            {
                _player = ReInput.players.GetPlayer(0);
            }
            return _player;
        }
    }

    protected override IEnumerable AwakeEx()
    {
        yield return InitializationBehaviour.WaitAll(
            base.AwakeEx(),
            GetService(out bridgeController, null, false, true, true),
            GetService(out jointMover, null, false, true, true),
            GetService(out cameraMover, null, false, true, true),
            GetService(out cursorPosition, null, false, true, true)
        );

        ingame = Ingame.instance;

		FingerGestures.OnTwoFingerDragMove += OnTwoFingerDragMoved;
        FingerGestures.OnPinchMove += OnPinchMoved;
    }

    /// <summary>
    /// Unhooking matters because the gesture events are static and would otherwise keep calling
    /// into this destroyed component.
    /// </summary>
    protected override void OnDestroyEx()
    {
        base.OnDestroyEx();
        FingerGestures.OnTwoFingerDragMove -= OnTwoFingerDragMoved;
        FingerGestures.OnPinchMove -= OnPinchMoved;
    }

    void OnScroll(float delta)
    {
        ZoomCamera(delta);
    }

    void OnDragMove(Vector2 position, Vector2 deltaMove)
    {
        PanCamera(position, deltaMove);
    }

    /// <summary>
    /// Pinch zoom applies only to touch input, outside the tutorial and not while an element is
    /// being placed. The delta is negated, so with pinchZoomFactor 1 a pinch delta of 10 becomes
    /// ZoomCamera(-10).
    /// </summary>
    void OnPinchMoved(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (!DeviceInput.IsCurrentlyUsingTouchInput()) return;
        if (ingame.currentState != Ingame.State.Tutorial && ingame.CanPanAndPinchZoom() && !GameInputController.instance.IsPlacingElement())
        {
            ZoomCamera(-delta * pinchZoomFactor);
        }
    }

    /// <summary>
    /// Unlike pinching, dragging is not limited to touch input and is not blocked while an element
    /// is being placed.
    /// </summary>
    void OnTwoFingerDragMoved(Vector2 position, Vector2 delta)
    {
        if (jointMover.isInControl) return;
        if (ingame.currentState != Ingame.State.Tutorial && ingame.CanPanAndPinchZoom())
        {
            PanCamera(position, delta);
        }
    }

    void Update()
    {
        // No camera input is handled until some pointer type has been seen.
        if (PointerTypeManager.instance.lastPointerType == PointerTypeManager.PointerType.NONE) return;
        
        
        float zoomDelta = -player.GetAxis("Zoom");
        if (zoomDelta != 0)
        {
            // A relative axis such as a scroll wheel reports a per-event amount and gets a fixed
            // factor. A held key or stick reports a level, so it is scaled by time: held at 1 with
            // factor 650 and a 0.016 s frame, zoomDelta becomes -10.4.
            if (player.GetAxisCoordinateMode("Zoom") == AxisCoordinateMode.Relative)
            {
                zoomDelta *= scrollWheelZoomFactor;
            }
            else
            {
                zoomDelta *= digitalZoomFactor * Time.deltaTime;
            }
            ZoomCamera(zoomDelta);
        }

        //Scrooling
        Vector2 scrollDir = new Vector2(
            player.GetAxis("ScrollHorizontal"),
            player.GetAxis("ScrollVertical")
        ) * digitalScrollingSpeed * Time.deltaTime;

        // Border scrolling applies only with the mouse and only when the scroll axes are idle; its
        // velocity is turned into a per-frame step here.
        if (PointerTypeManager.instance.lastPointerType == PointerTypeManager.PointerType.MOUSE && scrollDir.Approximates(Vector2.zero))
            scrollDir = _UpdateMouseBorderScrolling() * Time.deltaTime;
        
        // Runs every frame, and PanCamera returns at once on a zero delta. PanCamera moves the
        // view opposite to deltaMove, like a drag, so negating makes the view follow scrollDir.
        PanCamera(cursorPosition.cursorPosition_SS, -scrollDir);
    }

    public void ZoomCamera(float delta)
    {
        // Mouse zoom is still allowed while placing; only touch zoom is blocked then.
        if ((PointerTypeManager.instance.lastPointerType == PointerTypeManager.PointerType.TOUCH && GameInputController.instance.IsPlacingElement()) || jointMover.isInControl) return;       //Wenn gerade was gebaut/ gelöscht/ gestrechedet wird, deaktiviere Zooming

        bridgeController.RequestHighFPSNextFrame();

        if (PointerTypeManager.instance.lastPointerType == PointerTypeManager.PointerType.TOUCH)
        {
            // Touch zoom anchors at the midpoint between the two fingers, so (100,200) and
            // (300,400) give (200,300). With any other touch count nothing zooms, but SetChanged
            // still fires.
            if (Input.touchCount == 2)
            {
                Vector2 middle = (Input.GetTouch(0).position + Input.GetTouch(1).position) / 2f;
                cameraMover.ZoomToSSPosition(delta, middle);
            }
        }
        else if(ingame.currentState == Ingame.State.Idle)
        {
            // Outside Idle the zoom keeps the screen centre fixed instead of the snapped cursor.
            cameraMover.ZoomToSSPosition(delta, CursorPositionSnapper.instance.snappedCursorPosition_SS);
        }
        else {
            cameraMover.ZoomCenter(delta);
        }
        SetChanged();
    }

    public void PanCamera(Vector2 screenPosition, Vector2 deltaMove)
    {
        if (jointMover.isInControl || !cameraPanEnabled || deltaMove == Vector2.zero) return;         //Wenn an einem Joint rumgezogen wird, dann DIESE Kamera bewegung ignorieren

        // Projects the current and previous screen positions onto the plane and pans by the
        // negated world difference, so the world point under the pointer stays under it.
        var newCursorPos = cameraMover.ScreenToWorldPointOnPlane(screenPosition);

        var oldScreenPos = screenPosition - deltaMove;
        var oldCursorPos = cameraMover.ScreenToWorldPointOnPlane(oldScreenPos);
        var deltaCursorPos = newCursorPos.XY() - oldCursorPos.XY();

        bridgeController.RequestHighFPSNextFrame();

        Vector2 realMove;
        cameraMover.PanCamera(-deltaCursorPos, out realMove);

        deltaMove.x = deltaCursorPos.x == 0 ? 0 : realMove.x / -deltaCursorPos.x * deltaMove.x;
        deltaMove.y = deltaCursorPos.y == 0 ? 0 : realMove.y / -deltaCursorPos.y * deltaMove.y;

        // Re-snaps the cursor now, since after the pan the same screen position covers a different
        // world point.
        CursorPositionSnapper.instance.UpdateElementNow(1, false);
        
    }

    Vector2 _UpdateMouseBorderScrolling()
    {
        float scrollingReactivityInPercent = 1f / 100f;
        float maxMouseOutsideX = 8;

        // The edge band is 1% of the smaller screen side, 10.8 px on a 1920x1080 screen. The
        // cursor may also sit up to 8 px beyond the screen and still count.
        float scrollingReactivity = Mathf.Min(Screen.width * scrollingReactivityInPercent, Screen.height * scrollingReactivityInPercent);

        var input = Vector2.zero;

        if (Input.mousePosition.x < scrollingReactivity && Input.mousePosition.x > -maxMouseOutsideX) input.x = -1;
        if (Input.mousePosition.y < scrollingReactivity && Input.mousePosition.y > -maxMouseOutsideX) input.y = -1;
        if (Input.mousePosition.x >= Screen.width - scrollingReactivity && Input.mousePosition.x < Screen.width + maxMouseOutsideX) input.x = 1;
        if (Input.mousePosition.y >= Screen.height - scrollingReactivity && Input.mousePosition.y < Screen.height + maxMouseOutsideX) input.y = 1;

        // Velocity grows by acceleration times frame time on each active axis. At 30 and 0.02 s
        // that is 0.6 per frame, which reaches the default cap of 20 after 34 frames.
        if (input.SqrMagnitude() == 0) _CurrentMouseBorderScrolling = Vector2.zero;
        else _CurrentMouseBorderScrolling += input * (Time.deltaTime * MouseBorderScrollingAcceleration);

        if (_CurrentMouseBorderScrolling.magnitude > maxMouseBorderScrollSpeed) _CurrentMouseBorderScrolling *= maxMouseBorderScrollSpeed / _CurrentMouseBorderScrolling.magnitude;

        return _CurrentMouseBorderScrolling;
    }
}
