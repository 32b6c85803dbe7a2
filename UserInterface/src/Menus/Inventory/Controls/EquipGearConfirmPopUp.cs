/*
 * Confirmation pop-up for equipping gear. Confirm and cancel both close it, remove it from the
 * current menu and report the choice as true or false through the inherited OnClosed callback,
 * which may be null.
 */
#region

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

#endregion

namespace UserInterface.Menus.Inventory.Controls
{
    public class EquipGearConfirmPopUp : ChampionInventoryWarningPopUp, IFastAccess
    {
        private int _ignoreCnt;

        public int DisplayStar;
        public int Cost;

        private ButtonBase btn_confirm;
        private ButtonBase btn_cancel;

        public EquipGearConfirmPopUp()
        {
            InitSymbols();
        }

        protected override void RegisterEventListeners()
        {
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
            btn_cancel.TouchEnd += CancelTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
            btn_cancel.TouchEnd -= CancelTouchEndHandler;
        }

        public override void Show()
        {
        }


        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The pop-up is closed and removed before the callback runs, so work started by the
            // callback, such as an equip request and redraw, happens after the pop-up has left the
            // menu.
            Close();
            Root.CurrentMenu.RemovePopUp();
            OnClosed?.Invoke(true);
        }

        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Cancel follows the same order as confirm and reports false, so the receiver can tell
            // the two apart only by that value.
            Close();
            Root.CurrentMenu.RemovePopUp();
            OnClosed?.Invoke(false);
        }

        private void CheckBoxTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
