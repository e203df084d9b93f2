/*
 * Moves a perspective camera over a construction plane by keeping a 2D focus point and placing the
 * camera behind it along its forward axis at the current zoom distance. Pans and zooms both end by
 * assigning FocusPoint, whose setter clamps the point into an effective region and repositions the
 * camera. That region is the level's predefined region, shrunk as the camera pulls back past a
 * default distance and grown as it moves closer. AwakeEx must run before anything else, since it
 * sets the camera, the predefined region and the plane. Each pan or zoom then asks
 * CursorPositionSnapper to recompute the cursor.
 */
using System.Collections;
using TordeRel;
using TordeRel.Math;
using UnityEngine;

public class CameraMover : InitializationBehaviour
{
	/// <summary>
	/// When false, the focus point is never clamped, so the camera can leave the level region.
	/// </summary>
	public bool limitCameraMovement = true;

	[System.NonSerialized]
	public Camera viewCamera;

	/// <summary>
	/// Applied twice per zoom: it scales the raw delta in ZoomToSSPosition and ZoomCenter, and it
	/// is the constant term of the step in ZoomCamera.
	/// </summary>
	public float constantZoomFactor = 0.1f;

	public float exponentialZoomFactor = 26f;

	public float button_Zoom_Step = 50f;

	/// <summary>
	/// Zoom_Min and Zoom_Max are in the halved units of GetCameraZoom_PS, and ZoomCamera doubles
	/// them. With the defaults, the world-space distance is held between 14 and 90.
	/// </summary>
	public float Zoom_Min = 7f;

	public float Zoom_Max = 45f;

	/// <summary>
	/// Zoom level, in GetCameraZoom_PS units, at which the effective region equals the predefined
	/// one.
	/// </summary>
	public float Zoom_Default = 15f;

	private Vector2 _focusPoint = Vector2.zero;

	private Rect preDefinedCameraRegion;

	private Rect effectiveCameraRegion;

	private ConstructionPlane constructionPlane;

    public Vector2 FocusPoint
	{
		get
		{
			return _focusPoint;
		}
		private set
		{
			// The zoom is read before _focusPoint changes because GetCameraZoom_WS measures from
			// the current focus point. Reading it afterwards would change the camera distance on
			// every pan.
			float cameraZoom_WS = GetCameraZoom_WS();
			_focusPoint = (limitCameraMovement ? ClampToCameraRegion(value) : value);
			viewCamera.transform.position = Vector3Helper.XYZ(FocusPoint) - viewCamera.transform.forward * cameraZoom_WS;
		}
	}

	protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx());
		viewCamera = GetComponent<Camera>();
		preDefinedCameraRegion = SingletonMonoBehaviour<LevelController>.Instance.CameraRegion;
		constructionPlane = FindObjectOfType<ConstructionPlane>();
		UpdateCameraRegion();
	}

	public void PanCamera(Vector2 delta, out Vector2 actualMovedDelta)
	{
		actualMovedDelta = GetCameraScrollDelta(delta);
		Scroll(actualMovedDelta);
	}

	private void Scroll(Vector2 delta)
	{
		FocusPoint += delta;
		CursorPositionSnapper.instance.UpdateElementNow();
	}

	private Vector2 GetCameraScrollDelta(Vector2 delta)
	{
		if (limitCameraMovement)
		{
			return ClampToCameraRegion(FocusPoint + delta) - FocusPoint;
		}
		return delta;
	}

    /// <summary>
    /// Zooms the camera to a screen space position
    /// </summary>
    /// <param name="deltaZoomOut">max zoom in upper bound, max zoom out lower bound</param>
    /// <param name="screenSpacePosition">world space position on construction plane will be centered</param>
    public void ZoomToSSPosition(float deltaZoomOut, Vector2 screenSpacePosition)
	{
		// The old focus point, the camera and the cursor's plane point form a triangle; the angles
		// are taken before zooming and the side length after it. The law of sines then gives how
		// far from the cursor point the new focus must sit, so the cursor's plane point stays
		// under the cursor. If the ray misses the plane, cursorPoint is the world point for plane
		// coordinate zero.
		Vector3 oldFocusPoint = Vector3Helper.XYZ(FocusPoint);
		Vector3 cursorPoint = ScreenToWorldPointOnPlane(screenSpacePosition);

		Vector3 dir = (cursorPoint - oldFocusPoint).normalized;

		float angle1 = Vector3.Angle(transform.forward, (cursorPoint - transform.position).normalized);
		float angle2 = Vector3.Angle((transform.position - oldFocusPoint).normalized, dir);
		float angle3 = 180 - angle1 - angle2;

		// This moves the camera, so transform.position below is already the zoomed position.
		ZoomCamera(deltaZoomOut * constantZoomFactor);

		//get length of normalized vectors (abstand neuster punkt z nach cameraposition) = (distance hypotenuse per angle2 and cameraPosition to worldPos)*sin(angle2)/sin(angle3)*sin(angle1)/sin(angle2)
		float newZpos = Vector3.Distance(oldFocusPoint, transform.position) * Mathf.Sin(angle2 * Mathf.Deg2Rad) / Mathf.Sin(angle3 * Mathf.Deg2Rad) * Mathf.Sin(angle1 * Mathf.Deg2Rad) / Mathf.Sin(angle2 * Mathf.Deg2Rad);

		FocusPoint = cursorPoint - dir * newZpos;
		CursorPositionSnapper.instance.UpdateElementNow();
	}

	/// <summary>
	/// A miss is not reported here: it yields BridgeController.CoordWorld(Vector2.zero). Callers
	/// that need to detect misses use ScreenToPlanePosition.
	/// </summary>
	public Vector3 ScreenToWorldPointOnPlane(Vector2 screenPos)
	{
		Vector2 pos;
		ScreenToPlanePosition(screenPos, out pos);
		return BridgeController.CoordWorld(pos);
	}

	/// <summary>
	/// Casts only against the construction plane's collider, up to 2000 units; on a miss it returns
	/// false and sets pos to zero.
	/// </summary>
	public bool ScreenToPlanePosition(Vector3 samplePosition, out Vector2 pos)
	{
		Ray ray = viewCamera.ScreenPointToRay(samplePosition);
		RaycastHit hitInfo;
		if (constructionPlane.GetCollider().Raycast(ray, out hitInfo, 2000f))
		{
			pos = BridgeController.WorldToPlaneCoord(hitInfo.point);
			return true;
		}
		pos = Vector2.zero;
		return false;
	}

	public Vector2 WorldToScreenPoint(Vector3 worldPos)
	{
		return Vector3Helper.XY(viewCamera.WorldToScreenPoint(worldPos));
	}

	public void ZoomCenter(float deltaZoomOut)
	{
		ZoomCamera(deltaZoomOut * constantZoomFactor);
		// Reassigning the same value reruns the setter, which clamps the focus into the region
		// just recomputed by ZoomCamera and places the camera.
		FocusPoint = FocusPoint;
		CursorPositionSnapper.instance.UpdateElementNow();
	}

	/// <summary>
	/// The step grows with distance. With fov 60, distance 30 and a 1080 px screen, the factor is
	/// 0.577×30/540 ≈ 0.032, so the step is 0.1 + 0.032×26 ≈ 0.93 per unit of zoomOut. A zoomOut of
	/// 1 moves the camera to about 30.93. A zoomOut of zero changes nothing.
	/// </summary>
	private void ZoomCamera(float zoomOut)
	{
		if (zoomOut != 0f)
		{
			float cameraZoom_WS = GetCameraZoom_WS();
			float screenToWorldFactor = GetScreenToWorldFactor(cameraZoom_WS);
			float newCameraZoom_WS = cameraZoom_WS + zoomOut * (constantZoomFactor + screenToWorldFactor * exponentialZoomFactor);
			newCameraZoom_WS = Mathf.Clamp(newCameraZoom_WS, Zoom_Min * 2f, Zoom_Max * 2f);
			// The focus point is not clamped here; callers assign FocusPoint afterwards for that.
			viewCamera.transform.position = Vector3Helper.XYZ(FocusPoint) - transform.forward * newCameraZoom_WS;
			UpdateCameraRegion();
		}
	}

	private float GetScreenToWorldFactor(float cameraDistance)
	{
		// tan(fov/2)×distance is half the visible world height, and dividing it by half the screen
		// height gives world units per pixel.
		return Mathf.Tan(Mathf.Deg2Rad * (viewCamera.fieldOfView * 0.5f)) * cameraDistance / ((float)Screen.height * 0.5f);
	}

	/// <summary>
	/// Converts to plane coordinates, clamps each axis and converts back; z is dropped. With
	/// limitCameraMovement off, it only round-trips the point.
	/// </summary>
	public Vector2 ClampToCameraRegion(Vector2 worldPos)
	{
		Vector2 planePos = BridgeController.CoordPlane(worldPos);
		if (limitCameraMovement)
		{
			planePos.x = Mathf.Clamp(planePos.x, effectiveCameraRegion.xMin, effectiveCameraRegion.xMax);
			planePos.y = Mathf.Clamp(planePos.y, effectiveCameraRegion.yMin, effectiveCameraRegion.yMax);
		}
		return Vector3Helper.XY(BridgeController.CoordWorld(planePos));
	}

	public float GetCameraZoom_PS()
	{
		// FocusPoint widens to z = 0. This is the full camera distance halved, unlike
		// GetCameraZoom_WS, which measures only along the camera's forward axis.
		return Vector3.Distance(FocusPoint, transform.position) / 2f;
	}

	public float GetCameraZoom_WS()
	{
		return Vector3.Project(Vector3Helper.XYZ(FocusPoint) - viewCamera.transform.position, viewCamera.transform.forward).magnitude;
	}

	private void LateUpdate()
	{
		// Runs every frame, so changes to screen aspect or zoom reshape the region and the focus
		// is clamped again.
		UpdateCameraRegion();
		FocusPoint = FocusPoint;
	}

    /// <summary>
    /// Each side moves in by the extra half-extent seen beyond Zoom_Default, so the frame's edges
    /// stay inside the predefined region. Example: region x −50..50, fov 60 and 16:9 give a
    /// half-width factor of 1.026. At zoom 25 (10 beyond), x becomes −39.7..39.7. At zoom 65, xMin
    /// would be 1.3, and the Min/Max below collapse x to 0..0. The origin therefore always stays
    /// inside the region.
    /// </summary>
    public void UpdateCameraRegion()
    {
        effectiveCameraRegion = preDefinedCameraRegion;
        float xMin = effectiveCameraRegion.xMin;
        float xMax = effectiveCameraRegion.xMax;
        float yMin = effectiveCameraRegion.yMin;
        float yMax = effectiveCameraRegion.yMax;
        float halfHeightPerDistance = Mathf.Tan(Mathf.Deg2Rad * viewCamera.fieldOfView * 0.5f);
        float halfWidthPerDistance = halfHeightPerDistance * viewCamera.pixelRect.width / viewCamera.pixelRect.height;
        float zoomBeyondDefault = GetCameraZoom_PS() - Zoom_Default;
        xMin += zoomBeyondDefault * halfWidthPerDistance;
        xMax -= zoomBeyondDefault * halfWidthPerDistance;
        yMin += zoomBeyondDefault * halfHeightPerDistance;
        yMax -= zoomBeyondDefault * halfHeightPerDistance;
        effectiveCameraRegion.xMin = Mathf.Min(0f, xMin);
        effectiveCameraRegion.xMax = Mathf.Max(0f, xMax);
        effectiveCameraRegion.yMin = Mathf.Min(0f, yMin);
        effectiveCameraRegion.yMax = Mathf.Max(0f, yMax);
    }
}
