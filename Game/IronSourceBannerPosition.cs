/// <summary>
/// Positions start at one, so a default zero names neither member.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
