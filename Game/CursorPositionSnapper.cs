/*
 * Turns the screen cursor into a point on the z = 0 plane. In Normal or Tutorial state, it snaps
 * that point to the nearest bridge joint when the joint lies within a selection radius measured in
 * screen pixels. Results are kept as snappedCursorPosition_WS and currentElement, which raise
 * change notifications, plus a grid-aligned plane position. UpdateElementNow is the entry point
 * that camera and cursor movers call after moving. LateUpdate clears the element in any other
 * state.
 */
using TordeRel;
using TordeRel.CheatGui;
using TordeRel.Extensions;
using TordeRel.Math;
using System.Collections;
using UnityEngine;
using TouchPhase = UnityEngine.TouchPhase;
using UnityEngine.Serialization;

public class CursorPositionSnapper : SingletonInitializationBehaviour<CursorPositionSnapper>
{
	/// <summary>
	/// Added in the snappedCursorPosition_WS setter, so every stored position carries it.
	/// </summary>
	public float zOffset = -0.03f;

	[FormerlySerializedAs("selectionRadiusCM")]
	public float selectionRadiusTouch_cm = 0.7f;

	[Range(0f, 1f)]
	public float selectionRadiusPercentOfScreenWidth_Cursor = 0.05f;

	private bool ignoreJoints;

	private BridgeConstructionElement _currentElement;

	private Vector3 _snappedCursorPosition_WS;

	public Vector2 gridAlignedCursorPosition_PS
	{
		get;
		private set;
	}

	private Plane plane;

	private Ray ray;

	private BridgeController bridgeController;
    private GameInputController gameInputController;
    private CursorPosition cursorPosition;
    private JointMover jointMover;
    private CameraMover cameraMover;
    private Ingame ingame;

    private bool _isCursorPosOnPlaneValid;

    /// <summary>
    /// Both forms are floored at 10 px. Example: 0.05 × 1920 = 96 px for a cursor; 0.7 cm at 40
    /// dots/cm = 28 px for touch.
    /// </summary>
    private float GetSelectionRadius_SS(float multiplier = 1f)
    {
        if (PointerTypeManager.instance.lastPointerType == PointerTypeManager.PointerType.TOUCH)
        {
            return Mathf.Max(selectionRadiusTouch_cm * ScreenDimension.GetDotsPerCentimeter() * multiplier, 10f);
        }
        return Mathf.Max(selectionRadiusPercentOfScreenWidth_Cursor * multiplier * Screen.width, 10f);
    }

    [CheatGuiDisplayable(false, true, true)]
    public float DPI
	{
		get
		{
			return Screen.dpi;
		}
	}

	[CheatGuiDisplayable(false, true, true)]
	public float DPCM
	{
		get
		{
			return ScreenDimension.GetDotsPerCentimeter();
		}
	}

	[CheatGuiDisplayable(false, true, true)]
	public string ScreenResolution
	{
		get
		{
			return Screen.currentResolution.ToString();
		}
	}

	public BridgeConstructionElement currentElement
	{
		get
		{
			return _currentElement;
		}
		set
		{
			if (!(_currentElement == value))
			{
				_currentElement = value;
				SetChanged();
			}
		}
	}

	public Vector3 snappedCursorPosition_WS
	{
		get
		{
			return _snappedCursorPosition_WS;
		}
		private set
		{
			Vector3 offsetPosition = value + new Vector3(0f, 0f, zOffset);
			if (!(_snappedCursorPosition_WS == offsetPosition))
			{
				_snappedCursorPosition_WS = offsetPosition;
				SetChanged();
			}
		}
	}

	public Vector2 snappedCursorPosition_SS
	{
		get
		{
			return cameraMover.WorldToScreenPoint(_snappedCursorPosition_WS);
		}
	}

	/// <summary>
	/// Grid-aligned only when no element is snapped, so a joint keeps its exact position.
	/// </summary>
	public Vector2 snappedCursorPosition_PS
	{
		get
		{
			Vector2 result = BridgeController.WorldToPlaneCoord(snappedCursorPosition_WS);
			if (currentElement == null)
			{
				result = GameInputController.instance.AlignToGrid(result);
			}
			return result;
		}
	}

	protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx(), GetService<BridgeController>(out bridgeController), GetService<CursorPosition>(out cursorPosition), GetService<JointMover>(out jointMover), GetService<CameraMover>(out cameraMover), GetService<Ingame>(out ingame), GetService<GameInputController>(out gameInputController));
		// The plane through the origin with normal (0,0,−1), i.e. z = 0.
		plane = new Plane(Vector3.back, Vector3.zero);
	}

	public bool IsCursorPosOnPlaneValid
	{
		get { return _isCursorPosOnPlaneValid; }
	}

	/// <summary>
	/// On a miss, the last valid grid position is kept and IsCursorPosOnPlaneValid turns false.
	/// </summary>
	public void UpdateCursorGridPosition()
	{
		Vector2 result;
		_isCursorPosOnPlaneValid = GetGridAlignedPlanePosition(snappedCursorPosition_SS, out result);

		if (_isCursorPosOnPlaneValid)
		{
			gridAlignedCursorPosition_PS = result;
		}
	}

	private bool GetGridAlignedPlanePosition(Vector2 screenPosition, out Vector2 gridAlignedPlanePosition)
	{
		gridAlignedPlanePosition = Vector2.zero;
		Vector2 pos = Vector2.zero;
		if (!cameraMover.ScreenToPlanePosition(screenPosition, out pos))
		{
			return false;
		}
		gridAlignedPlanePosition = GameInputController.instance.AlignToGrid(pos);
		return true;
	}

	/// <summary>
	/// Stores ignoreJoints for UpdateElement. Either branch updates the snapped position before the
	/// grid position, because the grid is computed from it.
	/// </summary>
	public void UpdateElementNow(float selectionRadiusMultiplier = 1f, bool ignoreJoints = false)
	{
		this.ignoreJoints = ignoreJoints;
		if (ingame.currentState == Ingame.State.Normal || ingame.currentState == Ingame.State.Tutorial)
		{
			UpdateElement(selectionRadiusMultiplier);
		}
		else
		{
			OnlyUpdatePosition();
		}
		UpdateCursorGridPosition();
	}

	private void OnlyUpdatePosition()
	{
		ray = cameraMover.viewCamera.ScreenPointToRay(cursorPosition.cursorPosition_SS);
		float enter = 0f;
		plane.Raycast(ray, out enter);
		snappedCursorPosition_WS = ray.origin + ray.direction * enter;
	}

	private void LateUpdate()
	{
		if (ingame.currentState != Ingame.State.Normal && ingame.currentState != Ingame.State.Tutorial)
		{
			currentElement = null;
		}
	}

	/// <summary>
	/// Falls back to the raw plane point with no element when no joint is in range, while an
	/// element is being placed, or while the joint mover is in control.
	/// </summary>
	private void UpdateElement(float selectionRadiusMultiplier = 1f)
	{
		var element = GetNearestBridgeConstructionElementOnScreenPosition(cursorPosition.cursorPosition_SS, out var samplePlanePosition, out var nearestElementPosition, ignoreJoints, selectionRadiusMultiplier);
		if (element == null || gameInputController.IsPlacingElement() || jointMover.isInControl)
		{
			// The Vector2 drops z, so the stored point is z = 0 plus zOffset.
			snappedCursorPosition_WS = samplePlanePosition;
			currentElement = null;
		}
		else
		{
			snappedCursorPosition_WS = nearestElementPosition;
			currentElement = element;
		}
	}

	private BridgeConstructionElement GetNearestBridgeConstructionElementOnScreenPosition(Vector2 screenPos, out Vector2 samplePlanePosition, out Vector2 elementWorldPosition, bool ignoreJoints, float selectionRadiusMultiplier)
	{
		ray = cameraMover.viewCamera.ScreenPointToRay(screenPos);
		float enter = 0f;
		plane.Raycast(ray, out enter);
		samplePlanePosition = ray.origin + ray.direction * enter;
		return GetNearestBridgeConstructionElementByPlanePosition(samplePlanePosition, out elementWorldPosition, ignoreJoints, selectionRadiusMultiplier);
	}

	/// <summary>
	/// The nearest joint is found in plane space but accepted only within the screen radius.
	/// Example: with a 96 px radius, a joint 80 px away is snapped and one 120 px away gives null.
	/// </summary>
	private BridgeConstructionElement GetNearestBridgeConstructionElementByPlanePosition(Vector2 cursorPlanePosition, out Vector2 nearestElementPosition, bool ignoreJoints, float selectionRadiusMultiplier)
	{
		Vector2 cursorScreenPosition = ScreenSpacePosition(cursorPlanePosition);
		Vector2 nearestJointPositionPS = Vector2.zero;
		BridgeConstructionElement bridgeConstructionElement = null;
		if (!ignoreJoints)
		{
			bridgeConstructionElement = bridgeController.GetNearestJointPositionPS(BridgeController.WorldToPlaneCoord(cursorPlanePosition), ref nearestJointPositionPS, -1f, null);
		}
		if (bridgeConstructionElement != null)
		{
			Vector3 nearestJointPosition = BridgeController.PlaneToWorldCoord(nearestJointPositionPS);
			if (Vector2.Distance(ScreenSpacePosition(nearestJointPosition), cursorScreenPosition) <= GetSelectionRadius_SS(selectionRadiusMultiplier))
			{
				nearestElementPosition = nearestJointPosition;
				return bridgeConstructionElement;
			}
		}
		nearestElementPosition = Vector2.zero;
		return null;
	}

	private Vector2 ScreenSpacePosition(Vector3 worldSpace)
	{
		return cameraMover.WorldToScreenPoint(worldSpace);
	}
}
