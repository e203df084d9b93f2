// Stand-in for the Vungle SDK's finished-ad argument. The stand-in SDK plays no ad, so none is
// ever made.
public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
    public bool WasCallToActionClicked { get; set; }
}
