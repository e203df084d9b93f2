using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level's tutorial, its hint messages and the toolbar's tooltips.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// A level where the fine-grid hint's condition holds: the second level of region 1.
    /// </summary>
    public static readonly string FineGridLevel = LevelLoader.GetLevelSceneName(1, 1);

    /// <summary>
    /// The first level's tutorial: its text keys, the custom action a step starts and whether the
    /// step shows the undo button.
    /// </summary>
    public static readonly (string text, string customAction, bool enableUndoButton)[] TutorialSteps =
    {
        ("LC_Tutorial_Welcome", null, false),
        ("LC_Tutorial_Undo", null, true),
        ("LC_Tutorial_Build", "BuildTutorial", false),
        ("LC_Tutorial_Simulate", null, false)
    };

    /// <summary>
    /// The toolbar's buttons with a tooltip, in their row at the top of the screen.
    /// </summary>
    public static readonly (string button, BridgeTooltip.Tip tip)[] TooltipButtons =
    {
        ("WoodButton", BridgeTooltip.Tip.MaterialWood),
        ("SteelButton", BridgeTooltip.Tip.MaterialSteel),
        ("CableButton", BridgeTooltip.Tip.MaterialCable),
        ("ConcreteButton", BridgeTooltip.Tip.MaterialConcrete),
        ("ResetButton", BridgeTooltip.Tip.DeleteButton),
        ("SaveButton", BridgeTooltip.Tip.SaveBridgeButton),
        ("LoadButton", BridgeTooltip.Tip.LoadBridgeButton),
        ("SimulateButton", BridgeTooltip.Tip.SimulationButton),
        ("BackButton", BridgeTooltip.Tip.MapButton)
    };

    /// <summary>
    /// The level's hint messages, each closed with its OKButton, and its tutorial handler; the
    /// first level also gets its tutorial: the steps, the build step's finger under "Entities"
    /// and the BuildTutorial action.
    /// </summary>
    private static void AddTutorial(GameObject gui, GameObject messages, Ingame ingame)
    {
        ingame.messageFineGrid = HintMessage(messages, "MessageFineGrid", "LC_Message_FineGrid");
        ingame.messageCheckpoint = HintMessage(messages, "MessageCheckpoint", "LC_Message_Checkpoint");

        var handler = gui.AddComponent<TutorialButtonHandler>();
        if (SceneManager.GetActiveScene().name != FirstLevel)
        {
            return;
        }

        Child(new GameObject("Entities"), "tutorial_build");
        var tutorial = Child(gui, "Tutorial");
        tutorial.transform.localPosition = GuiPanel;
        handler.steps = new TutorialButtonHandler.Step[TutorialSteps.Length];
        for (int i = 0; i < TutorialSteps.Length; i++)
        {
            var view = Child(tutorial, "TutorialStep" + i);
            view.SetActive(false);
            var text = Label(view, "Text", TutorialSteps[i].text);
            text.AddComponent<FixLabelsWithAdditionalLineBreak>();
            text.AddComponent<CheckFontCharacters>();
            if (TutorialSteps[i].customAction == null)
            {
                Button(view, "NextButton");
            }
            handler.steps[i] = new TutorialButtonHandler.Step
            {
                view = view,
                customAction = TutorialSteps[i].customAction,
                enableUndoButton = TutorialSteps[i].enableUndoButton
            };
        }
        gui.AddComponent<BuildTutorial>();
    }

    private static GameObject HintMessage(GameObject messages, string name, string text)
    {
        var message = Message(messages, name, text);
        message.transform.localPosition = GuiPanel;
        Button(message, "OKButton");
        return message;
    }

    /// <summary>
    /// The GUI camera, which sees the toolbar's buttons with a tooltip in a row at the top of
    /// the screen, and the tooltip with its label.
    /// </summary>
    private static void AddTooltips(GameObject gui, GameObject prefabs)
    {
        var guiCamera = new GameObject("GUICamera");
        guiCamera.tag = "GUICamera";
        guiCamera.transform.position = new Vector3(0, 16, 90);
        var camera = guiCamera.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5;

        var label = Child(prefabs, "TooltipLabel");
        label.AddComponent<tk2dTextMesh>();
        label.AddComponent<MeshRenderer>();
        var background = Child(label, "Background");
        background.AddComponent<tk2dTextMesh>();
        background.AddComponent<MeshRenderer>();

        var tooltipObject = Child(gui, "Tooltip");
        tooltipObject.SetActive(false);
        var tooltip = tooltipObject.AddComponent<BridgeTooltip>();
        tooltip.tooltipPrefab = label.GetComponent<tk2dTextMesh>();
        tooltip.materialWood = "LC_Tooltip_Wood";
        tooltip.materialSteel = "LC_Tooltip_Steel";
        tooltip.materialCable = "LC_Tooltip_Cable";
        tooltip.materialConcrete = "LC_Tooltip_Concrete";
        tooltip.deleteButton = "LC_Tooltip_Delete";
        tooltip.saveBridgeButton = "LC_Tooltip_Save";
        tooltip.loadBridgeButton = "LC_Tooltip_Load";
        tooltip.simulationButton = "LC_Tooltip_Simulate";
        tooltip.mapButton = "LC_Tooltip_Map";
        tooltipObject.SetActive(true);

        var toolbar = gui.transform.Find("Toolbar");
        for (int i = 0; i < TooltipButtons.Length; i++)
        {
            var button = toolbar.Find(TooltipButtons[i].button);
            button.localPosition = new Vector3(-8 + 2 * i, 4, 0);
            button.gameObject.AddComponent<BridgeTooltipWidget>().tip = TooltipButtons[i].tip;
        }
    }
}
