using TordeRel;
using UnityEngine;

public class DeviceInput : InitializationBehaviour
{
	private static Vector3? lastMousePosition;

	public static bool IsCurrentlyUsingTouchInput()
	{
		return SingletonInitializationBehaviour<PointerTypeManager>.instance.lastPointerType == PointerTypeManager.PointerType.TOUCH;
	}

	public static bool TreatPenAsTouch()
	{
		return false;
	}

	public static bool IsMouse()
	{
		// Any active touch means mouse input is not being used.
		if (Input.touchCount > 0)
		{
			return false;
		}
		// The first call only stores the position. A later move away from the stored position
		// counts as mouse use and stores the new one.
		if (!lastMousePosition.HasValue)
		{
			lastMousePosition = Input.mousePosition;
		}
		if ((lastMousePosition.Value - Input.mousePosition).magnitude > 0.01f)
		{
			lastMousePosition = Input.mousePosition;
			return true;
		}
		// Button-up is included so a release in the same frame still reports mouse input.
		if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			return true;
		}
		return false;
	}

	public static bool IsUsingPen()
	{
		// TreatPenAsTouch always returns false, so this always returns false.
		if (!TreatPenAsTouch())
		{
			return false;
		}
		if (!Input.GetKey(KeyCode.Delete))
		{
			return IsMouse();
		}
		return true;
	}
}
