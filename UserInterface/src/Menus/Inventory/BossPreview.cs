/*
 * Presents one champion in a popup that is filled when pushed with a BossPreviewParams. Init
 * builds the six bonus stat types and a decimals factor once, then registers a contact-us button
 * and six sub-menus through InitControls. OnPush reads the champion from the params, assigns it
 * through the write-only ChampionVO, clears the background, calls RefreshData, registers listeners
 * and takes focus. SetFastValue offers a second route to the same ChampionVO setter, chosen by
 * token and level. The back key and the close handler both pop the navigation stack.
 */
#region

using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;

#endregion

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Carries the champion to the BossPreview popup. CollectionBook's prev and next buttons push
    /// it on the Champions tab.
    /// </summary>
    public class BossPreviewParams
    {
        private ChampionVO _championVo;

        public ChampionVO ChampionVO
        {
            get
            {
                return _championVo;
            }
            set
            {
                _championVo = value;
            }
        }

        /// <summary>
        /// Assigns through the property and accepts null, though CollectionBook's prev and next
        /// handlers return before building params for a null champion.
        /// </summary>
        public BossPreviewParams(ChampionVO champion)
        {
            ChampionVO = champion;
        }
    }

    /// <summary>
    /// Popup showing a champion's level, tier, the six bonus stats and skill labels. It needs
    /// BossPreviewParams when pushed.
    /// </summary>
    public class BossPreview : PopUpMenu, IFastAccess
    {
        /// <summary>
        /// Filled only in Init. StatsPopUp receives this same List instance, so it sees the six
        /// types in the order listed there, attack first and technique last.
        /// </summary>
        private List<Game.Stats.Type> _shownStats;

        /// <summary>
        /// Static, so every BossPreview instance shares one map, and SetFastValue looks up each
        /// token and level pair in it.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Write-only, with no getter. OnPush and SetFastValue case 0 are the places that assign
        /// it.
        /// </summary>
        public ChampionVO ChampionVO
        {
            set
            {
            }
        }

        #region UI
#pragma warning disable 649
        
        [UIControls("mc_foregroundHolder/mc_levelBg/tf_level/tf_levelPercent/tf_internalLvlValue")]
        private BitmapBase
            mc_levelBg;

        [UIControl("mc_foregroundHolder/mc_selectedChampion/mc_nameContainer/tf_name",Disabled = true)]
        private TextBase
            tf_name;

#pragma warning disable 169
        [UIControl("mc_foregroundHolder/mc_selectedChampion/mc_nameContainer/mc_element/mc_element",  Disabled = true)]
        private ElementIcon
            mc_element;

        [UIControl("mc_foregroundHolder/mc_selectedChampion/mc_nameContainer/list_tier")]
        private LinearStarComponent
            cmp_tier;

        [UIControl("mc_foregroundHolder/mc_levelBg/tf_level", Disabled = true)]
        private TextBase
            tf_level;

        private TextBase tf_title;

        [UIControl("mc_foregroundHolder/mc_levelBg/tf_level/tf_levelPercent/progressBar")]
        private ProgressBar cmp_levelProgression;

        [UIControl("mc_foregroundHolder/mc_levelBg/tf_level/tf_levelPercent", Disabled = true)]
        private TextBase tf_levelPercent;
#pragma warning restore 169
#pragma warning restore 649
        #endregion

        #region Overrides

        protected override void Init()
        {
            // Must be built before InitControls, because StatsPopUp receives this list.
            _shownStats = new List<Game.Stats.Type>
            {
                Game.Stats.Type.BONUS_ATTACK,
                Game.Stats.Type.BONUS_DEFENCE,
                Game.Stats.Type.BONUS_ENDURANCE,
                Game.Stats.Type.BONUS_FURY,
                Game.Stats.Type.BONUS_LEADERSHIP,
                Game.Stats.Type.BONUS_TECHNIQUE,
            };

            // Computed once and shared by StatsPopUp and BossGemBonusLabelPopUp, so both use the
            // same decimals setting.
            var constFactor = Game.Utils.SBTUtils.Cs(Game.GameConfigController.Game.Stats.BOSS_PREVIEW_STAT_BONUS_NUMBER_OF_DECIMALS);

            // Registers one contact-us list button and six sub-menus. StatsPopUp,
            // BossSkillsLabelPopUp, BossGemBonusLabelPopUp and BossGemBonusLevel get
            // ChampionLorePopUpOpened as their callback, and the lore hitzone param gets this
            // popup itself. In the onboarding callback, a notToBeShownAgain of 1 passes true to Cs
            // and any other value passes false, and PlayerAskPopupHandled is set to true on either
            // result.
            InitControls(TabType.Default
                                .WithList(Loc.HELP_BUTTON_CONTACT_US, "mc_btnContactUs", OpenCustomerSupportWebView)
                                .WithSubment("mc_openLorePopUpHitzone", new ChampionLorePopUpParam(this))
                                .WithSubment("mc_statsHolder", new StatsPopUp(_shownStats, ChampionLorePopUpOpened, constFactor))
                                .WithSubment("mc_abilitiesContainer", new BossSkillsLabelPopUp(ChampionLorePopUpOpened))
                                .WithSubment("mc_statsHolder/horizontalLine/mc_brocik", new BossGemBonusLabelPopUp(ChampionLorePopUpOpened, constFactor))
                                .WithSubment("mc_levelBg/tf_level/tf_levelPercent/tf_internalLvlValue", new BossGemBonusLevel(ChampionLorePopUpOpened))
                                .WithSubment("mc_statsHolder/mc_visualCueBrocik", new OnBoardingPopUp(OnBoardingPopUp.MessageType.OWNED_CHAMPS_SLIDER,
                                                                                                      notToBeShownAgain => Game.Utils.SBTUtils.Cs(notToBeShownAgain == 1).PlayerAskPopupHandled = true, "mc_statsHolder/mc_visualCueBrocik")));
        }

        /// <summary>
        /// Nothing is released here. Unlike CollectionBook, Init subscribes to no static event, so
        /// there is no handler to remove.
        /// </summary>
        protected override void Destroy()
        {
        }

        protected override void RegisterFocusedListeners()
        {
        }

        protected override void UnregisterFocusedListeners()
        {
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            // Any other param type leaves the popup with its background unchanged, no refresh and
            // no focus.
            var championParams = e.Param as BossPreviewParams;
            if (championParams == null)
            {
                return;
            }
            ChampionVO = championParams.ChampionVO;
            // Cleared before the refresh.
            BackgroundType = BackgroundSpriteType.NONE;

            RefreshData();

            // Paired with FocusIn in the same order as CollectionBook.OnPush. Both listener
            // overrides in this class have empty bodies.
            RegisterFocusedListeners();
            FocusIn();
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        #endregion

        #region UI Event Handlers - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// Pops the menu without the Visible check that OnBackKeyPress makes, so a tap pops even
        /// while the popup is hidden.
        /// </summary>
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Menus.Navigation.Instance.PopMenu();
        }

        #region Control handlers

        #region Stats list

        /// <summary>
        /// e.Data is cast directly, so an item whose data is not a StatVO throws
        /// InvalidCastException before any controller is set.
        /// </summary>
        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var statVO = (StatVO) e.Data;
            e.ListViewItem.SetData("mc_monsterStatsBullet", controler =>
            {
                // The RegularIcon enum value selects the bullet prefab variant.
                controler.Setup("StatBulletPrefab", (int) statVO.RegularIcon);
                controler.SetData(statVO);
            });
        }
        #endregion

        #endregion

        public override void OnBackKeyPress()
        {
            // A back press while the popup is hidden is ignored. Only a visible popup pops the
            // menu stack.
            if (Visible == false)
                return;
            Menus.Navigation.Instance.PopMenu();
        }

        #endregion

        private void RefreshData()
        {
        }

        #region Implementation of IFastAccess

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Same lookup as CollectionBook: an unmapped pair throws, and only case 0 is handled.
            switch (__FastAccessMap[new FastTokenKey(token, level)])
            {
                case 0:
                    {
                        // A value of another type throws InvalidCastException. Null passes the
                        // cast and reaches the setter.
                        ChampionVO = (ChampionVO)value;
                        break;
                    }
            }
        }
        #endregion
    }
}
