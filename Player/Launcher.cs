using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part: the screen, the entry scene, the frame loop and the commands read
/// from standard input, one a line.
/// </summary>
public static class Launcher
{
    public const int ScreenWidth = 1280;
    public const int ScreenHeight = 720;

    /// <summary>
    /// Opens the entry scene, which goes on to firstScene (the game's own default when null), on
    /// a screen of width x height pixels.
    /// </summary>
    public static void Start(string firstScene = null, int width = ScreenWidth, int height = ScreenHeight)
    {
        Scenes.FirstScene = firstScene ?? Scenes.StartMenu;
        Host.SetScreenSize(width, height);
        // The pointer rests in the middle of the window.
        Host.SetMousePosition(width / 2, height / 2);
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Entry);
        Host.Frame();
        // The store has told what was bought: a region of a world that the world map would not
        // move to is not opened either.
        if (!Scenes.IsWorldOpen(Scenes.FirstScene))
        {
            Console.WriteLine("Not opening " + Scenes.FirstScene + ": its world is not open");
            UnityEngine.Object.FindObjectOfType<BridgeConstructorApplication>().firstScene = Scenes.StartMenu;
        }
    }

    /// <summary>
    /// Runs one command. False once the game has quit.
    /// </summary>
    public static bool Run(string line)
    {
        var scene = SceneManager.GetActiveScene().name;
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "frames":
                    Host.Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "mouse":
                    Host.SetMousePosition(float.Parse(words[1], CultureInfo.InvariantCulture),
                        float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "down":
                case "up":
                    Host.SetMouseButton(int.Parse(words[1], CultureInfo.InvariantCulture), words[0] == "down");
                    break;
                case "key":
                    Host.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), words[2] == "down");
                    break;
                case "action":
                    // As a gamepad would: the action of player 0, a button or an axis value.
                    Rewired.ReInput.players.GetPlayer(0).Feed(words[1],
                        words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : (float?)null);
                    break;
                case "press":
                    // The rest of the line: an immediate-mode button's label may hold spaces.
                    Press(string.Join(" ", words, 1, Math.Max(words.Length - 1, 1)));
                    break;
                case "gui":
                    // What a window shows of the immediate-mode GUI: the texts drawn once.
                    foreach (var text in Host.DrawGUI())
                    {
                        Console.WriteLine("[GUI] " + text);
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine("Bad command: " + line);
        }
        // What a window would show: the screen the game is on.
        if (SceneManager.GetActiveScene().name != scene)
        {
            Console.WriteLine("[Scene] " + SceneManager.GetActiveScene().name);
        }
        return !Host.IsQuitting;
    }

    /// <summary>
    /// Presses the GUI button on the active object of that name that is on the screen, as a click
    /// does (a UI button through the event system), or else the immediate-mode GUI button with
    /// that label.
    /// </summary>
    public static void Press(string name)
    {
        var go = OnScreen(name);
        if (go == null)
        {
            if (!Host.PressGUIButton(name))
            {
                Console.WriteLine("No button or GUI button named " + name + " on the screen");
            }
            return;
        }
        var uiButton = go.GetComponent<UnityEngine.UI.Button>();
        if (uiButton != null)
        {
            Host.Click(uiButton);
            return;
        }
        go.SendMessage("PressExt");
    }

    /// <summary>
    /// The active object of that name that a camera shows within the screen: a click reaches
    /// nothing else.
    /// </summary>
    private static GameObject OnScreen(string name)
    {
        foreach (var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (transform.name != name) continue;
            foreach (var camera in Camera.allCameras)
            {
                var point = camera.WorldToViewportPoint(transform.position);
                if (point.z > 0 && point.x >= 0 && point.x <= 1 && point.y >= 0 && point.y <= 1) return transform.gameObject;
            }
        }
        return null;
    }

    public static int Main(string[] args)
    {
        // A second argument, WIDTHxHEIGHT, is the screen's size.
        var size = args.Length > 1 ? args[1].Split('x') : new[] { ScreenWidth.ToString(), ScreenHeight.ToString() };
        Start(args.Length > 0 ? args[0] : null, int.Parse(size[0], CultureInfo.InvariantCulture), int.Parse(size[1], CultureInfo.InvariantCulture));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line)) return 0;
        }
        Application.Quit();
        return 0;
    }
}
