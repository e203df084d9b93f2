/// <summary>
/// The ids of the input actions that are handled by id rather than by name.
/// </summary>
public static class GameActions
{
    public const int MoveJoint = 0;
    public const int CursorHorizontal = 1;
    public const int CursorVertical = 2;
}
