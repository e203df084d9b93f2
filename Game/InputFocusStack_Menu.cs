/*
 * Lets a controller move a selection between menu buttons and press it. Buttons register
 * themselves, and while this focuser has focus, Rewired handlers press the selected button on
 * Submit and add digital or analog direction events into navigationInput. Once per frame,
 * LateUpdate drops a selection that can no longer be pressed and picks a first button if none is
 * selected. It then steps the selection to the best button in the summed direction. The selection
 * is stored in the SelectedRewiredButtonBinding service rather than in a field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TordeRel;
using UnityEngine;

public partial class InputFocusStack_Menu : InputFocusStack_Base
{
    /// <summary>
    /// Tag searched first when resolving cam, the camera that projects button positions to screen
    /// space for navigation.
    /// </summary>
    public string preferredCameraTag = "GUICamera";
    public Camera _cam = null;

    public bool autoSearchButton { get; set; } = true;

    private List<ScreenPosButton> registeredButtons = new List<ScreenPosButton>();

    private Rewired.Player player;
    private SelectedRewiredButtonBinding currentButtonBinding;

    /// <summary>
    /// Resolves lazily in this order: the tagged camera, then Camera.main, then the first of
    /// Camera.allCameras. Once found, the camera is cached in _cam.
    /// </summary>
    public Camera cam
    {
        get
        {
            if(_cam == null && !string.IsNullOrEmpty(preferredCameraTag))
            {
                var camGO = GameObject.FindGameObjectWithTag(preferredCameraTag);
                if(camGO != null) _cam = camGO.GetComponent<Camera>();
            }
            if (_cam == null)
            {
                _cam = Camera.main;
            }
            if(_cam == null)
            {
                _cam = Camera.allCameras[0];
            }
            return _cam;
        }
    }

    private Vector2 navigationInput { get; set;}

    /// <summary>
    /// Set after a successful step and kept while direction input continues. A held stick fires
    /// AxisActive every frame, so it moves the selection one button until released. A frame without
    /// input clears the flag.
    /// </summary>
    private bool stepped { get; set; }

    /// <summary>
    /// Set by the button handlers so TryNavigateButton widens its search; cleared after each
    /// processed frame.
    /// </summary>
    private bool digitalNavigationInput { get; set; }

    /// <summary>
    /// The setter writes straight into the binding and calls SetChanged only when the button
    /// differs.
    /// </summary>
    public RewiredButton currentButton
    {
        get
        {
            return currentButtonBinding.Data;
        }
        private set
        {
            if (value == currentButton) return;
            currentButtonBinding.SetImmediate(value);
            SetChanged();
        }
    }

    protected override IEnumerable AwakeEx()
    {
        yield return InitializationBehaviour.WaitAll(
            base.AwakeEx(),
            GetService(out currentButtonBinding, null, false, true, false)
        );
        player = Rewired.ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Selects a first button if none is held, regardless of autoSearchButton, then subscribes the
    /// handlers. OnUnFocus removes them, so only the focused menu reacts to input.
    /// </summary>
    protected override void OnFocus()
    {
        if (currentButton == null)
        {
            FindFirstButton();
        }

        player.AddInputEventDelegate(Submit, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Submit");

        player.AddInputEventDelegate(Navigation_Up, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Up");
        player.AddInputEventDelegate(Navigation_Down, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Down");
        player.AddInputEventDelegate(Navigation_Left, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Left");
        player.AddInputEventDelegate(Navigation_Right, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Right");
        player.AddInputEventDelegate(Navigation_Analog_X, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, "Horizontal");
        player.AddInputEventDelegate(Navigation_Analog_Y, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, "Vertical");
    }

    /// <summary>
    /// A selection that can still be pressed is kept, so regaining focus restores it; an
    /// unpressable one is dropped.
    /// </summary>
    protected override void OnUnFocus()
    {
        if (currentButton != null)
        {
            if (currentButton.CanBePressed == false)
            {
                currentButton = null;
            }
        }

        player.RemoveInputEventDelegate(Submit, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Submit");

        player.RemoveInputEventDelegate(Navigation_Up, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Up");
        player.RemoveInputEventDelegate(Navigation_Down, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Down");
        player.RemoveInputEventDelegate(Navigation_Left, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Left");
        player.RemoveInputEventDelegate(Navigation_Right, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Right");
        player.RemoveInputEventDelegate(Navigation_Analog_X, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, "Horizontal");
        player.RemoveInputEventDelegate(Navigation_Analog_Y, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.AxisActive, "Vertical");
    }

    /// <summary>
    /// Registering the same button twice is ignored.
    /// </summary>
    public void RegisterButton(RewiredButton button)
    {
        if (registeredButtons.IndexOf(x => x.button == button) != -1) return;
        var screenPosButton = new ScreenPosButton(button);
        registeredButtons.Add(screenPosButton);
    }

    /// <summary>
    /// Removing the selected button also clears the selection, so it never points at an
    /// unregistered entry.
    /// </summary>
    public void UnRegisterButton(RewiredButton button)
    {
        var i = registeredButtons.IndexOf(x => x.button == button);
        if (i == -1) return;
        registeredButtons.RemoveAt(i);
        if (currentButton == button)
        {
            currentButton = null;
        }
    }

    private void Submit(Rewired.InputActionEventData data)
    {
        if (currentButton != null && currentButton.CanBePressed)
        {
            currentButton.PressExt();
        }
    }

    /// <summary>
    /// Analog axes add their raw value, so both axes active in one frame combine into a diagonal.
    /// </summary>
    private void Navigation_Analog_Y(Rewired.InputActionEventData data)
    {
        NavigationInput(new Vector2(0, data.GetAxis()));
    }

    private void Navigation_Analog_X(Rewired.InputActionEventData data)
    {
        NavigationInput(new Vector2(data.GetAxis(), 0));
    }

    private void Navigation_Up(Rewired.InputActionEventData data)
    {
        digitalNavigationInput = true;
        NavigationInput(new Vector2(0, 1));
    }

    private void Navigation_Down(Rewired.InputActionEventData data)
    {
        digitalNavigationInput = true;
        NavigationInput(new Vector2(0, -1));
    }

    private void Navigation_Left(Rewired.InputActionEventData data)
    {
        digitalNavigationInput = true;
        NavigationInput(new Vector2(-1, 0));
    }

    private void Navigation_Right(Rewired.InputActionEventData data)
    {
        digitalNavigationInput = true;
        NavigationInput(new Vector2(1, 0));
    }

    /// <summary>
    /// Events add up over the frame; while unfocused, the sum is reset instead of growing.
    /// </summary>
    private void NavigationInput(Vector2 direction)
    {
        navigationInput = HasFocus ? navigationInput + direction : Vector2.zero;
    }

    /// <summary>
    /// Runs after the Update-loop input handlers, so navigationInput holds the whole frame's
    /// events.
    /// </summary>
    void LateUpdate()
    {
        if (HasFocus == false || registeredButtons.Count == 0) return;
        if (currentButton != null)
        {
            if (currentButton.CanBePressed == false)
            {
                currentButton = null;
            }
        }
        if (autoSearchButton && currentButton == null)
        {
            FindFirstButton();
        }
        if (currentButton == null || navigationInput == Vector2.zero)
        {
            stepped = false;
            return;
        }
        // Normalizing makes stick strength irrelevant for the dot test: (0.3,0.3) and (1,1) both
        // become about (0.707,0.707).
        navigationInput = navigationInput.normalized;
        if (!stepped)
        {
            stepped = TryNavigateButton(navigationInput);
        }
        // Cleared even when no step was taken, so each frame counts only its own events.
        navigationInput = Vector2.zero;
        digitalNavigationInput = false;
    }

    private void FindFirstButton()
    {
        if (registeredButtons.Count == 0) return;
        // Takes the highest priority among pressable buttons with priority 0 or above. Equal
        // priorities keep registration order because OrderByDescending is stable.
        var firstButton = registeredButtons.Where(x => x.button.CanBePressed && !(x.button.priority < 0)).OrderByDescending(x => x.button.priority).FirstOrDefault();
        // With no match, FirstOrDefault gives a default struct whose button is null.
        if (firstButton.button == null) return;
        currentButton = firstButton.button;
    }

    private bool TryNavigateButton(Vector2 navigationInput)
    {
        ScreenPosButton newButton = default(ScreenPosButton);

        float bestDist = float.PositiveInfinity;
        var bestRequiredDot = 0f;
        var currPos = registeredButtons.First(x => x.button == currentButton).ScreenPos;
        // Digital presses get four passes, each lowering the dot threshold by a further 0.05, so a
        // button slightly off-axis is still reached. The first pass with any hit ends the search.
        var passes = digitalNavigationInput ? 4 : 1;
        for (int pass = 0; pass < passes; pass++)
        {
            for (int i = 0; i < registeredButtons.Count; i++)
            {
                var otherButton = registeredButtons[i];
                if (otherButton.button == currentButton || !otherButton.button.CanBePressed) continue;
                // Distance is measured in screen widths, so it does not depend on resolution.
                var distance = Vector2.Distance(otherButton.ScreenPos,currPos) / Screen.width;
                var dot = Vector2.Dot(navigationInput, (otherButton.ScreenPos-currPos).normalized);
                // The allowed angle narrows with distance: requiredDot is 0.75 up to 0.2 screen
                // widths, 0.95 from 0.5, and linear in between. The score is distance times (1 -
                // requiredDot/3). Example: current at (500,500) on a 1000 px wide screen,
                // candidate at (700,500), input (1,0) give distance 0.2, dot 1, requiredDot 0.75
                // and score 0.15. Because bestDist starts infinite, the first candidate that
                // passes the angle test always wins.
                var requiredDot = Mathf.Lerp(.75f, .95f, Mathf.InverseLerp(0.2f, .5f, distance));
                if (dot > requiredDot - pass * 0.05f && distance * (1f - requiredDot / 3f) < bestDist * (1f - bestRequiredDot / 3f))
                {
                    bestDist = distance;
                    bestRequiredDot = requiredDot;
                    newButton = otherButton;
                }
            }
            if (newButton.button != null) break;
        }

        if (newButton.button == null) return false;

        currentButton = newButton.button;
        return true;
    }

    /// <summary>
    /// Pairs a button with its screen position. The position is recomputed on every read from the
    /// button's world position through its own focuser's camera, so moving buttons are tracked.
    /// </summary>
    private struct ScreenPosButton
    {
        public RewiredButton button;

        private Vector2 _screenPos;
        private bool _init;

        public Vector2 ScreenPos
        {
            get
            {
                return button.inputFocuser.cam.WorldToScreenPoint(button.position);
            }
        }

        public ScreenPosButton(RewiredButton button) {
            this.button = button;
            _screenPos = Vector2.zero;
            _init = false;
        }
    }
}
