/*
 * Describes a blend setup as four Blend factors, a source and destination pair for colour and
 * another for alpha, fixed by the constructor, with static presets and a check for the opaque
 * setup.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.Graphics
{
    /// <summary>
    /// Blend intensity in each channel (R, G, B, A)
    /// </summary>
    public class BlendStates
    {
        #region Fields

        /// <summary>
        /// The four factors are private and assigned only in the constructor, so an instance does
        /// not change once built.
        /// </summary>
        Blend AlphaSourceBlend;
        Blend AlphaDestinationBlend;
        Blend ColorSourceBlend;
        Blend ColorDestinationBlend;

        #endregion

        #region Constructors

        /// <summary>
        /// The defaults are the Opaque factors, so new BlendStates() reports IsOpaque as true.
        /// </summary>
        public BlendStates(Blend colorSource = Blend.One, 
            Blend colorDest = Blend.Zero, 
            Blend alphaSource = Blend.One, 
            Blend alphaDest = Blend.Zero)
        {
            ColorSourceBlend = colorSource;
            ColorDestinationBlend = colorDest;
            AlphaSourceBlend = alphaSource;
            AlphaDestinationBlend = alphaDest;
        }
        #endregion

        #region Profiles
        public static BlendStates Additive
        {
            // Each preset getter builds a new instance on every read, so callers never share one.
            get { return new BlendStates(Blend.One, Blend.One, Blend.One, Blend.One); }
        }

        /// <summary>
        /// http://en.wikipedia.org/wiki/Alpha_compositing        
        /// </summary>
        public static BlendStates AlphaBlend
        {
            get { return new BlendStates(Blend.SourceAlpha, Blend.InverseSourceAlpha, Blend.SourceAlpha, Blend.InverseSourceAlpha); }
        }

        /// <summary>
        /// Default Alpha values
        /// </summary>
        public static BlendStates Opaque
        {
            get { return new BlendStates(Blend.One, Blend.Zero, Blend.One, Blend.Zero); }
        }

        public static BlendStates Screen
        {
            // Only the colour factors are given and alpha takes the defaults One and Zero, so
            // IsOpaque is false here only because the colour destination is InverseSourceColor.
            get { return new BlendStates(Blend.One, Blend.InverseSourceColor); }
        }
        #endregion

        /// <summary>
        /// Indicates if the preset is equals to Opaque.
        /// </summary>
        public bool IsOpaque
        {
            get
            {
                return ColorSourceBlend == Blend.One && ColorDestinationBlend == Blend.Zero
                    && AlphaSourceBlend == Blend.One && AlphaDestinationBlend == Blend.Zero;
            }
        }
    }
}
