/*
 * Finds the bridge joint under a screen position. The position is written to the shared cursor and
 * snapped onto the plane, then matched to the nearest joint. The joint counts only if it lies
 * inside the long-press selection radius and is neither a building UI element nor grounded. Both
 * services must be resolved in AwakeEx before TryToSelectJoint runs; JointMover calls it on long
 * press.
 */
using UnityEngine;
using TordeRel;
using System.Collections;

// Provides a centralized system to select a joint in order to do something with it.
public class JointSelector : InitializationBehaviour
{
    private GameInputController gameInputController;
	private CursorPosition cursorPosition;

    protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(
			base.AwakeEx(),
			GetService(out gameInputController),
			GetService(out cursorPosition));
	}

    internal bool TryToSelectJoint(Vector2 screenPosition, out BridgeJoint joint)
    {
        joint = null;
        if (GetJointInsideScreenSelectionRadius(screenPosition, out joint) == false)
        {
            return false;
        }

        // The method returns false here even though joint has already been assigned.
        if (joint.IsBuildingUIElement || joint.Grounded)
        {
            return false;
        }

        return true;
    }

    bool GetJointInsideScreenSelectionRadius(Vector2 screenPosition, out BridgeJoint joint)
    {
        joint = null;
        Vector2 jointPosition = Vector2.zero;

		// This must come before the validity check, because CursorPositionSnapper reads this
		// shared cursor state. The cursor also stays moved when selection fails.
		cursorPosition.UpdatePosition(screenPosition);
		if (!CursorPositionSnapper.instance.IsCursorPosOnPlaneValid)
			return false;

        if (BridgeController.instance.GetNearestJointPosition(CursorPositionSnapper.instance.snappedCursorPosition_PS, ref jointPosition) == false)
        {
            return false;
        }

        // Both positions are in plane space; the controller decides whether they are close enough
        // for a long-press selection.
        if (gameInputController.IsJointInsideLongPressScreenSelectionRadius(jointPosition, CursorPositionSnapper.instance.snappedCursorPosition_PS) == false)
        {
            return false;
        }
        
        // Turns the position found above back into the joint object.
        joint = BridgeController.instance.GetJointAt(jointPosition);
        return true;
    }
}
