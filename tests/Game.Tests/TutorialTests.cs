/*
 * Drives the game through text commands such as "press" and "frames" and checks the scene by
 * finding objects by name. It covers the first level's tutorial steps, the toolbar tooltip, and
 * the fine grid and checkpoint hint messages. The tests in LevelTest classes expect the first
 * level to be open with its tutorial at step 0, as their first assertions show. Persistence is
 * checked by quitting, resetting the host on the same DataPath and reopening a level, so only
 * saved profile state carries over.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The first level's tutorial, the level's hint messages and the toolbar's tooltips, from the
/// Player's scenes.
/// </summary>
public class TutorialTests : LevelTest
{
    /// <summary>
    /// Looked up on every read, so it still finds the handler after a level is reloaded.
    /// </summary>
    internal static TutorialButtonHandler Tutorial
    {
        get { return Object.FindObjectOfType<TutorialButtonHandler>(); }
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so a hidden undo button counts as not shown.
    /// </summary>
    private static bool IsUndoShown
    {
        get { return GameObject.Find("UndoButton") != null; }
    }

    /// <summary>
    /// The two frames let the press be handled and the scene update before the caller asserts. The
    /// hint message and rule tests also use this.
    /// </summary>
    internal static void Press(string button)
    {
        Run("press " + button);
        Run("frames 2");
    }

    [Fact]
    public void OpeningTheFirstLevelTheFirstTimeRunsItsTutorialOnce()
    {
        Assert.Equal(Ingame.State.Tutorial, Ingame.instance.currentState);
        Assert.NotNull(GameObject.Find("TutorialStep0"));
        // Undo is shown only on step 1, not on steps 0 and 2.
        Assert.False(IsUndoShown);
        Press("NextButton");
        Assert.NotNull(GameObject.Find("TutorialStep1"));
        Assert.True(IsUndoShown);
        Press("NextButton");
        Assert.NotNull(GameObject.Find("TutorialStep2"));
        Assert.NotNull(GameObject.Find("tutorial_build"));
        Assert.False(IsUndoShown);

        // Step 2 waits for this build drag; it removes the tutorial_build marker and moves on to
        // step 3.
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Assert.Null(GameObject.Find("tutorial_build"));
        Assert.NotNull(GameObject.Find("TutorialStep3"));
        Press("NextButton");
        Assert.Equal(Ingame.State.Normal, Ingame.instance.currentState);
        Assert.Null(Tutorial.current);

        // Restarts on the same data path, so the tutorial must not run again on the second launch.
        Launcher.Run("quit");
        Host.Reset(DataPath);
        Launcher.Start(Scenes.FirstLevel);
        // Thirty frames give the level time to load before its state is read.
        Host.Frames(30);
        Assert.Equal(Ingame.State.Normal, Ingame.instance.currentState);
        Assert.Null(GameObject.Find("TutorialStep0"));
    }

    [Fact]
    public void RestingThePointerOnAToolbarButtonShowsItsTooltipUntilItMovesAway()
    {
        // The button lives in GUI space, so its position goes through the GUI camera to get the
        // screen point the mouse command takes.
        var guiCamera = GameObject.FindWithTag("GUICamera").GetComponent<Camera>();
        var button = guiCamera.WorldToScreenPoint(GameObject.Find("WoodButton").transform.position);
        var label = Object.FindObjectOfType<BridgeTooltip>().GetComponentInChildren<tk2dTextMesh>();

        // InvariantCulture keeps a period as the decimal mark in the coordinates on any locale.
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", button.x, button.y));
        // After 10 frames the tooltip is still hidden; after 40 frames it shows, so its delay lies
        // between the two.
        Run("frames 10");
        Assert.False(label.GetComponent<Renderer>().enabled);
        Run("frames 30");
        Assert.True(label.GetComponent<Renderer>().enabled);
        Assert.Equal("Wood: cheap and light", label.text);
        Assert.Equal(TextAnchor.LowerLeft, label.anchor);

        // Leaving the button hides the label and clears its text.
        MouseAt(new Vector2(0, 3));
        Assert.False(label.GetComponent<Renderer>().enabled);
        Assert.Equal("", label.text);
    }

    [Fact]
    public void ATutorialLabelWithAnAdditionalLineBreakShowsWithoutIt()
    {
        var text = GameObject.Find("TutorialStep0").transform.Find("Text").GetComponent<tk2dTextMesh>();
        Assert.Equal("Welcome! Build a bridge that carries the cars across the gap.", text.text);

        // A trailing break is dropped within a frame. With two breaks, only one goes:
        // "Welcome!\n\n" becomes "Welcome!\n".
        text.text = "Welcome!\n";
        Run("frames 1");
        Assert.Equal("Welcome!", text.text);
        text.text = "Welcome!\n\n";
        Run("frames 1");
        Assert.Equal("Welcome!\n", text.text);
    }
}

public class HintMessageTests : WorldTest
{
    /// <summary>
    /// Thirty frames let the level load and queue its messages.
    /// </summary>
    private static void Open(string level)
    {
        Launcher.Start(level);
        Host.Frames(30);
    }

    /// <summary>
    /// Instantiate appends "(Clone)" to a copy's name, so a shown message is found by its prefab
    /// name plus that suffix.
    /// </summary>
    private static bool IsShown(string message)
    {
        return GameObject.Find(message + "(Clone)") != null;
    }

    [Fact]
    public void TheFineGridMessageShowsOnceAndNotAgainAfterItWasDismissed()
    {
        Open(Scenes.FineGridLevel);
        Assert.True(IsShown("MessageFineGrid"));
        // The profile flag is already set while the message is showing, before it is dismissed.
        Assert.True(PlayerProfile.instance.IsFineGridTutorialPassed);
        TutorialTests.Press("OKButton");
        Assert.False(IsShown("MessageFineGrid"));
        // Messages come one at a time; the checkpoint message follows once the fine grid one is
        // closed.
        Assert.True(IsShown("MessageCheckpoint"));
        TutorialTests.Press("OKButton");
        Assert.False(Ingame.instance.IsShowingMessage());

        Launcher.Run("quit");
        Host.Reset(DataPath);
        Open(Scenes.FineGridLevel);
        Assert.False(Ingame.instance.IsShowingMessage());
    }

    [Fact]
    public void TheFineGridMessageBelongsToTheLevelsFromRegion1Level1OnTheCheckpointMessageToLevelsWithCheckpoints()
    {
        Open(Scenes.SecondLevel);
        Assert.False(IsShown("MessageFineGrid"));
        // This level shows the checkpoint message but not the fine grid one, and sets only the
        // matching flag.
        Assert.False(PlayerProfile.instance.IsFineGridTutorialPassed);
        Assert.True(IsShown("MessageCheckpoint"));
        Assert.True(PlayerProfile.instance.IsCheckpointTutorialPassed);
    }

    [Fact]
    public void MessagesWaitForTheEditStateAndTheTutorial()
    {
        Open(Scenes.FineGridLevel);
        TutorialTests.Press("OKButton");
        Assert.True(IsShown("MessageCheckpoint"));
        // The flag is cleared here so the checkpoint message is due again.
        Ingame.instance.HideMessageBox();
        PlayerProfile.instance.IsCheckpointTutorialPassed = false;
        LevelTest.Run("press SimulateButton");
        LevelTest.Run("frames 3");
        // While simulating, the due message stays queued.
        Assert.False(Ingame.instance.IsShowingMessage());
        LevelTest.Run("press EditButton");
        LevelTest.Run("frames 3");
        // It shows once the level is back in the edit state.
        Assert.True(IsShown("MessageCheckpoint"));

        Launcher.Run("quit");
        Host.Reset(DataPath);
        Open(Scenes.FirstLevel);
        // The first level's tutorial is running, so no message shows.
        Assert.False(Ingame.instance.IsShowingMessage());
    }
}

public class TutorialRuleTests : LevelTest
{
    [Fact]
    public void AStepWithACustomActionWaitsForItsConfirmationOnly()
    {
        // Dragging on step 1 does not advance it; only Next does.
        TutorialTests.Press("NextButton");
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Assert.NotNull(GameObject.Find("TutorialStep1"));
        TutorialTests.Press("NextButton");
        Assert.True(BuildTutorial.Instance.isInProgress);
        TutorialTests.Press("NextButton");
        Assert.NotNull(GameObject.Find("TutorialStep2"));

        // Finishing the build ends BuildTutorial and advances to step 3. A second drag advances no
        // further.
        Drag(new Vector2(-2, 3), new Vector2(0, 3));
        Assert.False(BuildTutorial.Instance.isInProgress);
        Assert.NotNull(GameObject.Find("TutorialStep3"));
        Drag(new Vector2(0, 3), new Vector2(2, 3));
        Assert.NotNull(GameObject.Find("TutorialStep3"));
    }

    [Fact]
    public void TheTutorialEndsInItsNextModeWhichIsThenNormalAgain()
    {
        TutorialTests.Press("NextButton");
        TutorialTests.Press("NextButton");
        // Confirms step 2 directly, in place of the build drag.
        TutorialTests.Tutorial.ConfirmTutorialStep();
        Run("frames 1");
        // The last Next enters this mode. The handler then resets nextMode to Normal and marks
        // level (0, 0) as having passed its tutorial.
        TutorialTests.Tutorial.nextMode = TutorialButtonHandler.Mode.Simulate;
        TutorialTests.Press("NextButton");

        Assert.Equal(Ingame.State.Simulate, Ingame.instance.currentState);
        Assert.Equal(TutorialButtonHandler.Mode.Normal, TutorialTests.Tutorial.nextMode);
        Assert.True(PlayerProfile.instance.GetLevelProfile(0, 0).hasPassedTutorial);
    }
}
