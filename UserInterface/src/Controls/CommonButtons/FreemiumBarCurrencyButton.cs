/*
 * A currency strip button, 200 by 130, whose Init adds the "ui_lobby_currency_strip" frame and
 * offsets the pivot. Setting Currency chooses an icon path for known currency types. IconPath
 * rebuilds the icon loader at 1.25 scale, turns on show_value and refreshes. CurrencyValue
 * rebuilds a right-aligned value text.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Controls.CommonButtons
{
    public class FreemiumBarCurrencyButton : ButtonBase, IFastAccess
    {
        BitmapBase asset_frame;

        TextBase asset_currency;

        TextBase asset_value;

        ImageLoader asset_icon;

        bool show_value = false;

        /// <summary>
        /// This form sets no currency, so the strip shows no icon until Currency or IconPath is
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FreemiumBarCurrencyButton() : base(true, 200, 130) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FreemiumBarCurrencyButton(string currency) : base(true, 200, 130)
        {
            // The currency is applied after the base constructor has run, and it goes through the
            // same switch as any later set.
            Currency = currency;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            base.Init();

            asset_frame = new BitmapBase { Img = "ui_lobby_currency_strip" };
            AddChild(asset_frame);

            // The pivot is moved to (-38, -52) after the frame is added.
            Pivot = new Ixtarex.Engine.IntPoint(-38, -52);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
            base.Destroy();
        }

    #region Currency Value

        public string IconPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The old loader is handed to SafePlace.Get. A new loader is placed at (12, -10)
                // with mouse events disabled.
                SafePlace.Get(ref asset_icon);

                asset_icon = new ImageLoader { X = 12, Y = -10, MouseEnabled = false };
                AddChild(asset_icon);

                asset_icon.ImagePath = value;

                // A scale of 1.25 on both axes draws a 40-pixel image at 50 pixels.
                asset_icon.ScaleX = 1.25f;
                asset_icon.ScaleY = 1.25f;

                // The currency text child is also handed to SafePlace.Get, and this setter creates
                // no replacement for it.
                SafePlace.Get(ref asset_currency);

                // show_value is set before RefreshDisplay so the refresh runs with the value
                // shown.
                show_value = true;

                RefreshDisplay();
            }
        }

        public string Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only CurrencyTypes.BANK_CHAMPION_CREDITS is handled. Any other value leaves the
                // icon and the handlers unchanged.
                switch(value)
                {
                    case CurrencyTypes.BANK_CHAMPION_CREDITS:
                        IconPath = "ui_common_bank_cc_icon";
                        // A tap only logs an error through Ixtarex.Log, and no shop is opened from
                        // this handler.
                        TouchTap += (object _sender, TouchEventArgs _param) =>
                        {
                                    Ixtarex.Log.Error("Currently not able to open shop with a entrypoint.");
                        };

                        break;
                }
            }
        }

        public int CurrencyValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SafePlace.Get(ref asset_value);

                // Each set replaces the text child. The new text sits at (0, 1), is right-aligned
                // within its text box, and ignores mouse events.
                asset_value = new TextBase { X = 0, Y = 1, Align = TextFormatAlign.RIGHT, MouseEnabled = false };
                AddChild(asset_value);

                asset_value.Text = value.ToString();
            }
        }

        public int MaxEnergyValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public Time EnergyRefillTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        #region Label

        #endregion

        #endregion

        #region Refresh

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshDisplay()
        {
        }

        #endregion

        #region Handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CurrencyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefillTimerCompleteHandler(object sender, object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideRefillTimer()
        {
        }

        #endregion

        #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
