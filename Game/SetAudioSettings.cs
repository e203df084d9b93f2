using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TordeRel;

/// <summary>
/// Binds a slider to either the music or the FX volume of the AudioSettings service.
/// </summary>
public class SetAudioSettings : InitializationBehaviour
{
    public enum AudioSettingType
    {
        Music,
        FX
    }

    public AudioSettingType type;
    Slider slider;
    AudioSettings audioSettings;

    protected override System.Collections.IEnumerable AwakeEx()
    {
        yield return InitializationBehaviour.WaitAll(
            base.AwakeEx(),
            GetService(out audioSettings)
        );

        // Requires a Slider on the same GameObject. SetValue raises no change event, and the
        // handler is added after it, so setting the value does not call setAudioSettings.
        slider = GetComponent<Slider>();
        switch (type)
        {
            case AudioSettingType.Music:
                slider.SetValue(audioSettings.MusicVolume);
                break;
            case AudioSettingType.FX:
                slider.SetValue(audioSettings.FxVolume);
                break;
        }
        // Each value the user drags the slider to is the volume.
        slider.valueChanged += (sender, e) => setAudioSettings(e.value);
    }

    /// <summary>
    /// Intended as the slider's change callback. It uses audioSettings, which is assigned only
    /// after AwakeEx has resolved the service.
    /// </summary>
    public void setAudioSettings(float value)
    {
        switch (type)
        {
            case AudioSettingType.Music:
                audioSettings.MusicVolume = value;
                break;
            case AudioSettingType.FX:
                audioSettings.FxVolume = value;
                break;
        }
        audioSettings.saveVolumeSettings();

    }
}
