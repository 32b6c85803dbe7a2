using System.Runtime.CompilerServices;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GearItem;
using Ixtarex.Aspects;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.Main.Controls
{
    public class MainTabButton : RedDotButton, IFastAccess
    {
        #region Public properties

        public string IconUri { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public int TabIndex { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        #endregion

        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainTabButton(string icon)
        {
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }

}
