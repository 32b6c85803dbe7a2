/*
 * Derives from TextPaneBase and overrides its per-line data handler with an empty body, so the
 * base handler does not run for line events. It also implements IFastAccess through an explicit
 * SetFastValue that does nothing.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Setting.Controls
{
    /// <summary>
    /// Listing IFastAccess here makes interface calls on a CreditsList reach its own SetFastValue.
    /// </summary>
    public class CreditsList : TextPaneBase, IFastAccess
    {
        #region --- METHODS (PROTECTED) ---

        /// <summary>
        /// Protected override, so it replaces TextPaneBase's line handler for every CreditsList.
        /// </summary>
        [M(O.NoInlining)]
        protected override void LineDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// The body is empty, so token, level and value are ignored.
        /// </summary>
        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
