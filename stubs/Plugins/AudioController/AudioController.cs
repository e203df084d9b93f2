// Stand-in for the audio toolkit's AudioController: plays nothing; the category volumes are kept
// on the scene's controller (made on first use) and read back.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    private static AudioController Instance
    {
        get
        {
            var controller = FindObjectOfType<AudioController>();
            return controller != null ? controller : new GameObject("AudioController").AddComponent<AudioController>();
        }
    }

    public static void Play(string audioID)
    {
    }

    public static void Play(string audioID, Transform parentObj)
    {
    }

    public static void Stop(string audioID)
    {
    }

    public static void PlayMusic(string audioID)
    {
    }

    public static bool IsPlaying(string audioID)
    {
        return false;
    }

    /// <summary>
    /// A category never set plays at full volume.
    /// </summary>
    public static float GetCategoryVolume(string name)
    {
        float volume;
        return Instance.categoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        Instance.categoryVolumes[name] = volume;
    }
}
