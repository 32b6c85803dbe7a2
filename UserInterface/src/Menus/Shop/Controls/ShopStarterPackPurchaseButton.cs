/*
 * A purchase button for a starter pack that extends PurchaseButton with its own RefreshDisplay
 * override and two RefreshCosts overloads. One overload takes numbers, a nullable replaced price
 * and a cost. The other takes already-formatted strings for both prices.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopStarterPackPurchaseButton : PurchaseButton, IFastAccess
    {
        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public ShopStarterPackPurchaseButton()
            : base()
        {
        }

        #endregion

        #region --- METHODS (PUBLIC) ---

        [M(O.NoInlining)]
        public override void RefreshDisplay()
        {
        }

        /// <summary>
        /// Overload resolution picks this version when the cost is a float. replacedPrice can be
        /// null, a state separate from a price of 0.
        /// </summary>
        [M(O.NoInlining)]
        public void RefreshCosts(float? replacedPrice, float cost)
        {
        }

        [M(O.NoInlining)]
        public void RefreshCosts(string displayReplacedPrice, string displayPrice)
        {
        }

        #endregion

        #region --- PROPERTIES ---

        /// <summary>
        /// Sets the throb.
        /// </summary>
        public override bool ShowThrobber { [M(O.NoInlining)] set { base.ShowThrobber = value; } }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
