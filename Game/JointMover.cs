using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;
using TordeRel;
using Rewired;

/// <summary>
/// Lets the player long-press a non-grounded joint, drag it, and on release either restore it or
/// rebuild its links at the new spot as one undo group.
/// </summary>
public class JointMover : InitializationBehaviour
{
    OldFingerGestures.LongPressGestureRecognizer longPressGestureRecognizer;
    OldFingerGestures.DragGestureRecognizer dragGestureRecognizer;
    GameInputController gameInputController;

    [Tooltip("The minimal distance in centimeters you have to drag in order to initially move the joint.")]
    [SerializeField]
    float minimumDragDistanceInCentimeters;

    Player player;
    UndoStack undoStack;

    /// <summary>
    /// Only non-null while a joint is selected. isInControl and isValidMovement both depend on this
    /// field.
    /// </summary>
    JointMovement _jointMovement;
    JointMovement jointMovement
    {
        get { return _jointMovement; }
        // Assigning the same instance does nothing, so SetChanged only fires when the selection
        // actually changes.
        set
        {
            if (_jointMovement == value)
            {
                return;
            }

            _jointMovement = value;
            SetChanged();
        }
    }
    public event Action<JointMovement> JointSelected;
    public event Action<JointMovement> JointMoved;
    public event Action<JointMovement> JointDeselected;

    public bool isInControl { get { return jointMovement != null; } }
    public bool isValidMovement { get { return jointMovement != null && jointMovement.isValid; } }

    private JointSelector jointSelector;

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(
            base.AwakeEx(),
            GetService(out undoStack),
			GetService(out cursorPosition));

        longPressGestureRecognizer = GetComponent<OldFingerGestures.LongPressGestureRecognizer>();
        jointSelector = GetComponent<JointSelector>();

        gameInputController = (GameInputController)FindObjectOfType(typeof(GameInputController));

        // Controller input is always read from the first Rewired player.
        player = ReInput.players.GetPlayer(0);
    }

    protected override void OnEnableEx()
    {
        base.OnEnableEx();
        player.AddInputEventDelegate(ControllerMovePress, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, GameActions.MoveJoint);
        player.AddInputEventDelegate(ControllerMoveReleased, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, GameActions.MoveJoint);
        player.AddInputEventDelegate(ControllerMove, UpdateLoopType.Update, InputActionEventType.AxisActive, GameActions.CursorHorizontal);
        player.AddInputEventDelegate(ControllerMove, UpdateLoopType.Update, InputActionEventType.AxisActive, GameActions.CursorVertical);

        longPressGestureRecognizer.OnLongPress += OnLongPress;
        OldFingerGestures.FingerGestures.OnFingerUp += OnFingerUp;

        PointerTypeManager.instance.OnInputTypeChanged += Instance_OnInputTypeChanged;

        // An undo while a joint is mid-move would act on a bridge that still holds the temporary
        // position, so the move is put back first.
        undoStack.OnBeforeUndo += UndoStack_OnBeforeUndo;
    }

    protected override void OnDisableEx()
    {
        base.OnDisableEx();
        player.RemoveInputEventDelegate(ControllerMovePress, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, GameActions.MoveJoint);
        player.RemoveInputEventDelegate(ControllerMoveReleased, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, GameActions.MoveJoint);
        player.RemoveInputEventDelegate(ControllerMove, UpdateLoopType.Update, InputActionEventType.AxisActive, GameActions.CursorHorizontal);
        player.RemoveInputEventDelegate(ControllerMove, UpdateLoopType.Update, InputActionEventType.AxisActive, GameActions.CursorVertical);

        longPressGestureRecognizer.OnLongPress -= OnLongPress;
        OldFingerGestures.FingerGestures.OnFingerUp -= OnFingerUp;

        if (PointerTypeManager.DoesSingletonInstanceExist())
            PointerTypeManager.instance.OnInputTypeChanged -= Instance_OnInputTypeChanged;

        if (dragGestureRecognizer != null)
        {
            dragGestureRecognizer.OnDragMove -= OnDragMoved;
        }
        // Cleared so that Update looks up and subscribes the recognizer again after the next
        // enable.
        dragGestureRecognizer = null;

        undoStack.OnBeforeUndo -= UndoStack_OnBeforeUndo;
    }

    void UndoStack_OnBeforeUndo()
    {
        AbortMove();
    }

    void Instance_OnInputTypeChanged()
    {
        AbortMove();
    }

    private void Update()
    {
        // Ugly, but works. A better way of doing this would be to make the lookup lazy.
        if (dragGestureRecognizer == null)
        {
            // First throws if no drag recognizer whose object name contains "GUI" exists yet.
            dragGestureRecognizer = FindObjectsOfType<OldFingerGestures.DragGestureRecognizer>()
                .Where(d => d.gameObject.name.Contains("GUI")).First();


            dragGestureRecognizer.OnDragMove += OnDragMoved;
        }
    }

    void OnLongPress(OldFingerGestures.LongPressGestureRecognizer recognizer)
    {
        OnLongPress(recognizer.StartPosition);
    }

    void ControllerMovePress(InputActionEventData data)
    {
        OnLongPress(cursorPosition.cursorPosition_SS);
    }

    void OnLongPress(Vector2 position)
    {
        if (isInControl)
            return;
        // Joints cannot be picked up while the simulation is running.
        if (BridgeController.instance.isSimulationRunning)
            return;

        TryToSelectJoint(position, BridgeController.instance);
    }

    void ControllerMove(InputActionEventData data)
    {
        if(!isInControl)
        {
            return;
        }

        Moved();
    }

    void OnDragMoved(OldFingerGestures.DragGestureRecognizer recognizer)
    {
        if (!isInControl)
            return;

        Vector2 newPosition = Ingame.instance.PointerPositionWithOffset(dragGestureRecognizer.Position);
        cursorPosition.UpdatePosition(newPosition);

        Moved();
    }

	CursorPosition cursorPosition;

    void Moved()
    {
        // Cursor positions that miss the build plane are ignored and the joint keeps its last
        // position.
        if (!CursorPositionSnapper.instance.IsCursorPosOnPlaneValid)
            return;

        if (jointMovement.isMoving == false)
        {
            TryToStartMove(CursorPositionSnapper.instance.snappedCursorPosition_PS);
        }
        else
        {
            // If there is a free joint near the move position, set that as the new position of the joint we're moving, to avoid accidentally creating an overlapping joint.
            // However, this only works if the joint "comes from afar". Only if the free joint is "far enough away" it will be used. The threshold is somewhat magic.
            Vector2 freeJointPositionPS = Vector2.zero;
            // The selected joint is excluded so the search cannot return the joint's own position.
            // The 0.7072 radius is just over the 0.7071 half-diagonal of a unit grid cell.
            if (BridgeController.instance.GetNearestJointPositionPS(CursorPositionSnapper.instance.snappedCursorPosition_PS, ref freeJointPositionPS, 0.7072f, new List<BridgeJoint> { jointMovement.selectedJoint }))
            {
                UpdateMove(freeJointPositionPS, true);
            }
            else
            {
                UpdateMove(CursorPositionSnapper.instance.snappedCursorPosition_PS, true);
            }
        }
    }


    void ControllerMoveReleased(InputActionEventData data)
    {
        Release(cursorPosition.cursorPosition_SS);
    }

    void OnFingerUp(int fingerIndex, Vector2 fingerPosition, float timeHeldDown)
    {
        Release(dragGestureRecognizer.Position);
    }

    void Release(Vector2 position)
    {
        // This runs before the isInControl check so that CancelBuild always restores the link
        // indicators, even when the release goes no further.
        if(jointMovement != null)
        {
            if (jointMovement.isMoving)
            {
                    // Stop dragging.
                    // The controlled joint might not be moved or destroyed if the release position
                    // is outside of the view pane and thus mismatch the snapping positions with
                    // CursorPositionSnapper.
                    // In that case we still need to cancel the build to restore all bridge link
                    // indicators before setting jointMovement to null.
                    // Otherwise the bridge link indicator won't be restored and the bridge will
                    // appear corrupt.
                BridgeController.instance.CancelBuild();
            }
        }

        if (!isInControl)
        {
            return;
        }

        if (JointDeselected != null)
        {
            JointDeselected(jointMovement);
        }

        // A press that never passed the drag threshold counts as a plain deselect: nothing moved,
        // so there is nothing to restore or record.
        if (jointMovement.isMoving == false)
        {
            jointMovement = null;
            return;
        }

		Vector2 releasePosition = Ingame.instance.PointerPositionWithOffset(position);
		cursorPosition.UpdatePosition(releasePosition);
        // Releasing off the plane has no snapped target, so the joint goes back to its original
        // position.
        if (!CursorPositionSnapper.instance.IsCursorPosOnPlaneValid)
        {
			AbortMove();
			return;
        }

        Vector2 freeJointPositionPS = Vector2.zero;
        if (BridgeController.instance.GetNearestJointPositionPS(CursorPositionSnapper.instance.snappedCursorPosition_PS, ref freeJointPositionPS, 0.7072f, new List<BridgeJoint> { jointMovement.selectedJoint }))
        {
            UpdateMove(freeJointPositionPS, false);
        }
        else
        {
            UpdateMove(CursorPositionSnapper.instance.snappedCursorPosition_PS, false);
        }

        // Make sure 'jointMover.IsValid' has been updated. UpdateMove() above might not have been called if above the user dragged avoiding degeneration!
        if (jointMovement.isValid == false)
        {
            AbortMove();
            return;
        }

        ProcessMove();
    }

    void TryToSelectJoint(Vector2 position, BridgeController bridgeController)
    {
        BridgeJoint joint;
        if (jointSelector.TryToSelectJoint(position, out joint) == false)
        {
            return;
        }

        // Any half-finished build UI is cleared so that it cannot overlap the joint being moved.
        BridgeController.instance.DestroyAllBuildingUIElements();
        BridgeController.instance.CancelBuild();
        BridgeController.instance.RequestHighFPSNextFrame();

        List<BridgeLink> links = joint.GetLinks();
        // Copies of the endpoints are taken before any move, because the live links are moved,
        // removed and rebuilt. AbortMove and AddUndo rely on these copies.
        List<JointMovement.Link> linksCopy = new List<JointMovement.Link>(links.Count);
        foreach (BridgeLink link in links)
        {
            linksCopy.Add(new JointMovement.Link(link.IsTrack, link.LinkType, link.GetJoint(0).GetOriginalPos(), link.GetJoint(1).GetOriginalPos()));
        }

        jointMovement = new JointMovement()
        {
            originalPosition = joint.GetOriginalPos(),
            originalLinks = linksCopy,
            selectedJoint = joint,
            links = links,
            isMoving = false,
            isValid = true,
        };

        if (JointSelected != null)
        {
            JointSelected(jointMovement);
        }
    }

    void TryToStartMove(Vector2 gridAlignedPlanePosition)
    {
        BridgeController.instance.DestroyAllBuildingUIElements();
        BridgeController.instance.CancelBuild();

        // Until the drag passes the threshold, isMoving stays false and every Moved call comes
        // back here.
        if (!IsDraggedFarEnough())
        {
            return;
        }

        jointMovement.isMoving = true;
        UpdateMove(gridAlignedPlanePosition, true);
    }

    void UpdateMove(Vector2 gridAlignedPlanePosition, bool isForBuildingUi)
    {
        MoveTo(gridAlignedPlanePosition);

        // All three checks must pass. A link whose two ends coincide is invalid even when the
        // position checks accept it.
        jointMovement.isValid = IsValidPosition(gridAlignedPlanePosition, isForBuildingUi) && HasAnyLinkBecomeDegenerate() == false && LevelController.Instance.CanBuildCurrentBuildingUI();
        if (JointMoved != null)
        {
            JointMoved(jointMovement);
        }

        BridgeController.instance.FireBridgeChangedEvent();
    }

    void MoveTo(Vector2 gridAlignedPlanePosition)
    {
        // Assign the position to all selected joints
        // We got only one joint position attached to the tool. But in order to support connecting joints with the move of the merge tool we could need multiple joints here. As some point we will handle more than one joint with the merge tool.
        // We could also have only on selected joint in merge mode and swap or search for the needed joint.
        jointMovement.selectedJoint.SetOriginalPosition(gridAlignedPlanePosition);

        UpdateLinkLengths();
    }

    // Updates the length of all links to fit to their joint pos.
    void UpdateLinkLengths()
    {
        List<BridgeLink> links = jointMovement.links;
        int linkCount = links.Count;
        for (int i = 0; i < linkCount; i++)
        {
            BridgeLink link = links[i];
            link.UpdateLength();
        }
    }

    bool HasAnyLinkBecomeDegenerate()
    {
        List<BridgeLink> links = jointMovement.links;
        int linkCount = links.Count;
        for (int i = 0; i < linkCount; i++)
        {
            BridgeLink link = links[i];
            if (BridgeController.AreJointPositionsTheSame(link.GetJoint(0).GetOriginalPos(), link.GetJoint(1).GetOriginalPos()))
            {
                return true;
            }
        }
        return false;
    }

    bool IsValidPosition(Vector2 gridAlignedPlanePosition, bool isForBuildingUi)
    {
        List<BridgeLink> links = jointMovement.links;
        int linkCount = links.Count;
        for (int i = 0; i < linkCount; i++)
        {
            BridgeLink link = links[i];

            // Only use AddLinkCheck, but all free joints we might overlap should be removed prior to reaching this code!
            // We're using the selected joint for limit checking. As the long pressed position is not the top of the selected joint, this check is a bit conservative.
            if (BridgeController.instance.CanAddLinkAtPosition(link.LinkType, gridAlignedPlanePosition, false, jointMovement.selectedJoint) == false)
            {
                return false;
            }
        }

        return CanAttachLinksTo(gridAlignedPlanePosition, isForBuildingUi);
    }

    bool loggedNullLinkWarning;
    bool loggedNullJointWarning;

    /// <summary>
    /// Stops at the first failing link. The null warnings are logged once per component, while the
    /// check still fails every time.
    /// </summary>
    bool CanAttachLinksTo(Vector2 gridAlignedPlanePosition, bool isForBuildingUi)
    {
        // If the bridge has a limited amount of available links we don't want the
        // moved joint (including all its links) to modify the available links
        // count.
        // As long as GetNearestJointPositionPS() doesn't find an existing joint
        // for gridAlignedPlanePosition we can use CanAddLink().

        for (int i = jointMovement.links.Count, j = 0; j < i; ++j)
        {
            BridgeLink link = jointMovement.links[j];

            if (link == null)
            {
                if (!loggedNullLinkWarning)
                {
                    Debug.LogWarning("CanAttachLinksTo: A link became null!");
                    loggedNullLinkWarning = true;
                }
                return false;
            }

            BridgeLinkType linkType = link.LinkType;

            if (link.GetJoint(0) == null || link.GetJoint(1) == null)
            {
                if (!loggedNullJointWarning)
                {
                    Debug.LogWarning("CanAttachLinksTo: A joint of a BridgeLink became null!");
                    loggedNullJointWarning = true;
                }
                return false;
            }

            Vector2 fromJointPosition = link.GetJointPosition(0);
            Vector2 toJointPosition = link.GetJointPosition(1);

            if (BridgeController.instance.CanAddLink(linkType, fromJointPosition, toJointPosition, isForBuildingUi, link) == false)
            {
                return false;
            }

            // A track link stays valid only if its new endpoints still form a track; otherwise the
            // whole move is invalid.
            if (link.IsTrack)
            {
                BridgeLinkSaveData trackLinkSaveData = new BridgeLinkSaveData(linkType, fromJointPosition, toJointPosition, BuildTrackMode.None);
                if (BridgeController.instance.IsTrackLink(trackLinkSaveData) == false)
                {
                    return false;
                }
            }
        }

        return true;
    }

    bool IsDraggedFarEnough()
    {
        // Measured in screen pixels from where the drag started. For example, 0.5 cm at 40 dots/cm
        // needs a drag of 20 px.
        float draggedDistance = Vector2.Distance(dragGestureRecognizer.StartPosition, dragGestureRecognizer.Position);
        float pixelsPerCentimeter = ScreenDimension.GetDotsPerCentimeter();
        float minimumDragDistanceInPixels = minimumDragDistanceInCentimeters * pixelsPerCentimeter;

        return (draggedDistance >= minimumDragDistanceInPixels);
    }

    public void AbortMove()
    {
        if (!isInControl)
            return;

        // Moving back to the original position also restores every link length. isValid is forced
        // true so listeners stop showing the invalid state.
        MoveTo(jointMovement.originalPosition);

        jointMovement.isValid = true;

        if (JointMoved != null)
        {
            JointMoved(jointMovement);
        }

        jointMovement = null;

        BridgeController.instance.FireBridgeChangedEvent();
    }

    void ProcessMove()
    {
        // The following code does the following:
        // If - at the end of the move - multiple joints "overlap" the merging logic will be triggered.
        // As reassignment of link end positions have been solved the joints may overlap at the end of a move.
        // For this merge the selectedJoint (which points to the merge position) must be released so it gets removed itself.
        jointMovement.selectedJoint = null;

        MergeJoints();
        AddUndo();

        if (JointMoved != null)
        {
            JointMoved(jointMovement);
        }

        jointMovement = null;

        BridgeController.instance.FireBridgeChangedEvent();
    }

    // When a joint is moved, links might end up redundant! In this case we need to merge links to preserve the beam strengths.
    List<JointMovement.Link> linksToAddCache = new List<JointMovement.Link>();

    /// <summary>
    /// Removes every link of the moved joint and adds it again at its current endpoints, so that
    /// overlapping joints and links merge through AddLink. Links with a null joint are dropped
    /// without being re-added.
    /// </summary>
    void MergeJoints()
    {
        linksToAddCache.Clear();

        foreach (BridgeLink link in jointMovement.links)
        {
            BridgeJoint joint1 = link.GetJoint(0);
            BridgeJoint joint2 = link.GetJoint(1);

            if (joint1 == null || joint2 == null)
            {
                if (!loggedMergeNullJointWarning)
                {
                    Debug.LogWarning("MergeJoints: A joint of a BridgeLink became null!");
                    loggedMergeNullJointWarning = true;
                }
                continue;
            }

            Vector2 joint1Position = joint1.GetOriginalPos();
            Vector2 joint2Position = joint2.GetOriginalPos();

            linksToAddCache.Add(new JointMovement.Link(link.IsTrack, link.LinkType, joint1Position, joint2Position));

            BridgeController.instance.RemoveLink(link, false);
        }
        jointMovement.links.Clear();

        // We must add track links first!
        // When adding track links, existing non-track links get removed. This avoids
        // having overlapping track and non-track links because only one link can exist
        // between two joints.
        // Having overlapping links would defer track links from being added as track links,
        // but we always want to have the track link if there is the possibility.

        foreach (var linkToAdd in linksToAddCache.Where(x => x.isTrack))
        {
            BridgeLink newLink = BridgeController.instance.AddLink(linkToAdd.bridgeLinkType, linkToAdd.from, linkToAdd.to, BuildTrackMode.OnlyTracks, false, false, false);
            jointMovement.links.Add(newLink);
        }

        foreach (var linkToAdd in linksToAddCache.Where(x => x.isTrack == false))
        {
            BridgeLink newLink = BridgeController.instance.AddLink(linkToAdd.bridgeLinkType, linkToAdd.from, linkToAdd.to, BuildTrackMode.NoTracks, false, false, false);
            jointMovement.links.Add(newLink);
        }
    }
    bool loggedMergeNullJointWarning;

    /// <summary>
    /// The undo group puts back the original links and removes the new ones, so one undo reverses
    /// the whole move.
    /// </summary>
    void AddUndo()
    {
        undoStack.StartUndoGroup();

        // Add old links.
        foreach (JointMovement.Link link in jointMovement.originalLinks)
        {
            BridgeController.instance.AddAddLinkUndoStep(link.from, link.to, link.bridgeLinkType, link.isTrack);
        }

        // Remove new links.
        foreach (BridgeLink link in jointMovement.links)
        {
            BridgeController.instance.AddRemoveLinkUndoStep(link.GetJoint(0).GetOriginalPos(), link.GetJoint(1).GetOriginalPos(), link.IsTrack);
        }

        undoStack.EndUndoGroup();
    }
}
