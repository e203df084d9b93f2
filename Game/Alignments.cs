/// <summary>
/// Alignment choices on each axis; Left and Top are zero.
/// </summary>
public enum HorizontalAlignments
{
    Left = 0,
    Right,
    Center
}

public enum VerticalAlignments
{
    Top = 0,
    Bottom,
    Center
}
