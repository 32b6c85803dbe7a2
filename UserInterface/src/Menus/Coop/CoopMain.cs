/*
 * Declares two types: CoopMainParam, a single-flag argument object, and CoopMain, a MenuBase
 * screen. CoopMain receives an event object, a difficulty, a drop table, received rewards, reward
 * limits and a battle-rating flag through write-only properties, and holds display fields for a
 * boss portrait, element, texts, battle rating, reward and strategy holders and arrows. It reacts
 * to menu push, pop and focus through base overrides. Private handlers cover touches, reward list
 * item data, scrolling, event end and a pop-up answer. Init defers to base.Init, and IFastAccess
 * is implemented explicitly with a static map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Game;
using Chat = UserInterface.Bridges.Chat;
using UI = UserInterface.Components;
using UserInterface.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.Coop
{
    /// <summary>
    /// Parameter object whose only member is the public SkipEnterView field. Being a bool field, it
    /// is false unless a caller sets it.
    /// </summary>
    public class CoopMainParam
    {
        public bool SkipEnterView;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CoopMainParam()
        {

        }
    }

    public class CoopMain : MenuBase, IFastAccess
    {
        private Tween tween_eventEndTimer;

        /// <summary>
        /// The field shares its name with its type. Under C#'s name lookup rules,
        /// MultiplayerBridge.Member can bind to either the instance field or a static member of the
        /// type. Renaming one of them changes how such expressions resolve.
        /// </summary>
        private MultiplayerBridge MultiplayerBridge;

        private TimeLimitedCOOPBossEvent coopEvent;

        /// <summary>
        /// Holds a Difficulty value, written only through the CoopDifficulty setter from outside.
        /// </summary>
        private Difficulty coopDifficulty;

        private DropTableVO dropTableVo;

        /// <summary>
        /// Both reward lists are null until assigned, since neither field has an initializer.
        /// </summary>
        private List<RewardVO> receivedRewards;

        private List<RewardVO> rewardLimits;

        /// <summary>
        /// A bool field, so it is false until HasRequiredBattleRating is set.
        /// </summary>
        private bool hasRequiredBattleRating;

        private ChampionPortraitBase mc_boss;

        private ElementIcon mc_element;

        private TextBase tf_bossName;

        private TextBase tf_availability;

        private TextBase tf_capacity;

        private TextBase tf_min;

        private BattleRating mc_battleRating;

        private Sprite mc_rewardHolder;

        private TextBase tf_rewardsLabel;

        private Sprite mc_strategyHolder;

        private TextBase tf_strategyTitle;

        private Sprite mc_strategiesScrollFill;

        private TextBase tf_summonedAddsLabel;

        private BitmapBase mc_arrowTop;

        private BitmapBase mc_arrowBottom;

        /// <summary>
        /// Set-only like every property of CoopMain: callers push state in but cannot read it back
        /// through these members.
        /// </summary>
        public TimeLimitedCOOPBossEvent CoopEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public Difficulty CoopDifficulty
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public DropTableVO DropTableVo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public List<RewardVO> ReceivedRewards
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public List<RewardVO> RewardLimits
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public bool HasRequiredBattleRating
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CoopMain()
        {

        }

        /// <summary>
        /// Calls base.Init() so the MenuBase setup still runs. Any code added here should keep that
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// OnPush receives MenuEventArgs while OnPop receives plain EventArgs, so only a push
        /// carries menu-specific arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPop(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Paired with UnregisterFocusedListeners. A listener added here belongs in the removal
        /// list there too.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Takes ListViewItemEventArgs, so it fits an item data event of a list view, unlike the
        /// touch handlers around it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Takes a single object argument, the shape of a callback that passes an untyped
        /// parameter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnEventEnded(object param)
        {

        }

        /// <summary>
        /// Receives a PopUpAnswer from a pop-up, so it is the point where the answer given to that
        /// pop-up can be examined.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EventEndedPopupCallback(object sender, PopUpAnswer args)
        {

        }

        /// <summary>
        /// Takes only the sender, unlike the touch handlers, which also receive TouchEventArgs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ScrollPaneScrollHandler(object sender)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RewardsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StrategyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LeaderboardTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshStrategyData()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshDifficultyData()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshDropInfo()
        {

        }

        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference.
        /// CA1800 is suppressed for this method alone.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// Static, so one FastTokenKey-to-int map serves every CoopMain instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
