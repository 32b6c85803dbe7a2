/*
 * A purchase button on a VFXButton whose icon, label and cost children can be swapped through
 * asset setters. Each swap hands the old child to SafePlace.Get, installs the new one with mouse
 * events off, and refreshes. CurrencyId and Cost are only stored. RefreshDisplay enables the
 * button only while the player profile holds at least the cost in that currency. Setting
 * CurrencyId or Cost does not refresh, so the enabled state catches up on the next refresh, for
 * example after a label or asset set.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

using System.Runtime.CompilerServices;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.CommonButtons
{
    public class PurchaseButton : VFXButton, IFastAccess
    {
        /// <summary>
        /// These are protected so that subclasses overriding the virtual RefreshDisplay can reach
        /// the display children.
        /// </summary>
        protected ImageLoaderBase ImageIcon;
        protected TextBase LabelText;
        protected TextBase CostText;
        /// <summary>
        /// While this is null, RefreshDisplay leaves the enabled state as it is.
        /// </summary>
        private string currencyId;
        /// <summary>
        /// This is compared against the currency amount in RefreshDisplay. For example, a cost of
        /// 100 with a balance of 99 disables the button, and a balance of 100 enables it.
        /// </summary>
        private float cost;

    #region Properties

        public override bool ShowThrobber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == false)
                {
                }
            }
        }

        public string CurrencySymbol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RefreshDisplay();
            }
        }

        public string CurrencyId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value is stored without a refresh, so the affordability check waits for the
                // next RefreshDisplay call.
                currencyId = value;
            }
        }

        public float Cost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Like CurrencyId, the cost is only stored here.
                cost = value;
            }
        }

        public string Label
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RefreshDisplay();
            }
        }

        public string LabelID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RefreshDisplay();
            }
        }

        public ImageLoaderBase IconAsset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The old icon goes through SafePlace.Get first. Passing null as the new value
                // throws NullReferenceException when MouseEnabled is set.
                SafePlace.Get(ref ImageIcon);

                ImageIcon = value;

                ImageIcon.MouseEnabled = false;

                RefreshDisplay();
            }
        }

        public TextBase LabelAsset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This follows the same replace pattern as IconAsset. A null value throws on the
                // next member access.
                SafePlace.Get(ref LabelText);

                LabelText = value;

                LabelText.MouseEnabled = false;

                RefreshDisplay();
            }
        }

        public TextBase CostAsset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This follows the same replace pattern. A null value throws when MouseEnabled is
                // set.
                SafePlace.Get(ref CostText);

                CostText = value;

                CostText.MouseEnabled = false;

                RefreshDisplay();
            }
        }

    #endregion

        /// <summary>
        /// This uses the "ui_lobby_purcahse_button_frame" background with the base defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PurchaseButton() : base(true, "ui_lobby_purcahse_button_frame")
        {

        }

        /// <summary>
        /// The default frame with the icon's size and place given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PurchaseButton(float iconWidth, float iconHeight, float iconX, float iconY)
            : this("ui_lobby_purcahse_button_frame", iconWidth, iconHeight, iconX, iconY) { }

        /// <summary>
        /// The base constructor receives the background, 0xFFFFFFFF as its color argument,
        /// isCentered and heightboundRatio.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PurchaseButton(string background,
                               float iconWidth = 90, float iconHeight = 90, float iconX = 0, float iconY = 0,
                               float costX = 0, float costY = 0, float distance = 20, float labelX = 0, float labelY = 0,
                               bool isCentered = true, float heightboundRatio = 1f)
            : base(true, background, null, 0xFFFFFFFF, isCentered, heightboundRatio) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RefreshDisplay()
        {
            // A cost in a currency can be paid only while the profile's wallet holds it.
            if (currencyId != null)
                SetEnabled(PlayerProfileBridge.Instance.PlayerProfile.GetCurrencyAmount(currencyId) >= cost);
        }

        #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            
        }

        #endregion
    }
}
