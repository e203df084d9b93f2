/*
 * Static switch for sound effects. Initialize runs its body only once, reads the persisted
 * SFXEnabled preference and captures the Default and GUI category volumes. SetSFXEnabled stores
 * the flag and either restores those captured volumes or sets both categories to zero.
 */
using UnityEngine;
using TordeRel.PlayerPreferences;

public static class SFXVolume
{
    private static float volumeSFX = 0;
    private static float volumeGUI = 0;

    private static bool isInitialized = false;
    public static void Initialize()
    {
        // IsSFXEnabled and SetSFXEnabled use fxEnabledPref, which only Initialize creates, so
        // Initialize must run before either one.
        if (isInitialized)
            return;
        else
            isInitialized = true;


        fxEnabledPref = new Bool("SFXEnabled", true);
        volumeSFX = AudioController.GetCategoryVolume("Default");
        volumeGUI = AudioController.GetCategoryVolume("GUI");
        if (!IsSFXEnabled())
        {
            SetSFXEnabled(false);
        }


    }
    static Bool fxEnabledPref;

    public static bool IsSFXEnabled()
    {
        return fxEnabledPref.value;
    }

    public static void SetSFXEnabled(bool on)
    {
        fxEnabledPref.value = on;
        if (on)
        {
            AudioController.SetCategoryVolume("Default", volumeSFX);
            AudioController.SetCategoryVolume("GUI", volumeGUI);
        }
        else
        {
            AudioController.SetCategoryVolume("Default", 0f);
            AudioController.SetCategoryVolume("GUI", 0f);
        }
    }
}
