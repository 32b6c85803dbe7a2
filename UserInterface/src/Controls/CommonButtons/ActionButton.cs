/*
 * A button drawn from the "ui_pvp_aggressive_button" asset, with write-only cooldown, cost,
 * icon-path and currency-icon settings. These values can be set directly or by token through
 * IFastAccess.SetFastValue, which sends each known GDPropertyTokens constant to the matching
 * property setter.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

using System.Runtime.CompilerServices;

using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.CommonButtons
{
    public class ActionButton : ButtonBase, IFastAccess
    {
    #region Properties

        public int Cooldown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public int Cost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public string IconPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public CurrencyIcon AssetCurrencyIcon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

    #endregion

        /// <summary>
        /// The base constructor always receives true, the fixed asset name and null, whatever
        /// currencyId is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionButton(string currencyId = "") : base(true, "ui_pvp_aggressive_button", null)
        {

        }

        #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The token selects which property receives the boxed value. The level argument plays
            // no part in choosing.
            switch (token)
            {
                case GDPropertyTokens.ACTION_BUTTON_COOLDOWN:
                    // Unboxing with (int) needs a boxed int exactly. A boxed long or float such as
                    // 5L or 5f throws InvalidCastException here.
                    Cooldown = (int)value;
                    break;

                case GDPropertyTokens.ACTION_BUTTON_COST:
                    Cost = (int)value;
                    break;

                case GDPropertyTokens.ACTION_BUTTON_ICONPATH:
                    // A (string) cast lets null through and throws on any other type.
                    IconPath = (string)value;
                    break;

                case GDPropertyTokens.ACTION_BUTTON_CURRENCY_ICON_ASSET:
                    // The as operator gives null instead of throwing, so a value of the wrong type
                    // sets the currency icon to null.
                    AssetCurrencyIcon = value as CurrencyIcon;
                    break;

                // Tokens that match no case are ignored without error.
                default:
                    break;
            }
        }

        #endregion
    }
}
