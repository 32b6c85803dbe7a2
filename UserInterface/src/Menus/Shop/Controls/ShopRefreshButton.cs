/*
 * Extends PurchaseButton with a slot for one BitmapBase refresh icon, filled through a write-only
 * property. It implements IFastAccess with an empty explicit SetFastValue. The constructor adds
 * nothing beyond PurchaseButton's parameterless setup.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// A PurchaseButton variant that holds its own refresh icon asset.
    /// </summary>
    public class ShopRefreshButton : PurchaseButton, IFastAccess
    {
        #region --- MEMBERS ---

        /// <summary>
        /// Null until RefreshIconAsset assigns it. The global:: qualification keeps BitmapBase
        /// bound to UserInterface.Components.
        /// </summary>
        private global::UserInterface.Components.BitmapBase refreshIconAsset;

        #endregion

        #region --- PROPERTIES ---

        /// <summary>
        /// Write-only. Assigning stores the asset without redrawing the button.
        /// </summary>
        public global::UserInterface.Components.BitmapBase RefreshIconAsset { [M(O.NoInlining)] set { refreshIconAsset = value; } }

        #endregion

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Sets no fields of its own, so refreshIconAsset starts null.
        /// </summary>
        [M(O.NoInlining)]
        public ShopRefreshButton() 
            : base()
        {
        }

        #endregion

        /// <summary>
        /// Ignores all three arguments, so an IFastAccess call has no effect on this button.
        /// </summary>
        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
