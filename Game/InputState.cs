/// <summary>
/// Plain value record of an input's over and pressed flags and finger id.
/// </summary>
public struct InputState
{
    public bool isOver;
    public bool isPressed;
    public int fingerId;
}
