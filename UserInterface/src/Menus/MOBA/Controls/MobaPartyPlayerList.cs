using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.Moba;
using Ixtarex.Util;
using Ixtarex.Aspects;

using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// MobaPartyPlayerList.
    /// </summary>
    public class MobaPartyPlayerList : TeamLoadoutList, IFastAccess
    {
        /// <summary>
        /// Players number.
        /// </summary>
        public int ItemCount { [MethodImpl(MethodImplOptions.NoInlining)] set { ((ListView)this).ItemCount = value; } }

        /// <summary>
        /// The party's players as the list shows them, and the buffs and runes they take into the match.
        /// </summary>
        public System.Collections.Generic.List<PlayerVO> Players { get; private set; } = new System.Collections.Generic.List<PlayerVO>();

        public System.Collections.Generic.List<string> Buffs { get; private set; } = new System.Collections.Generic.List<string>();

        public System.Collections.Generic.List<string> Runes { get; private set; } = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Shows the party's players: a portrait of each one's champion, in their order (none without
        /// players); the buffs and runes they take are kept beside them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowLoadout(System.Collections.Generic.List<string> buffs, System.Collections.Generic.List<string> runes, System.Collections.Generic.List<PlayerVO> players)
        {
            Players = players ?? new System.Collections.Generic.List<PlayerVO>();
            Buffs = buffs ?? new System.Collections.Generic.List<string>();
            Runes = runes ?? new System.Collections.Generic.List<string>();
            Champions = Players.ConvertAll(player => player.SelectedChampionVo);
            ItemCount = Players.Count;
            for (int i = 0; i < Players.Count; i++)
                (GetItemAt(i) as UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem)?.ChampionVO = Players[i].SelectedChampionVo;
        }

        #region constructor
        /// <summary>
        /// Override, so member setup requested by the base list runs this version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitMembers()
        {
            // The party's places are the team list's: its champions' portraits.
            base.InitMembers();
        }

        /// <summary>
        /// OnAddedToStage method will be called automatically after instance is added to the display list.
        /// </summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="e">Event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AddedToStageHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// OnRemovedFromStage method will be called automatically after instance is removed from the display list.
        /// </summary>
        /// /// <param name="sender">object that sent the event</param>
        /// <param name="e">Event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RemovedFromStageHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Override of the TeamLoadoutList layout hook; MobaCustomPartyPlayerList replaces it
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshItemsLayout()
        {
        }

        /// <summary>
        /// Protected rather than private, so subclasses such as MobaCustomPartyPlayerList can reach
        /// this handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void KickBtnsTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Virtual so that MobaCustomPartyPlayerList can replace removal, and calls through this
        /// type then reach the override.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RemovePlayer(int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearPlayers()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaPartyPlayerList()
        {
        }

        #endregion //---- constructor ----x

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IFastAccess
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
