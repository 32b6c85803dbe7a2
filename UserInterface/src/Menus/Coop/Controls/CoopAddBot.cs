/*
 * A PopUp that opens with a player, a champion list and a callback taking a string and an int. The
 * Show overload copies the player's fed ID, the list and the callback into properties, then calls
 * the parameterless Show override. Those properties, plus a current selection id and write-only
 * reserved ids, hold the pop-up's state. Close, confirm and champion list handlers take touch and
 * list view item events, and IFastAccess is implemented explicitly with a static map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtarex.Aspects;
using UI = UserInterface.Components;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.ChampionPortraitItem;
using ChampionPortraitSmall = UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls;

namespace UserInterface.Menus.Coop.Controls
{
    public class CoopAddBot : UserInterface.Components.PopUp, IFastAccess
    {
        /// <summary>
        /// Reachable only through the write-only ReservedIds property. No getter exists.
        /// </summary>
        private IEnumerable<int> reservedIds;

        /// <summary>
        /// Starts as an empty list, so Champions returns a non-null list before any assignment.
        /// Show or the setter can still replace it with null.
        /// </summary>
        private List<ChampionVO> champions = new List<ChampionVO>();

        private string playerId;

        /// <summary>
        /// Null until set through Callback or the Show overload, so readers should not assume a
        /// delegate is present.
        /// </summary>
        private Action<string, int> callback;

        /// <summary>
        /// An int field, so CurrentSelectionId reads 0 until something sets it.
        /// </summary>
        private int currentSelectionId;

        private UserInterface.Components.TextBase tf_title;

        public IEnumerable<int> ReservedIds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public List<ChampionVO> Champions
        {
            get { return champions; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stores the reference as given: the list is not copied, so later changes the
                // caller makes to it appear here.
                champions = value;
            }
        }

        public string PlayerId
        {
            get { return playerId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Plain assignment with no validation, so null or any string is accepted.
                playerId = value;
            }
        }

        public Action<string, int> Callback
        {
            get { return callback; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                callback = value;
            }
        }

        public int CurrentSelectionId
        {
            get { return currentSelectionId; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                currentSelectionId = value;
            }
        }

        /// <summary>
        /// NoInlining keeps the JIT from inlining this constructor and the other marked members.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CoopAddBot()
        {

        }

        /// <summary>
        /// Paired with UnregisterEventListeners. A handler attached here belongs in the detach list
        /// there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Show()
        {

        }

        /// <summary>
        /// The pop-up opens for that player's bot: the champions it offers (as the filter keeps them) and the
        /// callback hearing the pick.
        /// </summary>
        public void Show(UserInterface.Bridges.PlayerProfile.VO.PlayerVO player, List<ChampionVO> champions, UserInterface.Bridges.PlayerProfile.ChampionFilter filter, bool isBot, Action<string, int> callback, bool isLeader, bool closable)
        {
            // The null-conditional read gives a null PlayerId for a null player instead of
            // throwing. For example, Show(null, list, ...) leaves PlayerId null but still sets
            // Champions and Callback.
            PlayerId = player?.FedId;
            // Goes through the property setter, so the caller's list replaces the initial empty
            // list by reference.
            Champions = champions;
            Callback = callback;
            // Called last, so the parameterless Show override runs with PlayerId, Champions and
            // Callback already assigned.
            Show();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Hide()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        /// <summary>
        /// Touch-end handler distinct from CloseTouchEndHandler, though both take the same
        /// TouchEventArgs signature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// Select and deselect handlers come as a pair on ListViewItemEventArgs, so any selection
        /// state set in one has its counterpart in the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference. The
        /// SuppressMessage attribute turns off code analysis rule CA1800 for this method only.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// Static, so every CoopAddBot instance shares this one FastTokenKey-to-int map.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
