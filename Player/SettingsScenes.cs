using UnityEngine;

/// <summary>
/// The settings and the screen's layout: the audio settings' sliders and the layouts of the start
/// menu, the services they find on the application, and the level's water.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The start menu's camera is orthographic and shows the point (x, y) at screen pixel
    /// (w / 2 + x h / 10, h / 2 + y h / 10) of a w x h screen; its sliders, each this wide, lie at
    /// y = 1 (music) and y = -1 (effects), centred on x = 0.
    /// </summary>
    public const float SliderWidth = 4;
    public static readonly Vector3 MusicSliderPosition = new Vector3(0, 1, 0);
    public static readonly Vector3 FXSliderPosition = new Vector3(0, -1, 0);

    /// <summary>
    /// The quality level, the audio controller with the volumes of its categories, the audio
    /// settings and the safe area, which the game finds as singletons.
    /// </summary>
    private static void BuildSettingsServices(GameObject application)
    {
        application.AddComponent<SetQualityLevel>();
        Child(application, "AudioController").AddComponent<AudioController>();
        application.AddComponent<AudioSettings>();
        application.AddComponent<SafeArea>();
    }

    /// <summary>
    /// The start menu's sliders for the music and the effects, its background stretched to the
    /// screen's width, its title's text scaled to the screen's height, the exit button kept inside
    /// the safe area's upper right corner and the GUI's screen edge layout with its own camera.
    /// </summary>
    private static void BuildStartMenuSettings(GameObject menu)
    {
        var camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);
        AudioSlider(menu, "MusicSlider", SetAudioSettings.AudioSettingType.Music, MusicSliderPosition, camera);
        AudioSlider(menu, "FXSlider", SetAudioSettings.AudioSettingType.FX, FXSliderPosition, camera);

        // A 4:3 picture, 10 high, as high as the camera's view.
        var background = Child(menu, "Background");
        background.transform.localPosition = new Vector3(0, 0, 5);
        background.transform.localScale = new Vector3(13.3f, 10, 1);
        background.AddComponent<tk2dSprite>();
        background.AddComponent<StrechTk2dSpriteToCamera>().TargetCam = camera;
        // The ground along the bottom, as wide as a 4:3 screen.
        var ground = Child(menu, "Ground");
        ground.transform.localPosition = new Vector3(0, -4.5f, 4);
        ground.transform.localScale = new Vector3(13.3f, 1, 1);
        var widescreen = ground.AddComponent<ScaleForWidescreen>();
        widescreen.maxScreenRatio = 4f / 3f;
        widescreen.scaleX = true;

        var title = Child(menu, "Title");
        title.transform.localPosition = new Vector3(0, 3, 0);
        title.AddComponent<tk2dTextMesh>();
        title.AddComponent<ScaleTextMeshToScreen>();

        var exit = menu.transform.Find("ExitButton");
        exit.localPosition = new Vector3(6, 4, 0);
        var safeArea = exit.gameObject.AddComponent<SafeAreaTranslate>();
        safeArea.moveXMul = -1;
        safeArea.moveYMul = -1;

        // The GUI camera looks along -z, so that the layout's left is at its +x.
        var guiCamera = new GameObject("GUICamera");
        guiCamera.tag = "GUICamera";
        guiCamera.transform.position = new Vector3(-1000, 0, 10);
        guiCamera.transform.rotation = Quaternion.Euler(0, 180, 0);
        guiCamera.AddComponent<Camera>().orthographic = true;
        var layout = Child(menu, "ScreenEdgeLayout");
        foreach (var row in new[] { "Upper", "Center", "Lower" })
        {
            foreach (var column in new[] { "Left", "Center", "Right" })
            {
                Child(layout, row + column);
            }
        }
        layout.AddComponent<ScreenEdgeLayout>();
    }

    private static void AudioSlider(GameObject menu, string name, SetAudioSettings.AudioSettingType type, Vector3 position, Camera camera)
    {
        var slider = Child(menu, name);
        slider.SetActive(false);
        slider.transform.localPosition = position;
        slider.AddComponent<BoxCollider>().size = new Vector3(1, 0.5f, 0.5f);
        var component = slider.AddComponent<Slider>();
        component.width = SliderWidth;
        component.handle = Child(slider, "Handle").transform;
        slider.GetComponent<PointableWidget>().viewCamera = camera;
        slider.AddComponent<SetAudioSettings>().type = type;
        slider.SetActive(true);
    }

    /// <summary>
    /// The level's water below the bridge: its quality follows the machine's, its tiles take their
    /// reflection and water from it, and the sun lights it.
    /// </summary>
    private static void BuildWater()
    {
        var water = new GameObject("Water");
        water.SetActive(false);
        water.transform.position = new Vector3(0, -6, 0);
        water.AddComponent<PlanarReflection>();
        water.AddComponent<WaterBase>().sharedMaterial = new Material(Shader.Find("FX/Water"));
        water.AddComponent<GerstnerDisplace>();
        water.AddComponent<AdjustWaterQuality>();
        var sun = new GameObject("Sun");
        sun.transform.rotation = Quaternion.Euler(50, -30, 0);
        water.AddComponent<SpecularLighting>().specularLight = sun.transform;
        for (int i = 0; i < 2; i++)
        {
            Child(water, "WaterTile" + i).AddComponent<WaterTile>().transform.localPosition = new Vector3(20 * i - 10, 0, 0);
        }
        water.SetActive(true);
    }
}
