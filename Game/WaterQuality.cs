public enum WaterQuality
{
    /// <summary>
    /// Higher value means higher quality. VeryLow is -1, so Low stays 0.
    /// </summary>
    High = 2,
    Medium = 1,
    Low = 0,
    /// <summary>
    /// The names AdjustWaterQuality gives them: the fastest water is the lowest, the simple one
    /// the middle.
    /// </summary>
    Fastest = VeryLow,
    Simple = Medium,
    VeryLow = -1
}
