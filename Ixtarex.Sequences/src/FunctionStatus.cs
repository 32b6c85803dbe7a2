namespace Ixtarex.Sequences
{
    /// <summary>
    /// Determines the state of a function's execution.
    /// </summary>
    public enum FunctionStatus
    {
        /// <summary>
        /// Default value is OK, the first member.
        /// </summary>
        OK,
        UndefinedFunction,
        WrongParameterCount
    }
}
