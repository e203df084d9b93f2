/*
 * Keeps the music and effects volumes in step with AudioController categories and player
 * preferences. AwakeEx first waits for base initialization, then loads both stored values (default
 * 1) through the property setters so the categories are set, then starts music; saveVolumeSettings
 * writes the current values back to preferences.
 */
using System.Collections;
using TordeRel;
using TordeRel.PlayerPreferences;
using UnityEngine;

public class AudioSettings : SingletonInitializationBehaviour<AudioSettings>
{
	Float musicVolumePrefs = new Float("MusicVolume", 1);
	Float fxVolumePrefs = new Float("FxVolume", 1);
    private float fxVolume;
	private float musicVolume;

	public float FxVolume {
		get {
			return fxVolume;
		}
		set {
			fxVolume = value;
			// The effects' categories follow: at 0 they are off, as SFXVolume switches them.
			AudioController.SetCategoryVolume("Default", value);
			AudioController.SetCategoryVolume("GUI", value);
		}
	}

	public float MusicVolume {
		get {
			return musicVolume;
		}
		set {
			musicVolume = value;
			AudioController.SetCategoryVolume("Music", value);
		}
	}

	protected override IEnumerable AwakeEx()
	{
		yield return InitializationBehaviour.WaitAll(base.AwakeEx());

		MusicVolume = musicVolumePrefs.value;
		FxVolume = fxVolumePrefs.value;

		StartAudioController();
	}

	public void saveVolumeSettings()
	{
		musicVolumePrefs.value = MusicVolume;
		fxVolumePrefs.value = fxVolume;
	}

	public bool isFxEnabled() { return FxVolume > 0;	}
	public bool IsMusicEnabled() { return MusicVolume > 0;	}

	public void StartAudioController()
	{
        // Music is started only when its volume is above 0 and the track is not already playing,
        // so calling this again does not restart it.
        string music = Music.GetMusicAudioId();
        if (IsMusicEnabled() && !AudioController.IsPlaying(music))
            AudioController.PlayMusic(music);
    }
}
