/*
 * Declares a guild war result screen built on MenuBase and two reward pop-ups built on PopUpMenu,
 * each pop-up paired with a plain parameter class whose fields (reward list, multiplier, bool
 * callback) match the pop-up's settable properties. The result screen holds fields for an outcome
 * of its private three-value enum, champion lists for both sides with R1 and R2 suffixes, four
 * animation delays, a VFX holder with its instance list, and a level-up pop-up. Each menu goes
 * through its base class via the overrides Init, OnPush, OnFocusIn and OnPop, with listener
 * registration split into focused register and unregister hooks. All three menus implement
 * IFastAccess through an explicit SetFastValue, and each keeps its own static token map.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Content;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.LevelUp;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Menus.Setting.Controls;

namespace UserInterface.Menus.ActionResult
{
    /// <summary>
    /// The nested enum GuildwarResult differs from this class name only in the case of one letter,
    /// so GuildwarResult in the member signatures below means the enum, not this class.
    /// </summary>
    internal class GuildWarResult : MenuBase, IFastAccess
    {
        /// <summary>
        /// Only a setter is declared, so a manager can be assigned here but not read back through
        /// this property; PlayVFX also takes a manager as an optional argument.
        /// </summary>
        public VFXManager VfxManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// This has to stay private because its type is the private nested enum; making it more
        /// visible without also widening the enum would not compile. The backing field
        /// _attackResult has the same enum type.
        /// </summary>
        private GuildwarResult AttackResult
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// This is one of four write-only int delays (title, avatar, round, buttons), each with an
        /// int backing field further down. The public names keep the spelling Animatio, so renaming
        /// them breaks any code that assigns them.
        /// </summary>
        public int TitleAnimatioDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int AvatarAnimatioDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int RoundAnimatioDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int ButtonsAnimatioDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GuildWarResult()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
        }

        /// <summary>
        /// This handler receives MenuEventArgs on push, while OnFocusIn and OnPop receive plain
        /// EventArgs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPop(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Because this is async void, callers cannot await its completion or catch its exceptions,
        /// so nothing that must follow the effect can assume it has finished when the call returns.
        /// vfxManager is null when the argument is omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseVFX()
        {
        }

        /// <summary>
        /// The four Play…Animation methods each take a single object argument, the shape of a
        /// one-argument callback, and each pairs with one of the four delay properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayButtonAnimation(object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayRoundAnimation(object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayAvatarAnimation(object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayTitleAnimation(object param)
        {
        }

        /// <summary>
        /// param defaults to null, so this can be called directly with no argument as well as
        /// through a one-object callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowLevelUp(object param = null)
        {
        }

        /// <summary>
        /// The touch handlers share the (object sender, TouchEventArgs) event-handler shape, while
        /// RewardItemTapHandler takes ListViewItemEventArgs from a list view item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// There are three debug handlers, one for each enum value: defeat, victory and draw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugShowDefeatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugShowVictoryTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugShowDrawTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// This has to be private because its parameter type is the private nested enum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void reshowAnimation(GuildwarResult result)
        {
        }

        /// <summary>
        /// As an explicit interface implementation, this is reachable only through an IFastAccess
        /// reference, not through a GuildWarResult variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        /// <summary>
        /// There are four champion lists in all: player and opponent, each with an R1 and an R2
        /// list; mc_round1 and mc_round2 are the matching pair of GuildwarResultItem fields.
        /// </summary>
        private List<ChampionVO> opponentChampionListR1;

        private List<ChampionVO> opponentChampionListR2;

        private List<ChampionVO> playerChampionListR1;

        private List<ChampionVO> playerChampionListR2;

        private GuildwarResult _attackResult;

        private GuildwarResultItem mc_round1;

        private GuildwarResultItem mc_round2;

        private Sprite mc_bannerHolder;

        private Sprite mc_playerHolder;

        private TextBase tf_playerGuild;

        private TextBase tf_playerName;

        private Sprite mc_opponentHolder;

        private TextBase tf_opponentLevel;

        private TextBase tf_opponentName;

        private WorldDisplay mc_vfxHolder;

        /// <summary>
        /// These VFX instances are kept in a list separate from the WorldDisplay mc_vfxHolder
        /// above.
        /// </summary>
        private List<VFX> list_vfxInstances;

        private Sprite mc_inputBlocker;

        private Sprite mc_titleHolder;

        private TextBase tf_victoryDeco;

        private TextBase tf_victory;

        private Sprite mc_decotitleHolder;

        private TextBase tf_decoVictory;

        private LevelUpPopUp mc_levelUpPopUp;

        /// <summary>
        /// These are the backing ints for the four write-only delay properties, and each reads 0
        /// until it is set.
        /// </summary>
        private int _titleAnimationDelay;

        private int _avatarAnimationDelay;

        private int _roundAnimationDelay;

        private int _buttonsAnimationDelay;

        /// <summary>
        /// Being static, this map is shared by every GuildWarResult instance, while the two pop-up
        /// classes below each declare their own separate map.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// With no explicit values, victory is 0, defeat 1 and draw 2, so a default-initialised
        /// _attackResult holds victory.
        /// </summary>
        private enum GuildwarResult
        {
            victory,
            defeat,
            draw
        }
    }

    /// <summary>
    /// This is a plain carrier with public fields and no checks, so Rewards and IncentivizeCallback
    /// stay null and Multiplier stays 0 until they are assigned.
    /// </summary>
    public class VictoryIncentivizeParams
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VictoryIncentivizeParams()
        {
        }

        public List<LevelRewardData> Rewards;

        public float Multiplier;

        /// <summary>
        /// The Action&lt;bool&gt; callback takes one bool and returns nothing.
        /// </summary>
        public Action<bool> IncentivizeCallback;
    }

    /// <summary>
    /// Its four write-only properties mirror the three fields of VictoryIncentivizeParams, plus
    /// IgnoreDuration, which is an engine Time value.
    /// </summary>
    public class VictoryIncentivizeRewards : PopUpMenu, IFastAccess
    {
        public List<LevelRewardData> Rewards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public float Multiplier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public Ixtarex.Engine.Time IgnoreDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public Action<bool> IncentivizeCallback
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VictoryIncentivizeRewards()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPop(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IgnoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// This takes the AdsRequestResponse type nested in GameAdsComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestAdCallback(GameAdsComponent.AdsRequestResponse obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugBuildFakeRewards()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdDoubleRewardHandler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private List<LevelRewardData> _rewards;

        private float _multiplier;

        private Action<bool> _incentivizeCallback;

        private TextBase tf_title;

        private TextBase tf_disclaimer;

        private TextBase tf_currentLabel;

        private TextBase tf_increasedLabel;

        private AgeGatingCheckbox mc_ignore;

        private TextBase tf_ignore;

        /// <summary>
        /// This static map belongs to VictoryIncentivizeRewards alone and is shared by all of its
        /// instances.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }

    /// <summary>
    /// It has the same shape as VictoryIncentivizeParams, except that the callback is named
    /// AdsReplacementCallback.
    /// </summary>
    public class VictoryAdsReplacementParams
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VictoryAdsReplacementParams()
        {
        }

        public List<LevelRewardData> Rewards;

        public float Multiplier;

        public Action<bool> AdsReplacementCallback;
    }

    /// <summary>
    /// Its members match VictoryIncentivizeRewards except for the callback name, a response handler
    /// that takes AdsReplacementResponse, and an extra PlayerProfileBridge field.
    /// </summary>
    public class VictoryAdsReplacementRewards : PopUpMenu, IFastAccess
    {
        public List<LevelRewardData> Rewards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public float Multiplier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public Ixtarex.Engine.Time IgnoreDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public Action<bool> AdsReplacementCallback
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VictoryAdsReplacementRewards()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPop(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IgnoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// This takes AdsReplacementResponse, unlike the incentivize pop-up, whose handler takes
        /// the GameAdsComponent response type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitForAdsReplacementDoubleRewardsResponse(AdsReplacementResponse response)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugBuildFakeRewards()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private List<LevelRewardData> _rewards;

        private float _multiplier;

        private Action<bool> _adsReplacementCallback;

        private TextBase tf_title;

        private TextBase tf_disclaimer;

        private TextBase tf_currentLabel;

        private TextBase tf_increasedLabel;

        private AgeGatingCheckbox mc_ignore;

        private TextBase tf_ignore;

        /// <summary>
        /// Of the two pop-ups, only this one holds a PlayerProfileBridge.
        /// </summary>
        private PlayerProfileBridge _playerProfileBridge;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
