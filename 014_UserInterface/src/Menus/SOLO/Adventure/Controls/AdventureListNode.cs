#region --- IMPORTS ---

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using Ixtarex.Engine.UI.ComponentManager;
using Ixtarex.Engine.UI.Flex.Core;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.Debug;
using Ixtarex.Engine.UI.Collections;
using Ixtarex.Engine.UI.Flex.Extensions;
using Ixtarex.Engine.UI.Flash.Data;
using Ixtarex.Engine.UI.Composition.Generator;
using UserInterface.Menus.Factories;
using UserInterface.Caches;
using UserInterface.Menus.SOLO.Adventure.Models;
using UserInterface.Menus.Common.Controls;
using UserInterface.Menus.COOP;
using UserInterface.Controls.Common;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.Icons;
using UserInterface.Models;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

#endregion

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    /// <summary>
    /// The fully qualified base keeps ListBase unambiguous among the many namespaces imported
    /// above.
    /// </summary>
    public class AdventureListNode : global::UserInterface.Components.ListBase, IFastAccess
    {
        #region --- CONSTRUCTORS ---

        [M(O.NoInlining)]
        public AdventureListNode()
            : base()
        {
        }


        #endregion

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
