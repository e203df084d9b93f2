using System.Collections;
using TordeRel;
using UnityEngine;

/// <summary>
/// The level's GUI and state. While building is allowed, it hands the pointer on to the
/// GameInputController: the left button pressed on a joint starts a link, moving updates its
/// end, releasing builds it (a build that stays open after a failed end goes on until the next
/// release); the right button removes the element under the pointer. In the Simulate state the
/// bridge's simulation runs, and it stops when the state is left.
/// </summary>
public class Ingame : SingletonInitializationBehaviour<Ingame>
{
    public enum State
    {
        Normal,
        Tutorial,
        Idle,
        Simulate,
        Save,
        Load
    }

    public GameObject messageTooManyLinksBuilt;
    public GameObject messageNoInternetConnection;
    public GameObject messageFreeBuildModeUnlocked;
    public GameObject messageFreeBuildModeUnlockedGame;
    public GameObject messageCheckpointMissed;
    public GameObject messageWinterworldCheckpointMissed;
    public GameObject messageEasterworldCheckpointMissed;
    public GameObject messageHalloweenworldCheckpointMissed;

    /// <summary>
    /// The hints that LateUpdateTutorials shows, each once.
    /// </summary>
    public GameObject messageJuggernaut;
    public GameObject messageFineGrid;
    public GameObject messageFineGrid2;
    public GameObject messageSlope;
    public GameObject messageCheckpoint;
    public GameObject messageCrazyLevel;
    public GameObject messageHint;
    public GameObject messageWinterworldSlope;
    public GameObject messageWinterworldCheckpoint;
    public GameObject messageEasterworldSlope;
    public GameObject messageEasterworldCheckpoint;
    public GameObject messageEasterworldFlowerJoint;
    public GameObject messageHalloweenworldSlope;
    public GameObject messageHalloweenworldCheckpoint;
    public GameObject messageHalloweenworldFlowerJoint;

    /// <summary>
    /// Idle until the level's services are ready, then Normal.
    /// </summary>
    private State _currentState = State.Idle;

    /// <summary>
    /// The buttons a foldout shows, and the buttons the open foldout covers.
    /// </summary>
    public GameObject foldoutButtons;
    public GameObject buttonsUnderFoldout;
    private GameObject _messageBox;
    private GameInputController _gameInputController;
    private BridgeController _bridgeController;
    private JointMover _jointMover;

    private bool _showControls;

    /// <summary>
    /// Whether the controls screen is shown.
    /// </summary>
    public bool showControls
    {
        get { return _showControls; }
        set
        {
            if (_showControls == value) return;
            _showControls = value;
            SetChanged();
        }
    }

    public State currentState
    {
        get { return _currentState; }
        private set
        {
            if (_currentState == value) return;
            if (_currentState == State.Simulate) _bridgeController.StopSimulation();
            _currentState = value;
            if (value == State.Simulate) _bridgeController.StartSimulation();
            SetChanged();
        }
    }

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(base.AwakeEx(),
            GetService(out _gameInputController),
            GetService(out _bridgeController),
            GetService(out _jointMover));
        currentState = State.Normal;
    }

    private void Update()
    {
        if (!IsInitialized() || (currentState != State.Normal && currentState != State.Tutorial)) return;

        var pointer = (Vector2)Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            var position = CursorPositionSnapper.instance.snappedCursorPosition_PS;
            if (_bridgeController.IsJointAtPos(position, null) && _gameInputController.PrepareStartBuildingElement(position))
            {
                _gameInputController.StartBuildingElement(position);
            }
        }
        else if (Input.GetMouseButtonUp(0) && _gameInputController.IsPlacingElementInBuildMode())
        {
            Vector2 lastBuiltJointPosition;
            _gameInputController.EndBuildingElement(out lastBuiltJointPosition);
        }
        else if (_gameInputController.IsPlacingElementInBuildMode())
        {
            _gameInputController.UpdateElementEndPoint(pointer);
        }

        if (Input.GetMouseButtonDown(1))
        {
            _gameInputController.RemoveElement(pointer);
        }
    }

    /// <summary>
    /// The level's hints are checked after each update, with the profile of the level.
    /// </summary>
    private void LateUpdate()
    {
        if (!IsInitialized()) return;

        var levelProfile = PlayerProfile.instance.GetCurrentLevelProfile();
        if (levelProfile != null)
        {
            LateUpdateTutorials.CheckTutorials(levelProfile);
        }
    }

    public void SetCurrentBuildType(BridgeLinkType type)
    {
        _gameInputController.SetCurrentBuildType(type);
    }

    public void UndoLastConstructionStep()
    {
        UndoStack.instance.PerformLastStep();
    }

    /// <summary>
    /// Removes every link the player built, so only the level's own joints stay, and forgets the
    /// steps to undo.
    /// </summary>
    public void ResetEdit()
    {
        _bridgeController.RemoveAllLinks();
        UndoStack.instance.ClearCurrentStack();
        _bridgeController.FireBridgeChangedEvent();
    }

    public void SetSimulateState()
    {
        currentState = State.Simulate;
    }

    /// <summary>
    /// Back to building.
    /// </summary>
    public void SetNormalState()
    {
        currentState = State.Normal;
    }

    public void SetTutorialState()
    {
        currentState = State.Tutorial;
    }

    public void SetSaveState()
    {
        currentState = State.Save;
    }

    public void SetLoadState()
    {
        currentState = State.Load;
    }

    /// <summary>
    /// The bridge, as built, is kept in the level's autosave for the next visit.
    /// </summary>
    public void ReturnToRegionScreen()
    {
        SetNormalState();
        SavegameController.Instance.CreateAutosave(RegionLoader.Instance.currentRegion, LevelLoader.Instance.currentLevel);
        RegionLoader.Instance.LoadCurrentRegion();
    }

    /// <summary>
    /// An open foldout closes on the platforms where foldouts hide.
    /// </summary>
    public void HideFoldouts()
    {
        if (!GameInputController.IsPlatformWhereFoldoutsHide() || foldoutButtons == null || !foldoutButtons.activeSelf) return;
        foldoutButtons.SetActive(false);
        if (buttonsUnderFoldout != null) buttonsUnderFoldout.SetActive(true);
    }

    public void OnToggleFoldoutButtons()
    {
        if (foldoutButtons != null) foldoutButtons.SetActive(!foldoutButtons.activeSelf);
    }

    public void OnToggleButtonsUnderFoldout()
    {
        if (buttonsUnderFoldout != null) buttonsUnderFoldout.SetActive(!buttonsUnderFoldout.activeSelf);
    }

    /// <summary>
    /// Shows a message box made from its prefab, in place of the one shown before.
    /// </summary>
    public void ShowMessageBox(GameObject messageBoxPrefab)
    {
        if (_messageBox != null)
        {
            Destroy(_messageBox);
        }
        _messageBox = Instantiate(messageBoxPrefab, transform);
        _messageBox.SetActive(true);
    }

    public void ShowCheckpointMissedMessageBox()
    {
        ShowMessageBox(messageCheckpointMissed);
    }

    public void ShowWinterworldCheckpointMissedMessageBox()
    {
        ShowMessageBox(messageWinterworldCheckpointMissed);
    }

    public void ShowEasterworldCheckpointMissedMessageBox()
    {
        ShowMessageBox(messageEasterworldCheckpointMissed);
    }

    public void ShowHalloweenworldCheckpointMissedMessageBox()
    {
        ShowMessageBox(messageHalloweenworldCheckpointMissed);
    }

    public void ShowJuggernautMessageBox()
    {
        ShowMessageBox(messageJuggernaut);
    }

    public void ShowFineGridMessageBox()
    {
        ShowMessageBox(messageFineGrid);
    }

    public void ShowFineGridMessageBox2()
    {
        ShowMessageBox(messageFineGrid2);
    }

    public void ShowSlopeMessageBox()
    {
        ShowMessageBox(messageSlope);
    }

    public void ShowCheckpointMessageBox()
    {
        ShowMessageBox(messageCheckpoint);
    }

    public void ShowCrazyLevelMessageBox()
    {
        ShowMessageBox(messageCrazyLevel);
    }

    public void ShowHintMessageBox()
    {
        ShowMessageBox(messageHint);
    }

    public void ShowWinterworldSlopeMessageBox()
    {
        ShowMessageBox(messageWinterworldSlope);
    }

    public void ShowWinterworldCheckpointMessageBox()
    {
        ShowMessageBox(messageWinterworldCheckpoint);
    }

    public void ShowEasterworldSlopeMessageBox()
    {
        ShowMessageBox(messageEasterworldSlope);
    }

    public void ShowEasterworldCheckpointMessageBox()
    {
        ShowMessageBox(messageEasterworldCheckpoint);
    }

    public void ShowEasterworldFlowerJointMessageBox()
    {
        ShowMessageBox(messageEasterworldFlowerJoint);
    }

    public void ShowHalloweenworldSlopeMessageBox()
    {
        ShowMessageBox(messageHalloweenworldSlope);
    }

    public void ShowHalloweenworldCheckpointMessageBox()
    {
        ShowMessageBox(messageHalloweenworldCheckpoint);
    }

    public void ShowHalloweenworldFlowerJointMessageBox()
    {
        ShowMessageBox(messageHalloweenworldFlowerJoint);
    }

    /// <summary>
    /// The message shown is closed.
    /// </summary>
    public void HideMessageBox()
    {
        if (_messageBox != null)
        {
            Destroy(_messageBox);
            _messageBox = null;
        }
    }

    public bool IsShowingMessage()
    {
        return _messageBox != null && _messageBox.activeSelf;
    }

    /// <summary>
    /// Building, with no tutorial, simulation or savegame menu in the way.
    /// </summary>
    public bool IsInEditState()
    {
        return currentState == State.Normal;
    }

    /// <summary>
    /// Undos are not counted.
    /// </summary>
    public void ResetUndoCount()
    {
    }

    public bool IsJointMoverInControl()
    {
        return _jointMover != null && _jointMover.isInControl;
    }

    public bool CanPanAndPinchZoom()
    {
        return !IsJointMoverInControl();
    }

    /// <summary>
    /// The pointer's position for moving a joint; no offset is applied, so it is where the
    /// pointer is.
    /// </summary>
    public Vector2 PointerPositionWithOffset(Vector2 screenPosition)
    {
        return screenPosition;
    }
}
