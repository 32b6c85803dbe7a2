namespace Ixtarex.Sequences
{
    /// <summary>
    /// What the editor knows of a block's or a port's kind.
    /// </summary>
    public class BlockInfo
    {
        /// <summary>
        /// A port any one of whose links lets the flow through.
        /// </summary>
        public bool IsOr { get; set; }

        /// <summary>
        /// A block seen only inside the state holding it.
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// A block showing a screen (its scene id and name are ports of the state).
        /// </summary>
        public bool IsScreen { get; set; }

        /// <summary>
        /// A node of the game's node library.
        /// </summary>
        public bool IsNode { get; set; }
    }
}
