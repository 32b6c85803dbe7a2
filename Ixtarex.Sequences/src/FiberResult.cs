namespace Ixtarex.Sequences
{
    /// <summary>
    /// Determines the state of a fiber's execution.
    /// </summary>
    public enum FiberResult
    {
        /// <summary>
        /// Default value is Completed, the first member.
        /// </summary>
        Completed,
        Pending,
        Breakpoint,
    }
}
