// Stand-in for 2D Toolkit's animated sprite: keeps the name of the clip it was told to play; draws nothing.
public class tk2dAnimatedSprite : tk2dSprite
{
    public string playingClip;

    public void Play(string name)
    {
        playingClip = name;
    }
}
