using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Postprocess
{
    /// <summary>
    /// Shows its object highlighted while it is active (the renderer's outline pass draws it), in
    /// the blink mode that it is given.
    /// </summary>
    [Component("Graphics/Postprocess/Highlighter", false)]
    [KeepInHeadlessMode(false)]
    public class Highlighter : Component
    {
        public enum HighlighterMode
        {
            Off,
        }

        /// <summary>
        /// How the highlight blinks; Off (the default) shows it steady.
        /// </summary>
        public HighlighterMode BlinkMode { get; set; }

        /// <summary>
        /// True while the highlight shows. Setting it enables or disables the component.
        /// </summary>
        public new bool Active
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.Active; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Enabled = value; }
        }
    }
}
