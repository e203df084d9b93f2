using System.Collections.Generic;
using System.Reflection;
using TordeRel.Tracker;
using UnityEngine;

/// <summary>
/// Builds in code the objects and components that the game's scenes would hold.
/// </summary>
public static partial class Scenes
{
    public const string Entry = "EntryScene";

    /// <summary>
    /// The game's own first scene after the entry scene.
    /// </summary>
    public const string StartMenu = "StartMenu";

    public static string FirstScene = StartMenu;

    public static string ShopURL = "https://shop.example.com/bridge";
    public static string WebURL = "https://www.example.com/bridge";

    /// <summary>
    /// The first level: its budget, its link limit and its two anchors, whose gap the level's
    /// reference solution spans.
    /// </summary>
    public static readonly string FirstLevel = LevelLoader.GetLevelSceneName(0, 0);

    /// <summary>
    /// The second level is laid out as the first, with no default savegame; unlike the first, it
    /// has the store's menu.
    /// </summary>
    public static readonly string SecondLevel = LevelLoader.GetLevelSceneName(0, 1);
    public const int LevelBudget = 4000;
    public const int LevelMaximumLinks = 10;
    public static readonly Vector2[] LevelAnchors = { new Vector2(-4, 0), new Vector2(4, 0) };

    /// <summary>
    /// Where the level's vehicles start on the near bank, and its checkpoints on the far bank,
    /// the last one the final checkpoint.
    /// </summary>
    public static readonly Vector2 LevelStart = new Vector2(-7, 0);
    public static readonly Vector2[] LevelCheckpoints = { new Vector2(5, 0), new Vector2(7, 0) };

    /// <summary>
    /// The toolbar's buttons, each pressed by its name.
    /// </summary>
    public static readonly string[] ToolbarButtons =
    {
        "WoodButton", "SteelButton", "CableButton", "ConcreteButton", "ResetButton", "GridButton",
        "SaveButton", "LoadButton", "SimulateButton", "BackButton"
    };

    public static void Register()
    {
        Host.RegisterScene(Entry, BuildEntryScene);
        Host.RegisterScene(FirstLevel, BuildLevel);
        Host.RegisterScene(SecondLevel, BuildLevel);
        Host.RegisterScene(FineGridLevel, BuildLevel);
        Host.RegisterScene(AdProviderTest, BuildAdProviderTest);
        Host.RegisterScene(DebugScreen, BuildDebugScreen);
        Host.RegisterScene(InAppStoreDebugMenu, BuildInAppStoreDebugMenu);
        RegisterMenus();
    }

    /// <summary>
    /// Sets a serialized field that is not public, as the scene data does.
    /// </summary>
    internal static void SetSerialized(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }

    /// <summary>
    /// The level's default savegame: the bridge file Resources/RegionRLevelL.bytes, made with the
    /// game's own save.
    /// </summary>
    private static void AddDefaultSavegame(SavegameController savegames, int region, int level)
    {
        var field = typeof(SavegameController).GetField("defaultSavegames", BindingFlags.Instance | BindingFlags.NonPublic);
        var entryType = field.FieldType.GetElementType();
        var entry = System.Activator.CreateInstance(entryType, true);
        entryType.GetField("region").SetValue(entry, region);
        entryType.GetField("level").SetValue(entry, level);
        entryType.GetField("file").SetValue(entry, Resources.Load<TextAsset>(LevelLoader.GetLevelSceneName(region, level)));
        var entries = System.Array.CreateInstance(entryType, 1);
        entries.SetValue(entry, 0);
        field.SetValue(savegames, entries);
    }

    /// <summary>
    /// Where the level's GUI panels sit: in the middle of what the GUI camera shows.
    /// </summary>
    private static readonly Vector3 GuiPanel = new Vector3(0, 16, 100);

    internal static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    internal static GameObject Button(GameObject parent, string name)
    {
        var button = Child(parent, name);
        button.AddComponent<SpriteButton>();
        return button;
    }

    /// <summary>
    /// The edit toolbar under the GUI root, seen by the GUI camera: the material, undo,
    /// clear, grid, save, load, simulate and back buttons, and the clear-bridge dialog's prefab.
    /// </summary>
    private static void BuildToolbar(GameObject gui, GameObject prefabs)
    {
        var toolbar = Child(gui, "Toolbar");
        toolbar.transform.localPosition = GuiPanel;
        var handler = toolbar.AddComponent<EditMapButtonHandler>();
        toolbar.AddComponent<MaterialButtonsEnabler>();
        foreach (var name in ToolbarButtons)
        {
            Button(toolbar, name);
        }
        Button(toolbar, "InAppStoreMenuButton").AddComponent<InAppStoreMenuButton>();
        handler.freeBuildModeMenuPrefab = FreeBuildModeMenu(prefabs).transform;
        var undo = Child(toolbar, "UndoButtonVisibility");
        undo.AddComponent<UndoButtonVisibility>();
        Button(undo, "UndoButton");

        var simulationToolbar = Child(gui, "SimulationToolbar");
        simulationToolbar.transform.localPosition = GuiPanel;
        simulationToolbar.AddComponent<SimulationMenuButtonHandler>();
        Button(simulationToolbar, "EditButton");

        var dialog = Child(prefabs, "ClearBridgeMenu");
        dialog.AddComponent<ClearBridgeMenuButtonHandler>();
        Button(dialog, "Yes");
        Button(dialog, "No");
        handler.clearBridgeMenuPrefab = dialog.transform;
    }

    /// <summary>
    /// A vehicle prefab: its body and two wheels, each with its rigid body and collider.
    /// </summary>
    private static GameObject Vehicle(GameObject prefabs, string name)
    {
        var vehicle = Child(prefabs, name);
        vehicle.AddComponent<Rigidbody>();
        vehicle.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
        vehicle.AddComponent<Vehicle>();
        foreach (var x in new[] { -0.8f, 0.8f })
        {
            var wheel = Child(vehicle, "Wheel");
            wheel.tag = "VehicleWheel";
            wheel.transform.localPosition = new Vector3(x, -0.5f, 0);
            wheel.AddComponent<SphereCollider>().radius = 0.3f;
            wheel.AddComponent<VehicleWheel>();
        }
        return vehicle;
    }

    private static BridgeLinkMaterialSet Materials(Color color)
    {
        var material = new Material(Shader.Find("Unlit/Color")) { color = color };
        return new BridgeLinkMaterialSet { MaterialColor = material, VertexColor = new Material(Shader.Find("Unlit/VertexColor")) };
    }

    /// <summary>
    /// A level: the "GameController" with the bridge and the level's rules, the construction
    /// plane, the camera, the GUI root with the input and the link counter, and the anchors.
    /// </summary>
    public static void BuildLevel()
    {
        var gameController = new GameObject("GameController");
        var prefabs = Child(gameController, "Prefabs");
        prefabs.SetActive(false);

        var link = Child(prefabs, "BridgeLink");
        link.AddComponent<MeshFilter>();
        link.AddComponent<MeshRenderer>();
        var linkCollider = link.AddComponent<BoxCollider>();
        // A link reaches from its position along its local -x, as its geometry is turned.
        linkCollider.center = new Vector3(-0.5f, 0, 0);
        linkCollider.size = new Vector3(1, 0.3f, 0.3f);
        link.AddComponent<BridgeLink>();

        var joint = Child(prefabs, "BridgeJoint");
        joint.AddComponent<MeshRenderer>();
        joint.AddComponent<SphereCollider>().radius = 0.3f;
        joint.AddComponent<BridgeJoint>();

        var bridge = gameController.AddComponent<BridgeController>();
        bridge.BridgeLinkPrefab = link;
        bridge.BridgeJointPrefab = joint;
        var concretePart = Child(prefabs, "ConcretePart");
        concretePart.AddComponent<MeshRenderer>();
        concretePart.AddComponent<BoxCollider>().center = new Vector3(-0.5f, 0, 0);
        bridge.BridgeLinkPrefab_Concrete_Lower = bridge.BridgeLinkPrefab_Concrete_Tunnel = bridge.BridgeLinkPrefab_Concrete_Upper = concretePart;
        bridge.Wood_Materials = Materials(new Color(0.6f, 0.4f, 0.2f));
        bridge.Steel_Materials = Materials(Color.grey);
        bridge.Cable_Materials = Materials(Color.black);
        bridge.Concrete_Materials = Materials(Color.white);
        bridge.MaximumAllowedLinks = LevelMaximumLinks;

        gameController.AddComponent<JointsPinner>();

        bridge.vehicleSpecs = new[] { new VehicleSpecs { Prefab = Vehicle(prefabs, "Car"), startingSound = "CarStart", runningSound = "CarEngine", reachedGoalSound = "CarReachedGoal" } };
        bridge.checkpointVisualizationPrefab = Child(prefabs, "CheckpointVisualization");
        bridge.finalCheckpointVisualizationPrefab = Child(prefabs, "FinalCheckpointVisualization");
        bridge.checkpointReachedEffectPrefab = Child(prefabs, "CheckpointReachedEffect");
        bridge.checkpointPassedEffectPrefab = Child(prefabs, "CheckpointPassedEffect");
        var start = new GameObject("BridgeStart");
        start.transform.position = BridgeController.CoordWorld(LevelStart);
        start.AddComponent<BridgeStart>();
        foreach (var position in LevelCheckpoints)
        {
            var checkpoint = new GameObject("Checkpoint");
            checkpoint.transform.position = BridgeController.CoordWorld(position);
            checkpoint.AddComponent<Checkpoint>();
        }

        var level = gameController.AddComponent<LevelController>();
        SetSerialized(level, "MoneyTotalAvailable", LevelBudget);

        var plane = new GameObject("ConstructionPlane");
        plane.AddComponent<BoxCollider>().size = new Vector3(400, 400, 0.01f);
        plane.AddComponent<ConstructionPlane>();

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, 30);
        camera.transform.rotation = Quaternion.Euler(0, 180, 0);
        camera.AddComponent<Camera>().fieldOfView = 60;
        camera.AddComponent<CameraMover>();
        camera.AddComponent<CameraMovement>();

        var gui = new GameObject("GUI");
        gui.AddComponent<PointerTypeManager>();
        gui.AddComponent<DeviceInput>();
        var inputSettings = gui.AddComponent<InputSettings>();
        SetSerialized(inputSettings, "_moveTolerance", new InputSettings.MoveTolerance());
        SetSerialized(inputSettings, "_longPressDuration", new InputSettings.LongPressDuration());
        gui.AddComponent<CursorPosition>();
        gui.AddComponent<UndoStack>();
        gui.AddComponent<GameInputController>().autoTrackBuildConstraints = new GameInputController.AutoTrackBuildConstraints();
        gui.AddComponent<CursorPositionSnapper>();
        gui.AddComponent<OldFingerGestures.LongPressGestureRecognizer>();
        gui.AddComponent<SetLongPressGestureInputSettings>();
        gui.AddComponent<OldFingerGestures.DragGestureRecognizer>();
        gui.AddComponent<SetDragGestureInputSettings>();
        gui.AddComponent<JointSelector>();
        SetSerialized(gui.AddComponent<JointMover>(), "minimumDragDistanceInCentimeters", 0.5f);
        var ingame = gui.AddComponent<Ingame>();

        var messages = Child(gui, "Messages");
        messages.SetActive(false);
        var tooManyLinks = Child(messages, "MessageTooManyLinksBuilt");
        tooManyLinks.AddComponent<LocalizedLabel>();
        tooManyLinks.GetComponent<tk2dTextMesh>().text = "LC_Message_TooManyLinks";
        ingame.messageTooManyLinksBuilt = tooManyLinks;
        var checkpointMissed = Child(messages, "MessageCheckpointMissed");
        checkpointMissed.AddComponent<LocalizedLabel>();
        checkpointMissed.GetComponent<tk2dTextMesh>().text = "LC_Message_CheckpointMissed";
        ingame.messageCheckpointMissed = checkpointMissed;
        ingame.messageFreeBuildModeUnlocked = Message(messages, "MessageFreeBuildModeUnlocked", "LC_Message_FreeBuildModeUnlocked");
        ingame.messageFreeBuildModeUnlockedGame = Message(messages, "MessageFreeBuildModeUnlockedGame", "LC_Message_FreeBuildModeUnlockedGame");
        ingame.messageNoInternetConnection = Message(messages, "MessageNoInternetConnection", "LC_Message_NoInternetConnection");
        AddTutorial(gui, messages, ingame);

        BuildToolbar(gui, messages);
        AddTooltips(gui, messages);

        // The hints: one while a joint is held, one while a link is being built.
        var moving = Child(gui, "JointMovingVisibility");
        moving.AddComponent<JointMovingVisibility>();
        Child(moving, "MoveHint");
        var building = Child(gui, "CurrentBuildingStateVisibility");
        building.AddComponent<CurrentBuildingStateVisibility>().visibleOn = new List<GameInputController.State> { GameInputController.State.Building };
        Child(building, "BuildingHint");
        // The mark of a level passed with a car.
        var passed = Child(gui, "VehicleProgressVisibility");
        SetSerialized(passed.AddComponent<VehicleProgressVisibility>(), "vehicleId", VehicleId.Car);
        Child(passed, "PassedWithCar");

        var savegameMenu = Child(gui, "SavegameMenu");
        savegameMenu.transform.localPosition = GuiPanel;
        savegameMenu.AddComponent<SavegameMenuButtonHandler>();
        for (int slot = 0; slot < SavegameController.SAVEGAME_COUNT; slot++)
        {
            Button(savegameMenu, SavegameController.GetSavegameIdentifier(slot));
        }
        Button(savegameMenu, "CancelButton");

        var hints = Child(gui, "HintSelectionPanel");
        hints.transform.localPosition = GuiPanel;
        var hintPanel = hints.AddComponent<HintSelectionPanel>();
        hintPanel.hints = new[] { Child(hints, "Hint0"), Child(hints, "Hint1") };
        Button(hints, "UnlockHintButton");
        Label(hints, "Credits").AddComponent<InAppStoreCreditsVisualization>();

        // The in-game menu's focus, which the gamepad opens and closes.
        var ingameMenu = Child(gui, "IngameMenu");
        ingameMenu.AddComponent<SelectedRewiredButtonBinding>();
        ingameMenu.AddComponent<InputFocusStack_Menu>().enabled = false;
        ingameMenu.AddComponent<IngameMenuGuiFocusEnabler>();
        PointerKind(gui);

        var counter = Child(gui, "LinkCounter");
        counter.AddComponent<tk2dTextMesh>();
        counter.AddComponent<MeshRenderer>();
        counter.AddComponent<BuildElementsCounter>();

        foreach (var position in LevelAnchors)
        {
            var anchor = Object.Instantiate(joint, BridgeController.CoordWorld(position), Quaternion.identity);
            anchor.name = "Anchor";
            SetSerialized(anchor.GetComponent<BridgeJoint>(), "grounded", true);
            // The road of each bank goes on away from the gap: the left anchor's track to its left.
            SetSerialized(anchor.GetComponent<BridgeJoint>(), "trackBuildType", position.x < 0 ? TordeRel.TrackBuildType.Right : TordeRel.TrackBuildType.Left);
        }
        BuildWater();
    }

    /// <summary>
    /// The entry scene: the application object, kept across scene loads, with the services the
    /// game finds as singletons.
    /// </summary>
    public static void BuildEntryScene()
    {
        var application = new GameObject("Application");
        application.SetActive(false);
        application.AddComponent<UniqueGameObjectByName>();
        // First, so that the log tool sees the whole start.
        BuildDeveloperTools(application);

        application.AddComponent<ShaderReferences>().shaders = new[] { "Unlit/Texture", "Sprites/Default", "Transparent/Diffuse" };

        var localizer = application.AddComponent<ConfigurableLocalizer>();
        localizer.localisations = new[]
        {
            new ConfigurableLocalizer.LanguageNameAndTextFile { name = "English", textFile = Resources.Load<TextAsset>("English") }
        };

        var tracker = new GameObject("Tracker");
        tracker.transform.SetParent(application.transform);
        tracker.AddComponent<Tracker>().initializeOnAwake = true;
        var analytics = new GameObject("UnityAnalytics");
        analytics.transform.SetParent(tracker.transform);
        var unityAnalytics = analytics.AddComponent<UnityAnalyticsTrackerImplementation>();
        unityAnalytics.appVersion = "Program";
        unityAnalytics.appVersionNumber = "1.0";

        BuildSettingsServices(application);
        application.AddComponent<PlayerProfile>();
        BuildStore(application);
        BuildAds(application);
        application.AddComponent<RegionLoader>();
        // The seasonal worlds' yearly windows.
        application.AddComponent<TordeRel.Winterworld>().timeFrame = new TordeRel.TimeFrame { startMonth = 12, startDay = 1, days = 62 };
        application.AddComponent<TordeRel.Easterworld>().timeFrame = new TordeRel.TimeFrame { startMonth = 3, startDay = 20, days = 40 };
        application.AddComponent<TordeRel.Halloweenworld>().timeFrame = new TordeRel.TimeFrame { startMonth = 10, startDay = 15, days = 21 };
        application.AddComponent<LevelLoader>();
        AddDefaultSavegame(application.AddComponent<SavegameController>(), 0, 0);
        application.AddComponent<EntryScene>();

        var bridgeConstructor = application.AddComponent<BridgeConstructorApplication>();
        bridgeConstructor.applicationVersion = "1.0";
        // A released game gives no credits for testing: credits are bought.
        bridgeConstructor.giveIngameCreditsForTesting = false;
        bridgeConstructor.shopURL = ShopURL;
        bridgeConstructor.webURL = WebURL;
        bridgeConstructor.shopURLFullVersion_PcMac = ShopURL;
        bridgeConstructor.firstScene = FirstScene;

        BuildGamersNetwork(application);
        BuildInputManager(application);
        BuildUnlockCodeSettings(application);

        Object.DontDestroyOnLoad(application);
        application.SetActive(true);
    }
}
