using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GearItem;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.Main.Controls
{
    /// <summary>
    /// A wallet item which shows number of particular currency that user currently has.
    /// </summary>
    public class WalletCurrencyItem : FreemiumBarCurrencyButton, IFastAccess
    {
        #region constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WalletCurrencyItem()
        {
        }

        #endregion ///---- constructor ----

        public string Currency { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
