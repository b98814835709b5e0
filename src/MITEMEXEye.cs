public enum MITEMEXEye
{
    /// <summary>
    /// The center eye.
    /// </summary>
    Center = -1,

    /// <summary>
    /// The left eye.
    /// </summary>
    Left = 0,

    /// <summary>
    /// The right eye.
    /// </summary>
    Right = 1,

    Count = 2
}
