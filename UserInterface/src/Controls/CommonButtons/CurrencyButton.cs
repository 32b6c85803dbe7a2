/*
 * A currency button with a label, a numeric value and a currency icon. It is built either from a
 * background image path or as a plain colored rectangle, 412 by 140 with color 0xD35400 by
 * default. The icon and value children are rebuilt on every set: the old child is first handed to
 * SafePlace.Get by reference, then a new one is created and added. Entering the disabled state
 * runs the base state change and then refreshes the display.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Controls.CommonButtons
{
    public class CurrencyButton : ButtonBase, IFastAccess
    {
        TextBase asset_label;

        TextBase asset_value;

        ImageLoaderBase asset_icon;

        /// <summary>
        /// This form takes its look from the image at backgroundPath instead of a colored
        /// rectangle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurrencyButton(string backgroundPath) : base(true, backgroundPath) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurrencyButton(float width = 412, float height = 140, uint color = 0xD35400) : base(true, width, height, color, false) { }

    #region Parameters

    #region Label

        public TextFormatAlign LabelPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The alignment is applied only while a label child exists. It is not remembered
                // for a label added later.
                if (asset_label != null)
                {
                    asset_label.Align = value;
                }
            }
        }

        public string CurrencyIconPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The previous loader goes through SafePlace.Get before the field is replaced. A
                // new loader is then made on every set, with mouse events disabled so touches fall
                // through to the button.
                SafePlace.Get(ref asset_icon);

                asset_icon = new ImageLoaderBase { MouseEnabled = false };
                AddChild(asset_icon);

                // The image path is assigned after the loader joins the display list.
                asset_icon.ImagePath = value;
            }
        }

        public int CurrencyValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value text follows the same replace-then-add pattern as the icon.
                SafePlace.Get(ref asset_value);

                asset_value = new TextBase { MouseEnabled = false };
                AddChild(asset_value);

                // The integer is written with ToString(), so 1500 shows as "1500" with no grouping
                // and -5 shows as "-5".
                asset_value.Text = value.ToString();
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
            // The base state is applied before the refresh, so RefreshDisplay sees the disabled
            // state.
            base.SetDisabledState();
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
