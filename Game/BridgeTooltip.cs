/*
 * Tooltip for the bridge editor GUI. When a trigger arrives, the Tip value selects one of the
 * inspector strings, which is passed through Localizer.Text. The result is written to a label and
 * its child background label, and the label is moved to the mouse position in the GUI camera's
 * world space. Awake builds the label from the prefab under this object, and both labels start
 * hidden. OnReset empties and hides both of them.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/BridgeTooltip")]
public class BridgeTooltip : Tooltip<BridgeTooltip.Tip>
{
    /// <summary>
    /// Each value from SimulationButton through MusicToggle maps to one string field below. None,
    /// and any value outside this list, reaches the default branches of the lookups, which log an
    /// error.
    /// </summary>
    public enum Tip
    {
        None = 0,
        SimulationButton = 1,
        SaveBridgeButton = 2,
        LoadBridgeButton = 3,
        DeleteButton = 4,
        MapButton = 5,
        MaterialWood = 6,
        MaterialSteel = 7,
        MaterialConcrete = 8,
        MaterialCable = 9,
        RunCarsButton = 10,
        RunTrucksButton = 11,
        RestartSimulationButton = 12,
        PauseButton = 13,
        ShowStressButton = 14,
        EditButton = 15,
        MusicToggle = 16
    }

    /// <summary>
    /// Each field holds the string that is handed to Localizer.Text for its Tip, not the text that
    /// is displayed.
    /// </summary>
    public string simulationButton;
    public string saveBridgeButton;
    public string loadBridgeButton;
    public string deleteButton;
    public string mapButton;
    public string materialWood;
    public string materialSteel;
    public string materialConcrete;
    public string materialCable;
    public string runCarsButton;
    public string runTrucksButton;
    public string restartSimulationButton;
    public string pauseButton;
    public string showStressButton;

    public string editButton;
    public string musicToggle;

    /// <summary>
    /// The prefab needs a child at index 0 carrying a tk2dTextMesh, because Awake uses that child
    /// as the background label.
    /// </summary>
    public tk2dTextMesh tooltipPrefab;
    private tk2dTextMesh _tooltipLabel;
    private tk2dTextMesh _tooltipBackgroundLabel;

    /// <summary>
    /// World-space offset added to the point under the mouse.
    /// </summary>
    public Vector3 positionalOffset;

    protected override void Awake()
    {
        base.Awake();

        ReferenceChecker.Check(this.gameObject, tooltipPrefab);
        // The label is created at the origin. Its real position is set on every trigger by
        // _SetPosition.
        _tooltipLabel = Instantiate(tooltipPrefab, Vector3.zero, Quaternion.identity);
        _tooltipLabel.GetComponent<Renderer>().enabled = false;
        // The label is parented to this tooltip. The background is the label's own child, so it
        // moves along whenever _SetPosition moves the label.
        _tooltipLabel.transform.parent = transform;

        Transform backgroundLabel = _tooltipLabel.transform.GetChildAt(0);
        _tooltipBackgroundLabel = backgroundLabel.GetComponent<tk2dTextMesh>();
        _tooltipBackgroundLabel.GetComponent<Renderer>().enabled = false;
    }

    private void _SetLabels(string text, bool isAlignedLeft, bool isEnabled)
    {
        // Both meshes get the same text and anchor, so the background stays aligned with the
        // foreground text.
        _SetMesh(_tooltipLabel, text, isAlignedLeft, isEnabled);
        _SetMesh(_tooltipBackgroundLabel, text, isAlignedLeft, isEnabled);
    }

    private void _SetMesh(tk2dTextMesh label, string text, bool isAlignedLeft, bool isEnabled)
    {
        label.text = text;
        // With LowerLeft the text grows right and up from its position; with LowerRight it grows
        // left.
        label.anchor = isAlignedLeft ? TextAnchor.LowerLeft : TextAnchor.LowerRight;
        // tk2d only rebuilds the mesh with the new text and anchor when Commit is called.
        label.Commit();
        label.GetComponent<Renderer>().enabled = isEnabled;
    }

    /// <summary>
    /// Wraps a cost in brackets with a dollar sign, for example 12.5 gives " ($12.5)".
    /// </summary>
    private string _GetMaterialCostString(float cost)
    {
        string prefix = " ($";
        string suffix = ")";
        return prefix + cost.ToString() + suffix;
    }

    private string _GetCostString(Tip tip)
    {
        string costText = "";
        switch(tip)
        {
            case Tip.MaterialWood: break;
            case Tip.MaterialSteel: break;
            case Tip.MaterialConcrete: break;
            case Tip.MaterialCable: break;
        }

        return costText;
    }

    public override void OnTrigger(Tip tip)
    {
        // The text and visibility are set first, then the label is moved to the cursor.
        _SetLabels(_GetLocalizedTooltip(tip), _IsAlignedLeft(tip), true);
        _SetPosition();
    }

    private void _SetPosition()
    {
        // The camera is looked up by tag on every call, so the scene needs an object tagged
        // "GUICamera" that has a Camera.
        var guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
        var mpos = Input.mousePosition;
        // ScreenToWorldPoint reads z as the distance from the camera. With a near plane of 0.3,
        // the label lands at 0.4, just in front of the clipping plane.
        mpos.z = guiCamera.nearClipPlane + 0.1f;
        var newPos = guiCamera.ScreenToWorldPoint(mpos);
        _tooltipLabel.transform.position = newPos + positionalOffset;
    }

    public override void OnReset()
    {
        // Empty text and disabled renderers hide both labels. The alignment passed here has no
        // visible effect.
        _SetLabels("", true, false);
    }

    public override void OnEnter()
    { }

    public override void OnExit()
    { }

    /// <summary>
    /// Only ShowStressButton and MusicToggle are right-aligned. Every other listed tip, and an
    /// unknown one after its error, is left-aligned.
    /// </summary>
    private bool _IsAlignedLeft(Tip tip)
    {
        bool isAlignedLeft = false;

        switch(tip)
        {
            case Tip.SimulationButton: isAlignedLeft = true; break;
            case Tip.SaveBridgeButton: isAlignedLeft = true; break;
            case Tip.LoadBridgeButton: isAlignedLeft = true; break;
            case Tip.DeleteButton: isAlignedLeft = true; break;
            case Tip.MapButton: isAlignedLeft = true; break;
            case Tip.MaterialWood: isAlignedLeft = true; break;
            case Tip.MaterialSteel: isAlignedLeft = true; break;
            case Tip.MaterialConcrete: isAlignedLeft = true; break;
            case Tip.MaterialCable: isAlignedLeft = true; break;
            case Tip.RunCarsButton: isAlignedLeft = true; break;
            case Tip.RunTrucksButton: isAlignedLeft = true; break;
            case Tip.RestartSimulationButton: isAlignedLeft = true; break;
            case Tip.PauseButton: isAlignedLeft = true; break;
            case Tip.ShowStressButton: isAlignedLeft = false; break;
            case Tip.EditButton: isAlignedLeft = true; break;
            case Tip.MusicToggle: isAlignedLeft = false; break;
            default: Debug.LogError("Invalid localizer id for tooltip"); isAlignedLeft = true; break;
        }

        return isAlignedLeft;
    }

    private string _GetLocalizedTooltip(Tip tip)
    {
        string localizedString;

        switch (tip)
        {
            case Tip.SimulationButton: localizedString = simulationButton; break;
            case Tip.SaveBridgeButton: localizedString = saveBridgeButton; break;
            case Tip.LoadBridgeButton: localizedString = loadBridgeButton; break;
            case Tip.DeleteButton: localizedString = deleteButton; break;
            case Tip.MapButton: localizedString = mapButton; break;
            case Tip.MaterialWood: localizedString = materialWood; break;
            case Tip.MaterialSteel: localizedString = materialSteel; break;
            case Tip.MaterialConcrete: localizedString = materialConcrete; break;
            case Tip.MaterialCable: localizedString = materialCable; break;
            case Tip.RunCarsButton: localizedString = runCarsButton; break;
            case Tip.RunTrucksButton: localizedString = runTrucksButton; break;
            case Tip.RestartSimulationButton: localizedString = restartSimulationButton; break;
            case Tip.PauseButton: localizedString = pauseButton; break;
            case Tip.ShowStressButton: localizedString = showStressButton; break;
            case Tip.EditButton: localizedString = editButton; break;
            case Tip.MusicToggle: localizedString = musicToggle; break;
            // An unknown tip still reaches Localizer.Text, with an empty string.
            default: Debug.LogError("Invalid localizer id for tooltip"); localizedString = ""; break;
        }

        return Localizer.Text(localizedString);
    }

    protected override void Update()
    {
        // Only forwards to the base tooltip's update.
        base.Update();
    }
}
