namespace Assets.Scripts
{
    // ReSharper disable once InconsistentNaming
    public enum JointType
    {
        /// <summary>
        /// Loose is the default value 0.
        /// </summary>
        Loose,
        Grounded,
        ContreteBase
    }
}
