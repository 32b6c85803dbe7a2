/*
 * A Sprite that shows one currency amount. It holds a currency icon, a background bitmap and an
 * amount text field, and keeps the currency as a string and its amount as an int. Its three
 * properties are write-only, and it can be built with or without a currency string.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Setting.Controls
{
    /// <summary>
    /// Internal, so only code in the same assembly can create or reference it.
    /// </summary>
    internal class AccountConflictCurrencyItem : Sprite, IFastAccess
    {
        private string _currency;
        private int _currencyValue;
        /// <summary>
        /// The display children are protected, so subclasses can reach them directly.
        /// </summary>
        protected UserInterface.Controls.CommonMisc.CurrencyIcon mc_currency;
        protected UserInterface.Components.BitmapBase mc_background;
        protected UserInterface.Components.TextBase tf_amount;
        /// <summary>
        /// Static, so every instance of this class shares one map; it has no initializer and stays
        /// null until something assigns it.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Write-only: there is no getter, so a value set here cannot be read back through the
        /// property.
        /// </summary>
        public string IconPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public int CurrencyValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountConflictCurrencyItem()
        {
        }
        /// <summary>
        /// One of two constructors; callers can name the currency at creation instead of setting
        /// Currency afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AccountConflictCurrencyItem(string currency)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDisplay()
        {
        }
        /// <summary>
        /// An explicit interface implementation, so it can only be called through an IFastAccess
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
