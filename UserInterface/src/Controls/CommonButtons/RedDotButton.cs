/*
 * A button with a red-dot badge: AssetRedDot stores the NewsIcon and ShowRedDot toggles its
 * visibility, so the icon must come first.
 */
using System.Runtime.CompilerServices;

using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// SimpleButton with a red dot (IHasRedDot).
    /// </summary>
    public class RedDotButton : SimpleButton, IHasRedDot
    {
        /// <summary>
        /// Null until AssetRedDot assigns it; both properties are write-only, so the dot's state
        /// cannot be read back here.
        /// </summary>
        NewsIcon asset_red_dot;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RedDotButton()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RedDotButton(string background, bool isCentered, bool adjustTextfield, bool useBasicShadow, float heightBoundRatio)
            : base(background, isCentered, adjustTextfield, useBasicShadow, heightBoundRatio)
        {
        }

        public NewsIcon AssetRedDot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                asset_red_dot = value;
            }
        }

        public bool ShowRedDot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ignored until AssetRedDot is set.
                if (asset_red_dot != null)
                {
                    // A ShowRedDot value set before the icon is not remembered, so an icon
                    // assigned later keeps its own visibility.
                    asset_red_dot.Visible = value;
                }
            }
        }
    }
}
