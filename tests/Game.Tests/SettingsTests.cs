/*
 * Launches the player at a chosen screen size and checks settings and layout through the scene. It
 * covers audio sliders dragged with mouse commands, the quality and water chosen at start, the
 * start menu's layout for the screen and its safe area, widescreen scaling, and the parsing of pen
 * and native finger input. Mouse input goes through screen coordinates from the main camera, so
 * positions are given in world units. The native input check calls a private method by reflection
 * and reads its private event list after each call.
 */
using System.Collections;
using System.Globalization;
using System.Reflection;
using TordeRel;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

/// <summary>
/// The settings, the screen's layout and the native and pen input.
/// </summary>
public class SettingsTests : WorldTest
{
    private static void Start(string scene = null, int width = Launcher.ScreenWidth, int height = Launcher.ScreenHeight)
    {
        Launcher.Start(scene, width, height);
        Host.Frames(30);
    }

    private static void MouseAt(Vector3 world)
    {
        var screen = Camera.main.WorldToScreenPoint(world);
        // Invariant culture keeps the decimal point a '.' in the command whatever the machine's
        // locale.
        LevelTest.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y));
        LevelTest.Run("frames 2");
    }

    /// <summary>
    /// Presses at the slider, moves toX world units along x and releases, with two frames after
    /// each step so the input is seen.
    /// </summary>
    private static void DragSlider(Vector3 slider, float toX)
    {
        MouseAt(slider);
        LevelTest.Run("down 0");
        LevelTest.Run("frames 2");
        MouseAt(slider + new Vector3(toX, 0, 0));
        LevelTest.Run("up 0");
        LevelTest.Run("frames 2");
    }

    private static Transform Find(string name)
    {
        return GameObject.Find(name).transform;
    }

    [Fact]
    public void TheSlidersSetTheVolumesTheAudioCategoriesFollowAndARestartKeepsThem()
    {
        Start();
        DragSlider(Scenes.MusicSliderPosition, 1);
        Assert.Equal(0.75f, AudioSettings.instance.MusicVolume, 4);
        // The music volume setting and the Music category end at the same value.
        Assert.Equal(0.75f, AudioController.GetCategoryVolume("Music"), 4);
        // Dragged beyond its left end, the effects' slider is at 0: the effects are off.
        DragSlider(Scenes.FXSliderPosition, -3);
        Assert.Equal(0f, AudioSettings.instance.FxVolume);
        Assert.False(AudioSettings.instance.isFxEnabled());
        Assert.Equal(0f, AudioController.GetCategoryVolume("Default"));
        Assert.Equal(0f, AudioController.GetCategoryVolume("GUI"));

        Launcher.Run("quit");
        Host.Reset(DataPath);
        // After quit, reset and a new start, the sliders show the saved values and the effects
        // stay off.
        Start();
        Assert.Equal(0.75f, Find("MusicSlider").GetComponent<Slider>().value, 4);
        Assert.Equal(0f, Find("FXSlider").GetComponent<Slider>().value);
        Assert.Equal(0f, AudioController.GetCategoryVolume("Default"));
    }

    [Fact]
    public void TheSliderKeepsItsValueBetween0And1()
    {
        Start();
        var slider = Find("MusicSlider").GetComponent<Slider>();
        // SetValue clamps to 0..1: 1.4 gives 1 with the handle at half the slider's width, -0.5
        // gives 0, and a drag of 5 units to the right gives a volume of 1.
        slider.SetValue(1.4f);
        Assert.Equal(1f, slider.value);
        Assert.Equal(Scenes.SliderWidth / 2, slider.handle.position.x);
        slider.SetValue(-0.5f);
        Assert.Equal(0f, slider.value);
        DragSlider(Scenes.MusicSliderPosition, 5);
        Assert.Equal(1f, AudioSettings.instance.MusicVolume);
    }

    /// <summary>
    /// The quality drops to Fastest only at Fast on a screen at most 512 pixels wide; the water's
    /// edges blend above its fastest quality.
    /// </summary>
    [Theory]
    [InlineData(1, 480, 320, 0, WaterQuality.Fastest, false)]
    [InlineData(1, 1280, 720, 1, WaterQuality.Fastest, false)]
    [InlineData(3, 480, 320, 3, WaterQuality.Simple, true)]
    public void TheQualityAndTheWaterFollowTheGraphicsQuality(int level, int width, int height, int expectedLevel, WaterQuality water, bool edgeBlend)
    {
        // The level is set before the start, so the assertions see the start's own choice.
        QualitySettings.SetQualityLevel(level);
        Start(Scenes.FirstLevel, width, height);
        Assert.Equal(expectedLevel, QualitySettings.GetQualityLevel());
        // The Fastest log line appears exactly when the level ended at 0.
        Assert.Equal(expectedLevel == 0, Host.Log.Contains("using QualitySetting 'Fastest' "));
        var waterBase = GameObject.Find("Water").GetComponent<WaterBase>();
        Assert.Equal(water, (WaterQuality)waterBase.waterQuality);
        Assert.Equal(edgeBlend, waterBase.edgeBlend);
        Assert.Same(waterBase, Find("WaterTile1").GetComponent<WaterTile>().waterBase);
    }

    /// <summary>
    /// The start menu's camera is 10 units high: its width is 10 times the screen's ratio.
    /// </summary>
    [Theory]
    [InlineData(1280, 720)]
    [InlineData(1024, 768)]
    public void TheLayoutsMoveAndScaleTheStartMenuForTheScreen(int width, int height)
    {
        Start(null, width, height);
        // At 1280 by 720 the ratio is 1.778 and a pixel is 0.0139 units, so UpperLeft sits at x
        // 8.903 and the background's x scale is 17.78. At 1024 by 768 the ratio is 1.333, and the
        // ground's Mathf.Max keeps its scale at 13.3.
        float ratio = (float)width / height, unitsPerPixel = 10f / height;
        Assert.Equal(new Vector3(-1000, 0, 0), Find("ScreenEdgeLayout").position);
        Assert.Equal(new Vector3(5 * ratio + unitsPerPixel, 5, 0), Find("UpperLeft").localPosition);
        Assert.Equal(new Vector3(-5 * ratio, -5, 0), Find("LowerRight").localPosition);
        Assert.Equal(13.3f * ratio / 1.33f, Find("Background").localScale.x, 4);
        Assert.Equal(13.3f * Mathf.Max(1, ratio * 3 / 4), Find("Ground").localScale.x, 4);
        Assert.Equal(1050f / height, Find("Title").GetComponent<tk2dTextMesh>().scale.x, 4);
        Assert.True(Find("ExitButton").position == new Vector3(6, 4, 0));

        // A notch of 40 pixels on the right and 30 at the top moves the exit button inside.
        Host.SetSafeArea(new Rect(0, 0, width - 40, height - 30));
        Host.Frames(2);
        Assert.True(Find("ExitButton").position == new Vector3(6 - 40 * unitsPerPixel, 4 - 30 * unitsPerPixel, 0));

        // Under a parent at half its scale, it keeps its place in the parent and moves as far.
        Find("ExitButton").parent.localScale = new Vector3(0.5f, 0.5f, 1);
        Host.SetSafeArea(new Rect(0, 0, width - 20, height - 30));
        Host.Frames(2);
        // The half scale takes (6, 4) to (3, 2), and at 1280 by 720 the 20 pixels are 0.278 units
        // and the 30 pixels 0.417.
        Assert.True(Find("ExitButton").position == new Vector3(3 - 20 * unitsPerPixel, 2 - 30 * unitsPerPixel, 0));
    }

    [Fact]
    public void WidescreenScalingStretchesOnlyScreensWiderThanItsRatio()
    {
        // Each vector packs width, height and the expected y scale. 2000 by 1000 has ratio 2 and
        // scales to 1.125, which is 2 divided by 16/9, while 16:9 and 4:3 keep 1.
        foreach (var size in new[] { new Vector3(2000, 1000, 1.125f), new Vector3(1280, 720, 1), new Vector3(1024, 768, 1) })
        {
            Host.SetScreenSize((int)size.x, (int)size.y);
            var scaled = new GameObject("Scaled").AddComponent<ScaleForWidescreen>();
            scaled.scaleY = true;
            Host.Frame();
            Assert.Equal(new Vector3(1, size.z, 1), scaled.transform.localScale);
        }
    }

    [Fact]
    public void PenEventsAreParsedAndOneWithTooFewFieldsIsRejected()
    {
        // The fields, split at ';', are read in order as type, pointer id, action, x, y and
        // pressure. The seventh field is ignored, and the lower-case type is accepted.
        var pen = SPenMotionEvent.Create("pen;2;2;10.5;20;0.25;extra");
        Assert.Equal(SPenMotionEventType.Pen, pen.Type);
        Assert.Equal(2, pen.PointerId);
        Assert.Equal(SPenMotionEventAction.Move, pen.Action);
        Assert.Equal(new Vector3(10.5f, 20, 0.25f), new Vector3(pen.X, pen.Y, pen.Pressure));
        Assert.Null(SPenMotionEvent.Create("Pen;2;2;10.5;20"));
        Assert.Null(SPenMotionEvent.Create(""));
    }

    /// <summary>
    /// A move without a begin gets one, a second begin ends the first at its last position, and an
    /// end without a begin is dropped.
    /// </summary>
    [Fact]
    public void NativeInputRepairsTheFingerEventsItReadsAndDropsAnEndWithoutABegin()
    {
        // isDown is passed by ref, so after Invoke the args array holds its new value in args[0].
        // The event list read after each call holds only that call's events.
        var generate = typeof(NativeInput).GetMethod("_GenerateValidEvents", BindingFlags.NonPublic | BindingFlags.Static);
        var events = (IList)typeof(NativeInput).GetField("_eventList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        System.Func<bool, NativeInputEvent, string> read = (isDown, type) =>
        {
            var args = new object[] { isDown, type, new Vector2(5, 6), new Vector2(1, 2) };
            generate.Invoke(null, args);
            var result = args[0] + ":";
            foreach (NativeInput.EventAndPosition e in events) result += " " + e.eventType + " " + e.position;
            return result;
        };

        Assert.False(NativeInput.isSupported);
        // An Undefined event while down also ends the move at the current position (5, 6). The
        // last position (1, 2) appears just where a new begin ends the earlier move.
        Assert.Equal("True: BeginMove (5.0, 6.0) Move (5.0, 6.0)", read(false, NativeInputEvent.Move));
        Assert.Equal("True: EndMove (1.0, 2.0) BeginMove (5.0, 6.0)", read(true, NativeInputEvent.BeginMove));
        Assert.Equal("False: EndMove (5.0, 6.0)", read(true, NativeInputEvent.EndMove));
        Assert.Equal("False:", read(false, NativeInputEvent.EndMove));
        Assert.Equal("False: EndMove (5.0, 6.0)", read(true, NativeInputEvent.Undefined));
    }
}
