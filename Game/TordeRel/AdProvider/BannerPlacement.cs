namespace TordeRel.AdProvider
{
    /// <summary>
    /// Where a banner is shown.
    /// </summary>
    public enum BannerPlacement
    {
        Top,
        Bottom
    }
}
