namespace Ixtarex.Sequences
{
    /// <summary>
    /// How the editor draws a link; a hint only. Colours are 0xAARRGGBB.
    /// </summary>
    public class LinkStyle
    {
        public uint Color;

        public uint TextColor;

        /// <summary>
        /// Drawing order: lower layers are drawn first.
        /// </summary>
        public int Layer;

        /// <summary>
        /// The label at the link's destination must be drawn again.
        /// </summary>
        public bool DirtyDestinationLabel;
    }
}
