using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Controls.CommonMisc
{
    /// <summary>
    /// Scrollable list that also implements the engine IList and IFastAccess.
    /// </summary>
    public class SlopedItemList : ScrollableListBase, Ixtarex.Engine.UI.Controls.List.IList, IFastAccess
    {
        /// <summary>
        /// Write-only through DeltaX, and 0 until set.
        /// </summary>
        private float deltaX;

        /// <summary>
        /// Pause and resume don't nest. One ResumeScrolling turns scrolling back on after any
        /// number of PauseScrolling calls.
        /// </summary>
        [M(O.NoInlining)]
        public void PauseScrolling()
        {
            scrollEnabled = false;
        }
        
        /// <summary>
        /// Sets the flag unconditionally, even if scrolling was never paused.
        /// </summary>
        [M(O.NoInlining)]
        public void ResumeScrolling()
        {
            scrollEnabled = true;
        }
     
        /// <summary>
        /// set an additional offset to apply on X coordonate in case the list is composed by items
        /// with registration point different from top left corner, defaul is 0
        /// </summary>
        public float DeltaX { [M(O.NoInlining)] set { deltaX = value; } }

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
