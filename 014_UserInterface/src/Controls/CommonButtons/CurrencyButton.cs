using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// Counter button for one currency. The label, value and icon are added as children only when
    /// their properties are set.
    /// </summary>
    public class CurrencyButton : ButtonBase, IFastAccess
    {
        LabelAsset asset_label;

        ValueLabel asset_value;

        ImageLoaderBase asset_icon;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurrencyButton(string backgroundPath) : base(true, backgroundPath) { }

        /// <summary>
        /// Defaults build a 412 by 140 solid-colour button; the colour goes to the base as a packed
        /// RGB value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurrencyButton(float width = 412, float height = 140, uint color = 0xD35400) : base(true, width, height, color, false) { }

    #region Parameters

    #region Label

        public LabelPositions LabelPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A position set before the label exists is dropped, not kept for later.
                if (asset_label != null)
                {
                    asset_label.Position = value;
                    asset_label.Align();
                }
            }
        }

        public string CurrencyIconPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The old icon reference goes through SafePlace.Get before a new ImageLoader child
                // takes its place, so each set builds a fresh loader.
                SafePlace.Get(ref asset_icon);

                // Not touchable, so taps on the icon reach the button.
                asset_icon = AddChild<ImageLoader>(touchable: false);

                asset_icon.LoadImage(value, false);
            }
        }

        public int CurrencyValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SafePlace.Get(ref asset_value);

                asset_value = AddChild<ValueLabel>(touchable: false);

                asset_value.Number = value;

                // Aligned after Number is assigned, so placement follows the new value.
                asset_value.Align();
            }
        }

        public float ValuePosOffest
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public float LabelPosOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

    #endregion

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Init()
        {
        }

        #region States 

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDisabledState()
        {
            base.SetDisabledState();
            // Runs after the base switches state, so the refresh sees the disabled state.
            RefreshDisplay();
        }

    #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshDisplay()
        {
        }

        #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
