/*
 * A root manager for the social hub that inherits all of RootMeta's setup: the same bridges,
 * tutorial and controls, menu and pop-up registrations, and the FirstLoading start. It overrides
 * none of those hooks, and its constructor only chains to RootMeta's.
 */
#region --- IMPORTS ---

using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Menus.Controls.Confirmation;
using UserInterface.Menus.HelperMenus.Confirmation;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Menus.TeamSelection;
using Ixtarex.Engine.UI.Flash.Text;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

#endregion

namespace UserInterface
{
    public class RootSocialHub : RootMeta, IFastAccess
    {
        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public RootSocialHub()
            : base() 
        {
        }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
