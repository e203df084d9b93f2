/// <summary>
/// The game's music, as the audio controller knows it.
/// </summary>
public static class Music
{
    private const string musicAudioId = "Music";

    public static string GetMusicAudioId()
    {
        return musicAudioId;
    }
}
