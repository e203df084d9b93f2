/*
 * Drives the start menu and the in-game menu with gamepad actions sent through LevelTest.Run as
 * console commands. It checks which button has focus, which pointer type was used last, whether
 * the controller glyph is shown and which scene becomes active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A gamepad's actions, fed as the Player's `action` command does.
/// </summary>
public class GamepadTests : WorldTest
{
    /// <summary>
    /// Each action is followed by two frames so focus and pointer state have settled before the
    /// next assertion.
    /// </summary>
    private static void Action(string action)
    {
        LevelTest.Run("action " + action);
        LevelTest.Run("frames 2");
    }

    private static string Focused
    {
        get { return Object.FindObjectOfType<SelectedRewiredButtonBinding>().Data.name; }
    }

    [Fact]
    public void TheGamepadMovesTheFocusOverTheStartMenuAndPressesTheFocusedButton()
    {
        Launcher.Start();
        Host.Frames(30);
        Assert.Equal("PlayButton", Focused);
        Assert.Null(GameObject.Find("Glyph"));

        Action("Down");
        Assert.Equal("CreditsButton", Focused);
        Assert.Equal(PointerTypeManager.PointerType.CONTROLLER, PointerTypeManager.instance.lastPointerType);
        Assert.NotNull(GameObject.Find("Glyph"));
        // A second Down keeps the focus on CreditsButton, so focus stops at the last button.
        Action("Down");
        Assert.Equal("CreditsButton", Focused);
        Action("Up");
        Assert.Equal("PlayButton", Focused);
        Action("Down");

        LevelTest.Run("mouse 10 10");
        LevelTest.Run("frames 2");
        Assert.Equal(PointerTypeManager.PointerType.MOUSE, PointerTypeManager.instance.lastPointerType);
        Assert.Null(GameObject.Find("Glyph"));

        // The focus was left on CreditsButton by the Down before the mouse moved, and Submit still
        // presses it after the mouse took over, loading Credits.
        Action("Submit");
        LevelTest.Run("frames 10");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheGamepadOpensAndClosesTheInGameMenusFocus()
    {
        Launcher.Start(Scenes.FirstLevel);
        Host.Frames(30);
        var menu = GameObject.Find("IngameMenu").GetComponent<InputFocusStack_Menu>();
        Assert.False(menu.enabled);

        Action("ShowIngameMenu");
        Assert.True(menu.enabled);
        Assert.True(menu.HasFocus);
        Action("Start");
        Assert.False(menu.enabled);
        Assert.False(menu.HasFocus);
    }
}
