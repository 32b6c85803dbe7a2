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
        Result,
        /// <summary>
        /// A kind given to the constructor that takes a direction: a game event port is a flow
        /// input or an event output by its direction. No port keeps this kind.
        /// </summary>
        GameEvent,
        /// <summary>
        /// A kind given to the constructor that takes a direction: a port holding an enum value.
        /// No port keeps this kind.
        /// </summary>
        Enum
    }

    /// <summary>
    /// Whether a port takes links in or sends them on.
    /// </summary>
    public enum ConnectionDirection
    {
        Input,
        Output
    }
}
