namespace Ixtarex.Sequences
{
    /// <summary>
    /// Determines the type of block.
    /// </summary>
    public enum BlockType
    {
        /// <summary>
        /// Default value is None, which CreateDefaultBlockStyle leaves unstyled.
        /// </summary>
        None,
        Event,
        Action,
        Value,
        State,
    }
}
