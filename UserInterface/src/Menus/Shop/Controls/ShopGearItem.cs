/*
 * A shop entry for a gear item that extends GearFullInfoItem and overrides its Init and Destroy
 * lifecycle hooks. It declares private handlers for touch-hold and touch-tap. The class is
 * internal, so only this assembly can create it. Its one constructor takes no arguments and chains
 * implicitly to the base's parameterless constructor.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Controls.GearItem;
using UserInterface.Menus.Controls.Confirmation;
using UserInterface.Menus.Shop;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Shop.Controls
{
    internal class ShopGearItem : GearFullInfoItem, IFastAccess
    {
        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public ShopGearItem()
        {
        }

        #endregion

        #region --- METHODS (PROTECTED) ---

        [M(O.NoInlining)]
        protected override void Init()
        {
        }

        [M(O.NoInlining)]
        protected override void Destroy()
        {
        }

        /// <summary>
        /// The sender-plus-TouchEventArgs signature matches the engine's touch events, so it can be
        /// subscribed to a hold gesture.
        /// </summary>
        [M(O.NoInlining)]
        private void TouchHoldHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        [M(O.NoInlining)]
        private void TouchTapHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs e)
        {
        }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
