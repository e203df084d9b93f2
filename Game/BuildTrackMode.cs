/// <summary>
/// Whether a link is built as a track. None lets the bridge decide by the track rules; the other
/// names are the two answers under the names other parts of the game use.
/// </summary>
public enum BuildTrackMode
{
    None,
    Track,
    NoTrack,

    OnlyTracks = Track,
    crossing = Track,
    NoTracks = NoTrack,
    inbetween = NoTrack
}
