using TordeRel;
using TordeRel.CheatGui;
using UnityEngine;

/// <summary>
/// The developer tools: the cheat switches, the cheat GUI, the FPS display and the log tool with
/// the log server it sends to, on the application object; the start menu's cheat button; the
/// debug screen and the in-app store's debug menu.
/// </summary>
public static partial class Scenes
{
    public const string DebugScreen = "DebugScreen";
    public const string InAppStoreDebugMenu = "InAppStoreDebugMenu";

    /// <summary>
    /// The environment variable that, set to 1, starts a developer's build, whose entry scene's
    /// Cheat has _allowGui set; a released game's has not. It allows the GUI and nothing else.
    /// </summary>
    public const string DeveloperBuild = "PROGRAM_DEVELOPER_BUILD";

    private static void BuildDeveloperTools(GameObject application)
    {
        SetSerialized(application.AddComponent<Cheat>(), "_allowGui", System.Environment.GetEnvironmentVariable(DeveloperBuild) == "1");
        // The cheat GUI is closed until the cheat button opens it.
        application.AddComponent<CheatGui>().enabled = false;
        application.AddComponent<DisplayFPS>();

        // The log goes to the log server stand-in on this machine.
        var server = application.AddComponent<LogServerHost>().server;
        var sendLog = application.AddComponent<UnitySendLog.UnitySendLog>();
        sendLog.ApplicationName = "Program";
        sendLog._serverIp = "127.0.0.1";
        sendLog._port = server.Port.ToString();
        sendLog.guiStyleLable = new GUIStyle();
    }

    /// <summary>
    /// The cheat button, shown while Cheat allows the GUI, and a mark shown while the cheat GUI is
    /// open.
    /// </summary>
    private static void CheatButton(GameObject menu)
    {
        var allowed = Child(menu, "CheatGuiAllowed");
        allowed.AddComponent<IsCheatGuiAllowedVisibility>();
        var button = Child(allowed, "CheatButton");
        button.AddComponent<UnityEngine.UI.Button>();
        button.AddComponent<CheatGuiButton>();
        var active = Child(menu, "CheatGuiActive");
        active.AddComponent<IsCheatGuiActiveVisibility>();
        Child(active, "CheatGuiOpen");
    }

    /// <summary>
    /// The in-app store's debug menu, whose immediate-mode buttons show while the cheat GUI is
    /// visible, with the cheat button that opens it.
    /// </summary>
    public static void BuildInAppStoreDebugMenu()
    {
        MenuCamera();
        var menu = new GameObject(InAppStoreDebugMenu);
        menu.AddComponent<global::InAppStoreDebugMenu>();
        CheatButton(menu);
    }

    /// <summary>
    /// The debug screen: a button under the debug button handler, out of the pointer's way at
    /// the start, and the Flurry error test.
    /// </summary>
    public static void BuildDebugScreen()
    {
        var screen = Menu<DebugButtonHandler>(DebugScreen, "DebugButton");
        screen.transform.Find("DebugButton").localPosition = new Vector3(3, 0, 0);
        screen.AddComponent<FlurryTestError>();
    }
}
