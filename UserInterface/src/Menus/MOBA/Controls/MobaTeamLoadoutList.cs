using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.Moba;

using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using Ixtarex.Util;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code for MobaTeamLoadoutList component.
    /// </summary>
    public class MobaTeamLoadoutList : TeamLoadoutList, IFastAccess
    {
        /// <summary>
        /// The private setter stops callers from swapping out the list, but List&lt;T&gt; still
        /// lets them add, remove or reorder its items.
        /// </summary>
        public List<TextBase> list_names { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
        /// <summary>
        /// Same rule as list_names: the list reference is fixed from outside, but its contents are
        /// not.
        /// </summary>
        public List<TextBase> list_qMark { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

        #region constructor

        /// <summary>
        /// Override of the TeamLoadoutList layout hook, so the base list's layout calls reach this
        /// version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshItemsLayout()
        {
        }

        /// <summary>
        /// Sets list items locked + locked for 5v5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFiveVsFiveLayout()
        {
        }

        /// <summary>
        /// Private, like SetFiveVsFiveLayout, so this layout is only chosen from inside this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOneVsOneLayout()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaTeamLoadoutList()
        {
        }

        #endregion //---- constructor ----

        /// <summary>
        /// Draws locks for each champion portrait item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DrawLocks()
        {
        }

        /// <summary>
        /// Not virtual, so which RemovePlayer runs is decided by the static type of the reference
        /// used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePlayer(int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearPlayers()
        {
        }

        /// <summary>
        /// How many of the team's players are ready.
        /// </summary>
        public int isSelectReady { get; set; }

        /// <summary>
        /// The team's players as the list shows them, and the buffs and runes they take into the match.
        /// </summary>
        public List<PlayerVO> Players { get; private set; } = new List<PlayerVO>();

        public List<string> Buffs { get; private set; } = new List<string>();

        public List<string> Runes { get; private set; } = new List<string>();

        /// <summary>
        /// Shows the team's players: a portrait of each one's champion, in their order; the buffs and runes
        /// they take are kept beside them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowLoadout(List<string> buffs, List<string> runes, List<PlayerVO> players)
        {
            Players = players ?? new List<PlayerVO>();
            Buffs = buffs ?? new List<string>();
            Runes = runes ?? new List<string>();
            Champions = Players.ConvertAll(player => player.SelectedChampionVo);
            ((ListView)this).ItemCount = Players.Count;
            for (int i = 0; i < Players.Count; i++)
                (GetItemAt(i) as ChampionPortraitItem)?.ChampionVO = Players[i].SelectedChampionVo;
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IFastAccess
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
