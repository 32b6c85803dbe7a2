using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GearItem;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Util;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.PowerUp.Controls
{
    /// <summary>
    /// Gear item for Upgrade catergory: normal, special and mythic
    /// </summary>
    internal class UpgradeGearItem : GearFullInfoItem, IFastAccess
    {
        #region propeties

        public bool HasNews { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        #endregion //---- properties ----

        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpgradeGearItem()
        {
        }

        #endregion //---- Constructors and Destructors ----

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
        }

        //------------------------------------------------------------------------------------
        #region Event Handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }

        #endregion //---- Event Handlers ----
    }
}
