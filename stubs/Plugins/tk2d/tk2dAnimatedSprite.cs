// Stand-in for 2D Toolkit's animated sprite: keeps the name of the clip it was told to play and
// the delegate for a clip's end; draws nothing, so no clip ever ends by itself.
public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public AnimationCompleteDelegate animationCompleteDelegate;

    public string playingClip;

    public void Play(string name)
    {
        playingClip = name;
    }
}
