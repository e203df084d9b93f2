using System;
using UnityEngine;

/// <summary>
/// The menus' scenes: the start menu, the world map, the regions, the credits, the exit
/// confirmation and the demo splash, each with the objects and named buttons its handler looks up.
/// </summary>
public static partial class Scenes
{
    public const string WorldMap = "WorldMap";

    private static void RegisterMenus()
    {
        // The loading screens between scenes show nothing here.
        Host.RegisterScene("MenuLoadingScreen", () => { });
        Host.RegisterScene(LevelLoader.loadingScene, () => { });
        Host.RegisterScene(StartMenu, BuildStartMenu);
        Host.RegisterScene(WorldMap, BuildWorldMap);
        for (int region = 0; region < RegionLoader.regionCount; region++)
        {
            Host.RegisterScene(RegionLoader.GetRegionIdentifier(region), BuildRegion);
        }
        Host.RegisterScene("Credits", () => Menu<CreditsButtonHandler>("Credits", "BackButton", "URLButton"));
        Host.RegisterScene("ExitConfirmation", () => Menu<ExitConfirmationButtonHandler>("ExitConfirmation", "YesButton", "NoButton"));
        Host.RegisterScene("DemoSplashScreen", BuildDemoSplashScreen);
        RegisterStoreScenes();
    }

    /// <summary>
    /// False for the scene of a region, or of one of its levels, in a world that the world map does
    /// not move to: the DLC1 world not bought, a seasonal world out of its window.
    /// </summary>
    public static bool IsWorldOpen(string scene)
    {
        int region, level;
        Identifier.ExtractRegionAndLevel(scene, out region, out level);
        if (region < 0) return true;
        switch (PlayerProfile.GetWorldOfRegion(region))
        {
            case PersistentProfile.World.ClimberWorld: return TordeRel.Dlc1.Instance.IsAcquired();
            case PersistentProfile.World.WinterWorld: return TordeRel.Winterworld.Instance.IsWorldAvailable();
            case PersistentProfile.World.EasterWorld: return TordeRel.Easterworld.Instance.IsWorldAvailable();
            case PersistentProfile.World.HalloweenWorld: return TordeRel.Halloweenworld.Instance.IsWorldAvailable();
            default: return true;
        }
    }

    /// <summary>
    /// The camera the menu's buttons are seen with.
    /// </summary>
    private static void MenuCamera()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
    }

    private static GameObject Menu<T>(string name, params string[] buttons) where T : ButtonHandler
    {
        MenuCamera();
        var menu = new GameObject(name);
        menu.AddComponent<T>();
        foreach (var button in buttons)
        {
            Button(menu, button);
        }
        return menu;
    }

    public static void BuildStartMenu()
    {
        var menu = Menu<StartMenuButtonHandler>(StartMenu, "PlayButton", "CreditsButton", "ExitButton", "RestorePurchasesButton");
        menu.transform.Find("RestorePurchasesButton").gameObject.AddComponent<EnableRestorePurchasesButton>();
        FocusStack(menu, "PlayButton", "CreditsButton", "ExitButton");
        BuildUnlockCodeButton(menu);
        PointerKind(menu);
        // The gamepad's Start presses the play button, whose prompt shows it.
        var play = menu.transform.Find("PlayButton").GetComponent<RewiredActionButton>();
        play.action = "Start";
        play.buttonType |= RewiredButton.ButtonType.ListenOnAction;
        var prompt = Child(play.gameObject, "ControllerPrompt");
        prompt.AddComponent<ControllerShortcutVisibility>().checkInteractability = false;
        Child(prompt, "Glyph");
        var handler = menu.GetComponent<StartMenuButtonHandler>();
        handler.medievalCrossPromoUrl = "https://www.example.com/promo1";
        handler.playgroundCrossPromoUrl = "https://www.example.com/promo2";
        handler.stuntsCrossPromoUrl = "https://www.example.com/promo3";
        var crossPromo = Child(menu, "CrossPromo");
        crossPromo.AddComponent<DisableCrossPromo>();
        for (int i = 1; i <= 3; i++)
        {
            Button(crossPromo, "CrossPromoButton" + i);
        }
        BuildStartMenuSettings(menu);
        CheatButton(menu);
    }

    /// <summary>
    /// The world map: a place for each world, with its regions' buttons, under both movement
    /// hooks; the world buttons, the global score, the back button and the message boxes.
    /// </summary>
    public static void BuildWorldMap()
    {
        MenuCamera();
        var map = new GameObject(WorldMap);
        var worldHook = Child(map, "WorldMovementHook");
        var nameHook = Child(map, "WorldNameMovementHook");
        var x = 0;
        foreach (PersistentProfile.World world in Enum.GetValues(typeof(PersistentProfile.World)))
        {
            if (worldHook.transform.Find(world.ToString()) != null) continue;
            var place = Child(worldHook, world.ToString());
            place.transform.localPosition = new Vector3(x, 0, 0);
            Child(nameHook, world.ToString()).transform.localPosition = new Vector3(x, 0, 0);
            x += 1000;
            place.AddComponent<RegionButtonHandler>();
            for (int region = 0; region < RegionLoader.regionCount; region++)
            {
                if (PlayerProfile.GetWorldOfRegion(region) == world) Button(place, RegionLoader.GetRegionIdentifier(region));
            }
        }

        map.AddComponent<WorldMapMover>();
        var handler = map.AddComponent<WorldMapButtonHandler>();
        handler.defaultWorldMapButton = Button(map, "DefaultWorldButton").GetComponent<Button>();
        handler.dlc1WorldMapButton = Button(map, "Dlc1WorldButton").GetComponent<Button>();
        handler.dlc2TrainsWorldMapButton = Button(map, "Dlc2TrainsWorldButton").GetComponent<Button>();
        handler.winterworldMapButton = Button(map, "WinterworldButton").GetComponent<Button>();
        handler.easterworldMapButton = Button(map, "EasterworldButton").GetComponent<Button>();
        handler.halloweenworldMapButton = Button(map, "HalloweenworldButton").GetComponent<Button>();
        handler.backButton = Button(map, "BackButton").GetComponent<SpriteButton>();
        Button(map, "URLButton");
        Button(map, "ScoreButton");
        var score = Child(map, "GlobalScore");
        handler.globalScoreLabel = score.AddComponent<tk2dTextMesh>();

        // The message boxes' prefabs are assets, not part of the map.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        handler.messageBoxPrefab = MessageBox(prefabs, "MessageBox");
        handler.finishedMessageBoxPrefab = MessageBox(prefabs, "FinishedMessageBox");
    }

    private static GameObject MessageBox(GameObject prefabs, string name)
    {
        var box = Child(prefabs, name);
        var messageBox = box.AddComponent<TordeRel.MessageBox>();
        messageBox.backgroundSprite = Child(box, "Background").transform;
        messageBox.label = Child(box, "Text").AddComponent<tk2dTextMesh>();
        messageBox.lineWidth = 60;
        Button(box, "OKButton");
        return box;
    }

    /// <summary>
    /// A region: a button for each of its levels, and the way back to the world map.
    /// </summary>
    public static void BuildRegion()
    {
        var buttons = new string[LevelLoader.levelCount + 1];
        for (int level = 0; level < LevelLoader.levelCount; level++)
        {
            buttons[level] = LevelLoader.GetLevelIdentifier(level);
        }
        buttons[LevelLoader.levelCount] = "BackButton";
        Menu<RegionButtonHandler>("Region", buttons);
    }

    public static void BuildDemoSplashScreen()
    {
        MenuCamera();
        var splash = new GameObject("DemoSplashScreen");
        splash.SetActive(false);
        var handler = splash.AddComponent<DemoSplashScreenButtonHandler>();
        var screen1 = Child(splash, "Screen1");
        Button(screen1, "WeiterButton");
        var screen2 = Child(splash, "Screen2");
        Button(screen2, "KaufenButton");
        Button(screen2, "SpäterButton");
        handler.screen1 = screen1.transform;
        handler.screen2 = screen2.transform;
        splash.SetActive(true);
    }
}
