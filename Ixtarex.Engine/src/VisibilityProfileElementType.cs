namespace Ixtarex.Engine
{
    /// <summary>
    /// Which element a visibility floor takes its profile from; set from templates as a number.
    /// </summary>
    public enum VisibilityProfileElementType
    {
        /// <summary>
        /// The profile comes from the nearest object above the target mesh that has one (0, the
        /// default, takes it from the target mesh itself).
        /// </summary>
        AnimatedObject = 1,
    }
}
