/*
 * A list node for the adventure menu that derives from the project's own ListBase. The global::
 * path picks UserInterface.Components.ListBase out of the several imported namespaces. The node
 * adds only a parameterless constructor chaining to the base and an explicit IFastAccess member.
 */
#region --- IMPORTS ---

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using Ixtarex.Engine.UI;
using UserInterface.Controls.ChampionPortraitItem;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

#endregion

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    public class AdventureListNode : global::UserInterface.Components.ListBase, IFastAccess
    {
        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public AdventureListNode()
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
