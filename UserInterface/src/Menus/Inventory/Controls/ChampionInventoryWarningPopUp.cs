/*
 * Abstract base for the inventory warning pop-ups. It holds the title, description and checkbox
 * parts for subclasses, plus an OnClosed callback that subclasses call with the user's choice.
 */
#region

using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;

#endregion

namespace UserInterface.Menus.Inventory.Controls
{
    public abstract class ChampionInventoryWarningPopUp : PopUp, IFastAccess
    {
        private Action<bool> onClosed;

        protected TextBase tf_title;
        protected TextBase tf_desc;
        protected Sprite mc_checkBox;

        /// <summary>
        /// This may be null, so callers invoke it with ?..
        /// </summary>
        public Action<bool> OnClosed
        {
            get { return onClosed; }
            set { onClosed = value; }
        }

        public ChampionInventoryWarningPopUp()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
