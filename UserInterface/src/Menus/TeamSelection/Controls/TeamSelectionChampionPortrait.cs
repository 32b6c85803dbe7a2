/*
 * A champion portrait for team selection that extends ChampionPortraitItem with three flags,
 * strongest, leader and leader selected, set by callers through write-only properties. It
 * overrides RefreshData and TouchHoldHandler, so base code that invokes those virtuals runs these
 * versions. The full global:: path names the base class unambiguously, because a namespace with
 * the same name, ChampionPortraitItem, is also imported.
 */
#region --- IMPORTS ---

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

#endregion

namespace UserInterface.Menus.TeamSelection.Controls
{
    public class TeamSelectionChampionPortrait : global::UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem, IFastAccess
    {
        #region --- MEMBERS ---

        private bool isStrongest;

        private bool isLeader;

        private bool isLeaderSelected;

        #endregion

        #region --- PROPERTIES ---

        public bool IsStrongest { [M(O.NoInlining)] set { isStrongest = value; } }

        public bool IsLeader { [M(O.NoInlining)] set { isLeader = value; } }

        public bool IsLeaderSelected { [M(O.NoInlining)] set { isLeaderSelected = value; } }

        #endregion

        #region --- CONSTRUCTORS ---
        
        [M(O.NoInlining)]
        public TeamSelectionChampionPortrait()
            : base()
        {
        }
        
        #endregion

        #region --- METHODS (PROTECTED) ---

        [M(O.NoInlining)]
        protected override void RefreshData()
        {
        }

        /// <summary>
        /// As an override, it must keep the base handler's sender and TouchEventArgs signature.
        /// </summary>
        [M(O.NoInlining)]
        protected override void TouchHoldHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        #endregion

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
