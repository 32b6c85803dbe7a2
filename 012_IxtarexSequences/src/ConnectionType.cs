namespace Ixtarex.Sequences
{
    /// <summary>
    /// Determines the type of connection.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Default value is Input, the first member.
        /// </summary>
        Input,
        FlowInput,
        Output,
        FlowOutput,
        EventOutput,
        Parameter,
        Instance,
        Info,
        Result
    }
}
