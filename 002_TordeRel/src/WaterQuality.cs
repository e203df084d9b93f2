public enum WaterQuality
{
    /// <summary>
    /// Higher value means higher quality. VeryLow is -1, so Low stays 0.
    /// </summary>
    High = 2,
    Medium = 1,
    Low = 0,
    VeryLow = -1
}
