/*
 * Holds the cursor's screen position, clamped into an inner rectangle of the screen, and raises a
 * change notification when it moves. It starts at the screen centre. When the input type switches
 * to controller, it reapplies the clamping to the current position. Each accepted move makes
 * CursorPositionSnapper recompute.
 */
using System.Collections;
using TordeRel;
using UnityEngine;

public class CursorPosition : SingletonInitializationBehaviour<CursorPosition>
{
    [SerializeField]
    private Rect cursorValidViewportRect = new Rect(0.1f, 0.1f, 0.8f, 0.8f);

    private Vector2 _cursorPosition;

    public Vector2 cursorPosition_SS
	{
		get
		{
			return _cursorPosition;
		}
		private set
		{
			if (!(_cursorPosition == value))
			{
				_cursorPosition = value;
				SetChanged();
			}
		}
	}

	protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx());
		// Written to the field directly, so this start value raises no change notification.
		_cursorPosition = new Vector2(Screen.width / 2, Screen.height / 2);
		PointerTypeManager.instance.OnInputTypeChanged += Instance_OnInputTypeChanged;
		yield return new WaitForEndOfFrame();
		Instance_OnInputTypeChanged();
	}

	private void Instance_OnInputTypeChanged()
	{
		if (PointerTypeManager.instance.lastPointerType == PointerTypeManager.PointerType.CONTROLLER)
		{
			UpdatePosition(cursorPosition_SS);
		}
	}

	protected override void OnDestroyEx()
	{
		base.OnDestroyEx();
		// Unsubscribes only if the manager still exists.
		if (PointerTypeManager.DoesSingletonInstanceExist())
		{
			PointerTypeManager.instance.OnInputTypeChanged -= Instance_OnInputTypeChanged;
		}
	}

	/// <summary>
	/// Returns false, without refreshing the snapper, when the clamped point equals the current
	/// one. For example, a pointer held beyond the margin keeps clamping to the same edge point.
	/// </summary>
	public bool UpdatePosition(Vector2 pointerScreenPosition)
	{
		Vector2 clampedPosition = pointerScreenPosition;
		Vector2 screenSize = new Vector2(Screen.width, Screen.height);
		Vector2 validMin = cursorValidViewportRect.min * screenSize;
		Vector2 validMax = cursorValidViewportRect.max * screenSize;
		clampedPosition.x = Mathf.Clamp(clampedPosition.x, validMin.x, validMax.x);
		clampedPosition.y = Mathf.Clamp(clampedPosition.y, validMin.y, validMax.y);
		if (cursorPosition_SS == clampedPosition)
		{
			return false;
		}
		cursorPosition_SS = clampedPosition;
		CursorPositionSnapper.instance.UpdateElementNow();
		return true;
	}
}
