/*
 * The same red-dot toggle as RedDotButton, on a VFXButton: AssetRedDot stores the NewsIcon and
 * ShowRedDot sets its visibility.
 */
using System.Runtime.CompilerServices;

using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// VFXButton with a red dot (IHasRedDot).
    /// </summary>
    public class RedDotVFXButton : VFXButton, IHasRedDot
    {
        /// <summary>
        /// Null until AssetRedDot assigns it.
        /// </summary>
        NewsIcon asset_red_dot;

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
                    // Assigning the icon after ShowRedDot does not apply the earlier value.
                    asset_red_dot.Visible = value;
                }
            }
        }
    }
}
