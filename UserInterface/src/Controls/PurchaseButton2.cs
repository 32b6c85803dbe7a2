/*
 * A purchase button whose label and cost are written through set-only properties: the label is
 * looked up from a localization id, and the cost is written as formatted number text.
 */
using Game;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Controls
{
	public class PurchaseButton2 : PurchaseButton, IFastAccess
    {
        /// <summary>
        /// Takes a localization id, not display text; the string the world's localization returns
        /// for it becomes the label.
        /// </summary>
        public string LabelID { set => LabelText.Text = Ixtarex.Engine.GameApplication.Instance.World.Localization.Get(value); }
        /// <summary>
        /// Only the formatted text is kept in CostText; the float itself is not stored.
        /// </summary>
        public float Cost { set => CostText.Text = StringFormat.NumberFormat(value); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PurchaseButton2(int iconWidth, int iconHeight, int iconX, int iconY) : base(iconWidth, iconHeight, iconX, iconY)
        {

        }

        /// <summary>
        /// Passes zero for the icon's width, height and position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PurchaseButton2() : base(0, 0, 0, 0)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshDisplay()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshText()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
