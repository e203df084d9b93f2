/*
 * Decides whether the mouse or a touch is over this object's colliders by raycasting from a view
 * camera, and remembers whether the current press started over it. Button turns off automatic
 * updating and calls CheckPointerOverWidget itself, using WasAlreadyUpdatedThisFrame to avoid a
 * second check in the same frame. The static helpers choose mouse or touch handling by comparing
 * the mouse position with a stored reference position.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("TordeRel/GUI/Widgets/PointableWidget")]
public class PointableWidget : MonoBehaviour
{
	public bool isDebugLogging = false;
	public Camera viewCamera;
	public bool isAutomaticallyUpdating = true;
	public bool isOver {get; private set;}
	public bool pointerWasOnWidgetAtStart {get; private set;}
	private int _lastUpdatedFrameCount = -1;
	public int fingerId {get; private set;}
	public static Vector3 currentMousePos = Vector3.zero;
	
	/// <summary>
	/// Cameras are tried in order: an ancestor's child named "Camera", then an object tagged
	/// GUICamera, then Camera.main. FindWithTag throws when the tag is undefined, which is why the
	/// call is wrapped in a catch.
	/// </summary>
	private void Start() {
		if (viewCamera == null) {
			viewCamera = FindCamera(transform);
			
			if (viewCamera == null) {
				GameObject guiCam = null;
				try {
					guiCam = GameObject.FindWithTag("GUICamera");
				} catch (System.Exception) {}
				
				if (guiCam != null) {
					viewCamera = guiCam.GetComponent<Camera>();
				}				
				if (viewCamera == null) {
					viewCamera = Camera.main;
				}
				if (viewCamera == null) {
					Debug.LogError("Camera.main == null");
				}
			}
		}
		
		currentMousePos = Input.mousePosition;
	}

	private void Update() {
		if (isAutomaticallyUpdating) {
			CheckPointerOverWidget();
		}
	}

	public bool WasAlreadyUpdatedThisFrame() {
		return this._lastUpdatedFrameCount == Time.frameCount;
	}
	
	public void CheckPointerOverWidget() {
		// The frame is stamped first so that even the early returns count as this frame's check.
		this._lastUpdatedFrameCount = Time.frameCount;
		
		try {
			if (viewCamera == null) {
				return;
			}
				
			if (GetComponent<Collider>() != null) {
				// These are reset on every check, so a frame with no hit leaves isOver false and
				// fingerId -1.
				isOver = false;
				this.fingerId = -1;
			
				if (UnityExtensions.IsPlatformWithMouse() || isMouse()) {				
					isOver = RaycastCollider(Input.mousePosition);
				
					if (Input.GetMouseButtonDown(0)) {
						this.pointerWasOnWidgetAtStart = isOver;
					}
				}
				else if (UnityExtensions.IsPlatformWithTouchPad()) {
				
					// Any cancelled touch skips all raycasts this frame, leaving isOver false.
					bool ignore = false;
				
					for (int i = 0; i < Input.touchCount; i++) {
						if (Input.touches[i].phase == TouchPhase.Canceled) {
							ignore = true;						
							break;
						}
					}
				
					if (!ignore) {
					
						// The first touch that hits stops the loop and supplies fingerId; if none
						// hits, isOver ends false.
						for (int i = 0; i < Input.touchCount; i++) {
							Touch touch = Input.touches[i];
							isOver = RaycastCollider(touch.position);

							if (touch.phase == TouchPhase.Began) {
								this.pointerWasOnWidgetAtStart = isOver;
							}
						
							if (isOver) {
								this.fingerId = touch.fingerId;
								break;
							}
						}	
					}
				}
				else {
					Debug.LogWarning("No valid input scheme");
				}
			}
			else if (isDebugLogging) {
				Debug.LogWarning(name + ":PointableWidget: Has no collider.");
			}
		}
		catch (System.Exception exception) {
			Debug.LogError("Exception in CheckPointerOverWidget: " + exception.Message);
		}
	}

	/// <summary>
	/// Only the nearest hit counts, so another collider in front of this object blocks it. Disabled
	/// colliders never count.
	/// </summary>
	private bool RaycastCollider(Vector3 point) {
		RaycastHit hit;
		Ray ray = viewCamera.ScreenPointToRay(point);

		var colliders = GetComponents<Collider>().ToList();

		if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
			return colliders.Exists(x => x.enabled && x == hit.collider);
		}

		return false;
	}

	/// <summary>
	/// Checks each ancestor, starting at the parent, for a direct child named "Camera" that has a
	/// Camera component.
	/// </summary>
	public static Camera FindCamera(Transform source) {
		Camera foundCamera = null;
		Transform ancestor = source.parent;
		while (ancestor != null) {
			Transform currentCamera = ancestor.Find("Camera");
			if (currentCamera != null) {
				foundCamera = currentCamera.GetComponent<Camera>();
			}
			if (foundCamera != null) {
				break;
			}
			ancestor = ancestor.parent;
		}
		return foundCamera;
	}
	
	/// <summary>
	/// Movement is checked in x or y, in either direction, beyond 0.9 pixels.
	/// </summary>
	public static bool hasMouseMovedSinceStart() {
		Vector3 diff = Input.mousePosition - PointableWidget.currentMousePos;
		
		if (Mathf.Abs(diff.x) > 0.9f || Mathf.Abs(diff.y) > 0.9f) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Any touch makes this false and resets the reference position, so a mouse position reached
	/// during touch input is not later counted as movement. Otherwise, movement past the threshold
	/// or a left or right button held or just released means mouse.
	/// </summary>
	public static bool isMouse() {
		if (Input.touchCount > 0) {
			PointableWidget.currentMousePos = Input.mousePosition;
			return false;
		}
		
		if (PointableWidget.hasMouseMovedSinceStart()) {
			return true;
		}
		
		if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
			return true;
		}
		return false;
	}
}
