namespace Ixtarex.Sequences
{
    /// <summary>
    /// How the editor draws a block; a hint only. Colours are 0xAARRGGBB.
    /// </summary>
    public class BlockStyle
    {
        public uint BackgroundColor;

        /// <summary>
        /// Drawing order: lower layers are drawn first.
        /// </summary>
        public int Layer;

        /// <summary>
        /// The rows of ports the block is drawn with.
        /// </summary>
        public int Rows;
    }
}
