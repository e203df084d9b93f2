using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TordeRel;
using TordeRel.CheatGui;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnitySendLog;
using Xunit;
using Assert = Xunit.Assert;

/// <summary>
/// The developer tools: the cheat GUI, the FPS display, the log tool and the debug screens, each
/// through the Player; then what the cheat state allows and what the log client sends.
/// </summary>
public class CheatTests : WorldTest
{
    private static void Start(string scene = null, bool allowCheatGui = false)
    {
        // A developer's build where it is asked for, as its start sets it.
        Environment.SetEnvironmentVariable(Scenes.DeveloperBuild, allowCheatGui ? "1" : null);
        Launcher.Start(scene);
        Host.Frames(30);
    }

    /// <summary>
    /// Presses the immediate-mode button with that label, which the GUI draws.
    /// </summary>
    private static void PressGUI(string label, int frames = 2)
    {
        Assert.Contains(label, Host.DrawGUI());
        LevelTest.Run("press " + label);
        LevelTest.Run("frames " + frames);
    }

    private static void Press(string button, int frames = 10)
    {
        Assert.NotNull(GameObject.Find(button));
        LevelTest.Run("press " + button);
        LevelTest.Run("frames " + frames);
    }

    private static void CtrlL()
    {
        LevelTest.Run("key LeftControl down");
        LevelTest.Run("key L down");
        LevelTest.Run("frames 1");
        LevelTest.Run("key L up");
        LevelTest.Run("key LeftControl up");
        LevelTest.Run("frames 1");
    }

    /// <summary>
    /// The cheat switches that pass the game's purchase and lock checks, and the checks.
    /// </summary>
    private static void AssertNoPurchaseIsPassed()
    {
        var cheat = Cheat.Instance;
        Assert.False(cheat.unlockAllGameFeatures || cheat.unlockAllRegions || cheat.unlockAllLevels ||
                     cheat.unlockDlc1 || cheat.unlockDlc2Trains || cheat.unlockJuggernaut ||
                     cheat.unlockTruckHints || cheat.unlockJuggernautHints);
        Assert.Equal(Cheat.State.Auto, cheat.winterworld);
        Assert.Equal(Cheat.State.Auto, cheat.easterworld);
        Assert.Equal(Cheat.State.Auto, cheat.halloweenworld);
        Assert.False(Dlc1.Instance.IsAcquired());
        Assert.False(Dlc2Trains.Instance.IsAcquired());
        Assert.False(InAppStoreManager.freeBuildModeUnlocked);
    }

    [Fact]
    public void TheCheatGuiOpensWhereCheatAllowsItAndItsButtonsDoWhatTheirCodeSays()
    {
        Start(allowCheatGui: true);
        Assert.Empty(Host.DrawGUI());
        Assert.Null(GameObject.Find("CheatGuiOpen"));
        Press("CheatButton", 2);
        Assert.True(CheatGui.Instance.enabled);
        Assert.NotNull(GameObject.Find("CheatGuiOpen"));

        var drawn = Host.DrawGUI();
        Assert.Contains("isCloudGuiVisible: False", drawn);
        Assert.Contains("lastPointerType: MOUSE", drawn);
        Assert.Contains("Registered Input Focuser (1)", drawn);
        Assert.DoesNotContain("PlayButton", drawn);
        PressGUI("Show/Hide registered Buttons");
        Assert.Contains("PlayButton", Host.DrawGUI());
        PressGUI("ToggleCloudGuiVisibility");
        Assert.Contains("isCloudGuiVisible: True", Host.DrawGUI());
        Assert.False(Cheat.Instance.isGuiVisible);
        PressGUI("ToggleGuiVisibility");
        Assert.True(Cheat.Instance.isGuiVisible);
        AssertNoPurchaseIsPassed();
    }

    [Fact]
    public void TheFpsDisplayFollowsTheFrameTime()
    {
        Start(allowCheatGui: true);
        Press("CheatButton", 2);
        PressGUI("ToggleGuiVisibility");
        foreach (var frameTime in new[] { 1f / 60f, 1f / 20f })
        {
            Host.Frames(30, frameTime);
            Assert.Contains(string.Format("{0:0.0} FPS", 1f / Time.smoothDeltaTime), Host.DrawGUI());
            Assert.Equal(1f / Time.smoothDeltaTime, DisplayFPS.Instance.lastFPS);
        }
    }

    [Fact]
    public void TheLogToolShowsTheLogAndSendsItToTheServer()
    {
        Start();
        Assert.Empty(Host.DrawGUI());
        CtrlL();
        Assert.Equal(new[] { "Show Log", "Server Passwort", "Response", "Send Now", "Close" }, Host.DrawGUI());
        PressGUI("Show Log");
        var drawn = Host.DrawGUI();
        Assert.Contains("Current Log", drawn);
        Assert.Contains("[BridgeConstructorApplication] Starting Application Program 1.0", drawn);

        PressGUI("Send");
        PressGUI("Send Now");
        Assert.Contains("Success!", Host.DrawGUI());
        var server = UnitySendLog.UnitySendLog.Instance.GetComponent<LogServerHost>().server;
        var log = server.Received().Single();
        Assert.Equal("Program", log.applicationName);
        Assert.Contains("[BridgeConstructorApplication] Starting Application Program 1.0\n", log.text);

        // Closed and opened again, it sends to a port where nothing listens.
        PressGUI("Close");
        Assert.Empty(Host.DrawGUI());
        UnitySendLog.UnitySendLog.Instance._port = ClosedPort().ToString();
        CtrlL();
        PressGUI("Send Now");
        Assert.Contains(Host.DrawGUI(), text => text.StartsWith("Failed:\n"));
        Assert.Single(server.Received());
    }

    [Fact]
    public void TheDebugButtonsAndTheWorldMapsDebugPanelRunTheirButtons()
    {
        Start(Scenes.DebugScreen);
        LevelTest.Run("mouse 827 360");
        LevelTest.Run("frames 3");
        LevelTest.Run("down 0");
        LevelTest.Run("frames 2");
        LevelTest.Run("up 0");
        LevelTest.Run("frames 2");
        LevelTest.Run("mouse 100 100");
        LevelTest.Run("frames 3");
        Assert.Equal(new[] { "Button 'DebugButton' entered", "Button 'DebugButton' pressed", "Button 'DebugButton' exited" },
            Host.Log.Where(line => line.StartsWith("Button 'DebugButton'")).Distinct());
        PressGUI("LogError");
        Assert.Contains("Error: Flurry TestError", Host.Log);

        Host.Reset(DataPath);
        Start(allowCheatGui: true);
        Press("CheatButton", 2);
        PressGUI("ToggleGuiVisibility");
        Press("PlayButton");
        Press("OKButton", 3);
        PressGUI("Car accomplish all");
        Assert.True(PlayerProfile.instance.IsAccomplished(4, 7, false));
        PressGUI("Unaccomplish all");
        Assert.False(PlayerProfile.instance.IsAccomplished(0, 0, false));
        AssertNoPurchaseIsPassed();
    }

    private static int ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The Player's normal start is a released game's: Cheat does not allow the cheat GUI, so the
    /// cheat button, the FPS display and the world map's debug panel stay hidden, even with the
    /// GUI toggle set; the purchase checks stay as they are. A developer build allows the GUI
    /// and nothing else.
    /// </summary>
    [Fact]
    public void TheNormalStartAllowsNoCheatAndADeveloperBuildOnlyTheGui()
    {
        Start();
        Assert.False(Cheat.Instance.allowGui);
        Assert.Null(GameObject.Find("CheatButton"));
        Assert.NotNull(GameObject.Find("CheatGuiAllowed"));
        LevelTest.Run("press CheatButton");
        Assert.False(CheatGui.Instance.enabled);
        Cheat.Instance.showGui = true;
        Assert.False(Cheat.Instance.isGuiVisible);
        Press("PlayButton");
        Press("OKButton", 3);
        Assert.Empty(Host.DrawGUI());
        Assert.False(Host.PressGUIButton("Car accomplish all"));
        Assert.False(PlayerProfile.instance.IsAccomplished(0, 0, false));
        AssertNoPurchaseIsPassed();

        Host.Reset(DataPath);
        Start(allowCheatGui: true);
        Assert.True(Cheat.Instance.allowGui);
        Assert.False(Cheat.Instance.isGuiVisible);
        AssertNoPurchaseIsPassed();
    }

    /// <summary>
    /// The client sends the application name, the password and the log, one message a line, and
    /// keeps the server's reply; a failure keeps its message.
    /// </summary>
    [Fact]
    public void TheLogClientSendsNamePasswordAndLogAndKeepsTheReply()
    {
        Directory.CreateDirectory(DataPath);
        var logger = new UnitySendLogLogger(DataPath);
        Debug.Log("first");
        Debug.LogWarning("second");
        logger.UnregisterLogger();
        var client = new UnitySendLogConnectionClient();
        using (var server = new LogServer(TimeSpan.FromSeconds(30)))
        {
            client.SendLogString(logger, "127.0.0.1", server.Port.ToString(), "secret", "App");
            Assert.Equal("Received", client.GetResponse());
            var log = server.Received().Single();
            Assert.Equal("App", log.applicationName);
            Assert.Equal("secret", log.password);
            Assert.Equal("first\nWarning: second\n", log.text);
        }

        client.SendLogString(logger, "127.0.0.1", ClosedPort().ToString(), "secret", "App");
        Assert.NotEqual("Received", client.GetResponse());
        Assert.NotEmpty(client.GetResponse());
        client.SendLogString(logger, "127.0.0.1", "no port", "secret", "App");
        Assert.NotEqual("Received", client.GetResponse());
    }
}
