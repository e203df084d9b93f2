using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gamepad's part of the scenes: the input manager's actions, the menus' focus stacks with
/// their buttons, and what follows the pointer's kind.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The actions of the game's input manager, those of GameActions first, in its order.
    /// </summary>
    public static readonly string[] InputActions =
    {
        "MoveJoint", "CursorHorizontal", "CursorVertical", "Submit", "Cancel", "Up", "Down", "Left", "Right",
        "Horizontal", "Vertical", "ShowIngameMenu", "Start", "Zoom", "ScrollHorizontal", "ScrollVertical"
    };

    private static void BuildInputManager(GameObject application)
    {
        Rewired.ReInput.mapping.SetActions(InputActions);
        application.AddComponent<Rewired.InputManager>();
        application.AddComponent<RewiredControllerMapHandler>();
    }

    /// <summary>
    /// A focus stack over the menu's buttons, which the gamepad moves between, the first with
    /// the highest priority; the pointer's kind follows the input.
    /// </summary>
    private static InputFocusStack_Menu FocusStack(GameObject menu, params string[] buttons)
    {
        menu.AddComponent<SelectedRewiredButtonBinding>();
        var stack = menu.AddComponent<InputFocusStack_Menu>();
        // The buttons are seen with the menu's main camera.
        stack.preferredCameraTag = "MainCamera";
        for (int i = 0; i < buttons.Length; i++)
        {
            var button = menu.transform.Find(buttons[i]).gameObject;
            button.transform.localPosition = new Vector3(0, -i, 0);
            var rewiredButton = button.AddComponent<RewiredActionButton>();
            rewiredButton.buttonType = RewiredButton.ButtonType.Navigateable;
            rewiredButton.priority = buttons.Length - i;
            rewiredButton.additionalAllowedInputFocuserForAction = new List<string>();
        }
        return stack;
    }

    private static void PointerKind(GameObject gui)
    {
        if (gui.GetComponent<PointerTypeManager>() == null) gui.AddComponent<PointerTypeManager>();
        gui.AddComponent<RewiredPointerTypeSetter>();
    }
}
