#region Namespaces

#region Unity Namespaces

using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using System.Threading;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using System.Linq;
using UserInterface.Bridges.Sound;
using UserInterface.Controls;
using Game;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.PowerUp.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.ModelCamera;
using UserInterface.Managers;
using static Ixtarex.Engine.UI.Animation.Tween;

#endregion

#endregion

namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// The one- and two-champion constructors default Type to ERROR.
    /// </summary>
    public class PowerUpResultParams
    {

        #region Fields

        public List<Bridges.PlayerProfile.VO.SkillVO> SkillUps;

        private PowerUpResultType _type;

        private ChampionVO _originalChampion;

        private ChampionVO _poweredUpChampion;

        private List<PowerUpStat> _additionalStats;

        #endregion


        #region Get&Set

        public PowerUpResultType Type { get { return _type; } set { _type = value; } }

        public ChampionVO OriginalChampion { get { return _originalChampion; } set { _originalChampion = value; } }

        public ChampionVO PoweredUpChampion { get { return _poweredUpChampion; } set { _poweredUpChampion = value; } }

        public List<PowerUpStat> AdditionalStats { get { return _additionalStats; } set { _additionalStats = value; } }

        #endregion


        #region Methods

        public PowerUpResultParams()
        {
        }

        public PowerUpResultParams(ChampionVO championOriginal)
        {
            _type = PowerUpResultType.ERROR;
            _originalChampion = championOriginal;
        }

        public PowerUpResultParams(ChampionVO championOriginal, ChampionVO championPoweredUp)
        {
            _type = PowerUpResultType.ERROR;
            _originalChampion = championOriginal;
            _poweredUpChampion = championPoweredUp;
        }

        public PowerUpResultParams(ChampionVO championOriginal, ChampionVO championPoweredUp, List<PowerUpStat> additionalStats, PowerUpResultType type)
        {
            _type = type;
            _originalChampion = championOriginal;
            _poweredUpChampion = championPoweredUp;
            _additionalStats = additionalStats;
        }

        #endregion
    }


    /// <summary>
    /// Result screen: a pending skill-up popup comes first, then the champion model, experience bar
    /// and stat rows.
    /// </summary>
    internal class PowerUpResult : MenuBase
    {
        #region Fields

        InventoryBridge _inventoryBridge = null;

        PowerUpResultType _resultType;

        private ChampionVO _originalChampion;

        private ChampionVO _poweredUpChampion;

        private List<PowerUpStat> _additionalStats;

        private List<Game.Stats.Type> _showStats;

        private List<UserInterface.Bridges.PlayerProfile.VO.SkillVO> _skillUps;

        // Controls
        private Sprite mc_blocker = null;
        private TextBase tf_result = null;
        private Sprite mc_statsHolder = null;
        private TextBase tf_championName = null;
        private ProgressBar cmp_experience = null;
        private BattleRatingUpgrade mc_battleRatingUpgrade = null;

        // Effects controls
        private float animationSpeed;
        private int animationCnt;

        private bool isAnimationFinished;
        private List<TweenMax> list_tween;

        // Modes
        bool isHideStats;

        #endregion


        #region Get&Set

        public PowerUpResultType ResultType { get { return _resultType; } set { _resultType = value; } }

        public ChampionVO OriginalChampion { get { return _originalChampion; } set { _originalChampion = value; } }

        public ChampionVO PoweredUpChampion { get { return _poweredUpChampion; } set { _poweredUpChampion = value; } }

        public List<PowerUpStat> AdditionalStats { set { _additionalStats = value; } }

        public List<Game.Stats.Type> ShowStats { set { _showStats = value; } }

        public List<Bridges.PlayerProfile.VO.SkillVO> SkillUps { get { return _skillUps; } private set { _skillUps = value; } }

        #endregion


        #region Methods

        public PowerUpResult()
            : base("Popup/PowerUp/PowerUp_Result_Content", UIDatabase.Id.SOUND_POPUP, MENU_FLAGS.MENU_FLAG_BLOCKER)
        {
            SkillUps = null;
        }


        protected override void Init()
        {
            base.Init();

            Decor.SetAndInitFontsWithInCollection(); // This fixes some issues with the text fields

            _inventoryBridge = new InventoryBridge(bridge);

            mc_blocker = mc_controls.GetChildByName("mc_blocker") as Sprite;
            tf_result = mc_controls.GetChildByName("Result_TF") as TextBase;
            mc_statsHolder = mc_controls.GetChildByName("Stats_Holder") as Sprite;

            tf_result.Visible = false;

            tf_championName = mc_controls.GetChildByName("ChampionName_TF") as TextBase;
            cmp_experience = mc_controls.GetChildByName("Experience_Bar") as ProgressBar;

            mc_battleRatingUpgrade = mc_controls.GetChildByName("mc_battleRatingUpgrade") as BattleRatingUpgrade;
        }


        protected override void RegisterFocusedListeners()
        {
            mc_blocker.TouchEnd += BlockerTouchEndHandler;
            getButton("Continue_Btn").AddEventListener(TouchEvent.TOUCH_END, ContinueTouchEndHandler);
            base.RegisterEventHandler("Stats_LV", Events.ITEM_DATA_REQUEST, StatsItemDataHandler);
            base.RegisterEventHandler("Stars_LV", Events.ITEM_COUNT_SET, TierItemCountSetHandler);
        }


        protected override void UnregisterFocusedListeners()
        {
            mc_blocker.TouchEnd -= BlockerTouchEndHandler;
            getButton("Continue_Btn").RemoveEventListener(TouchEvent.TOUCH_END, ContinueTouchEndHandler);
            UnRegisterEventHandler("Stats_LV", Events.ITEM_DATA_REQUEST, StatsItemDataHandler);
            UnRegisterEventHandler("Stars_LV", Events.ITEM_COUNT_SET, TierItemCountSetHandler);
        }


        /// <summary>
        /// Result controls stay hidden until focus or the experience animation shows them.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            if (e.Param is PowerUpResultParams)
            {
                isHideStats = false;
                getButton("Continue_Btn").enabled = false;
                getListView("Stats_LV").Visible = false;
                mc_battleRatingUpgrade.Visible = false;
                cmp_experience.getRootSprite().visible = false;
                mc_statsHolder.Visible = false;

                PowerUpResultParams param = (PowerUpResultParams)e.Param;
                ResultType = param.Type;
                OriginalChampion = param.OriginalChampion;
                PoweredUpChampion = param.PoweredUpChampion;
                AdditionalStats = param.AdditionalStats;

                SkillUps = param.SkillUps;

                // Fixed list of 12 stats shown on the result screen.
                _showStats = new List<Game.Stats.Type>() {
                    Game.Stats.Type.STRENGTH,
                    Game.Stats.Type.ARMOR,
                    Game.Stats.Type.MAGIC,
                    Game.Stats.Type.RESIST,
                    Game.Stats.Type.PENETRATION,
                    Game.Stats.Type.RAGE,
                    Game.Stats.Type.PROTECTION,
                    Game.Stats.Type.CRIT_BONUS,
                    Game.Stats.Type.CRIT_RESIST,
                    Game.Stats.Type.CRIT_CHANCE,
                    Game.Stats.Type.HP,
                    Game.Stats.Type.MANA
                };


                // With skill ups, none of the animations below start here; they start after the
                // popup closes.
                if (SkillUps != null && SkillUps.Count > 0)
                {
                    ShowSkillUpPopUp();
                    return;
                }

                switch (this.ResultType)
                {
                    case PowerUpResultType.SUCCESS:
                        tf_result.Visible = false;

                        AnimateChampion(MorphemeMessage.START);
                        break;

                    case PowerUpResultType.POWER_UP:
                        tf_result.Visible = false;

                        AnimateChampion(MorphemeMessage.START);

                        // Carries the old and new Xp.
                        bridge.dispatchEvent(new ExperienceGainEvent(OriginalChampion.Xp, PoweredUpChampion.Xp));

                        this.loadMenu(cmp_experience.getRootSprite(), (int)UIDatabase.Id.EXP_BAR, new ExpBarParams(OriginalChampion, PoweredUpChampion));
                        
                        
                        break;

                    case PowerUpResultType.EVOLVE:
                        tf_result.Visible = true;
                        tf_result.Text = LocalizationManager.GetTranslation("LEVEL_END_PROMOTION_LABEL");
                        // Clearing additional stats makes StatsItemDataHandler map rows straight
                        // to _showStats.
                        this.AdditionalStats = null;
                        AnimateChampion(MorphemeMessage.START);
                        break;

                    case PowerUpResultType.ERROR:
                        tf_result.Visible = false;

                        AnimateChampion(MorphemeMessage.STOP);
                        break;

                    default:
                        break;
                }

                Action myAction = () =>
                {
                    TweenMax.To(0, 3f, null, new TweenDelegate((tween, tweenParam) => PlayExpAnimation(cmp_experience, OriginalChampion.Xp, PoweredUpChampion.Xp)), null, null, false, null, 1);
                };
                // Fires once after 1000 ms (period Timeout.Infinite). The callback runs on a
                // thread-pool thread.
                Timer allocatedTimer = new Timer(_ => myAction(), null, 1000, Timeout.Infinite);


            }
        }


        /// <summary>
        /// Only POWER_UP restores the bar: original limits and level, then set to the new Xp.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            switch (this.ResultType)
            {
                case PowerUpResultType.SUCCESS:
                    return;

                case PowerUpResultType.POWER_UP:
                    {
                        this.cmp_experience.SetLimitsAndValue(0, OriginalChampion.LevelMax, OriginalChampion.Xp);
                        cmp_experience.revertLevelTo(OriginalChampion.Level);
                        this.cmp_experience.SetValue(PoweredUpChampion.Xp, true);

                        break;
                    }
                case PowerUpResultType.EVOLVE:
                    return;

                case PowerUpResultType.ERROR:
                    return;

                default:
                    return;
            }
        }


        /// <summary>
        /// Stat rows stay hidden while skill ups are pending.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            getButton("Continue_Btn").enabled = true;

            if (SkillUps != null && SkillUps.Count > 0)
            {
                isHideStats = true;
                mc_statsHolder.Visible = false;
            }
            else
            {
                isHideStats = false;
                mc_statsHolder.Visible = true;
            }

            if (isHideStats == false)
            {
                getListView("Stats_LV").Visible = true;
                GetListView("Stats_LV").SetItemCount(_showStats.Count);
            }
        }

        /// <summary>
        /// Expects SkillUps ordered with all group 1 entries first. The two groups are interleaved,
        /// e.g. A1 A2 A3 B1 becomes A1 B1 A2 A3.
        /// </summary>
        private void OnShowSkillUpPopUp(ITween tween, object param)
        {
            var listOne = SkillUps.Where(skill => skill.PerkGroup == 1);
            var listTwo = SkillUps.Where(skill => skill.PerkGroup == 2);

            int max = Math.Max(listOne.Count(), listTwo.Count());

            var list = new List<Bridges.PlayerProfile.VO.SkillVO>();

            for (int i = 0; i < max; i++)
            {
                if (i < listOne.Count())
                    list.Add(SkillUps[i]);

                if (i < listTwo.Count())
                    list.Add(SkillUps[listOne.Count() + i]);
            }

            // If no perks are found, two empty SpecializationVO are passed.
            Skill skillPopup = bridge.showSkillPopup(UIDatabase.Id.POWERUP_RESULT_SKILL_UP, new SkillParams()
            {
                skillVos = list,
                backMenuCloseCallback = onSkillUpPopupHide,
                specilizationComplete = getChampionPerksByTreeIndex(OriginalChampion.SkillTreeNodeIDs) != null ? getChampionPerksByTreeIndex(OriginalChampion.SkillTreeNodeIDs) : new BaseGenericSkillVO[2] { new SpecializationVO(), new SpecializationVO() }
            });
        }


        private void ExpAnimationCompleHandler(ITween tween, object param)
        {
            this.mc_statsHolder.Visible = false;
        }

        private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }


        /// <summary>
        /// While skill ups are pending, Continue replays the popup instead of leaving.
        /// </summary>
        private void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            getButton("Continue_Btn").enabled = false;

            if (SkillUps != null && SkillUps.Count > 0)
            {
                ShowSkillUpPopUp();
                return;
            }

            this.bridge.dispatchEvent(new ActionPendingTutorialEvent(ActionPendingTutorialEvent.CONTINUE_COMPLETE));

            // Returns to the power up menu, then goes back one more menu.
            this.bridge.goBackToMenu(UIDatabase.Id.POWERUP);
            this.bridge.goBackToMenu();
        }


        /// <summary>
        /// Row 0 shows the POWER gain when there are additional stats. Other rows map to
        /// _showStats.
        /// </summary>
        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            PowerUpStatItem item = (PowerUpStatItem)e.View;

            if ((int)e.ItemIndex == 0)
            {
                int? addedPower = 0;
                if (this._additionalStats != null && _additionalStats.Count > 1)
                {
                    // addedPower is read only when there is more than one additional stat;
                    // otherwise it stays 0.
                    addedPower = this._additionalStats.Find(stat => stat.Stat != null && stat.Stat.type == Game.Stats.Type.POWER).Stat.statModifier;
                }

                if (_additionalStats != null && this._additionalStats.Count > 0)
                { 
                    item.SetData(new PowerUpStat
                    {
                        Champion = PoweredUpChampion,
                        Stat = new Stat
                        {
                            eported_Value = addedPower,
                            type = Game.Stats.Type.POWER,
                            statModifier = 0
                        }
                    }
                    , OriginalChampion);

                    item.IsPreview = false;
                    return;
                }
            }

            var stat_id = 0;
            if (_additionalStats != null)
            {
                // With more than one stat and a first stat other than POWER, rows shift by one,
                // e.g. row 3 shows _showStats[2].
                if (_additionalStats.Count > 1)
                {
                    if (_additionalStats[0].Stat != null && _additionalStats[0].Stat.type == Game.Stats.Type.POWER)
                    {
                        stat_id = (int)e.ItemIndex;
                    }
                    else
                    {
                        stat_id = (int)e.ItemIndex - 1;
                    }
                }
                else
                {
                    stat_id = (int)e.ItemIndex;
                }
            }
            else
            {
                stat_id = (int)e.ItemIndex;
            }


            item.SetData(PowerUpStat.EvolutionResult(OriginalChampion, _showStats[stat_id]), OriginalChampion);
            item.IsPreview = false;
        }


        private void TierItemCountSetHandler(object sender, EventArgs e)
        {
            // Position the list view
            RefreshList();
            RefreshMaterialsList();
        }

        #endregion


        #region Animation

        /// <summary>
        /// POWER_UP animates the new VO and other types the original. A null target does nothing.
        /// Only POWER_UP handles STOP.
        /// </summary>
        public void AnimateChampion(MorphemeMessage animationID)
        {

            var target = ResultType == PowerUpResultType.POWER_UP ? PoweredUpChampion : OriginalChampion;

            if (target == null)
            {
                return;
            }

            switch(ResultType)
            {
                case PowerUpResultType.POWER_UP:

                    switch (animationID)
                    {
                        case MorphemeMessage.START:
                            {
                                Action<ITween, object> powerUpCompleteCallback = (tween, param) =>
                                {
                                    // Completions from other token users are ignored.
                                    if (!(param is ModelCameraDataToken))
                                        return;
                                    if (((ModelCameraDataToken)param).User != ModelCameraDataToken.UserType.UI_POWERUP_RESULT)
                                        return;
                                    bridge.hideMorphemeContent(ModelCameraDataToken.UserType.UI_POWERUP_RESULT);
                                    bridge.dispatchEvent(new HeroCongratsEnterEvent());
                                };
                                bridge.showMorphemeContent(UIMCPageEnum.MC_SINGLE_CARD, null, target.Id, target, PowerUpCompleteCallback: powerUpCompleteCallback
                                , UserToken: new ModelCameraDataToken(ModelCameraDataToken.UserType.UI_POWERUP_RESULT));
                                
                                // Dispatched right away and again when the model completes.
                                bridge.dispatchEvent(new HeroCongratsEnterEvent());
                            }
                            break;

                        case MorphemeMessage.STOP:
                            {
                                bridge.hideMorphemeContent(ModelCameraDataToken.UserType.UI_POWERUP_RESULT);
                            }
                            break;
                    }
                    break;

                case PowerUpResultType.EVOLVE:
                    {
                        // The Champion Details model is stopped before the evolve card takes the
                        // camera.
                        bridge.stopMorphemeContent(ModelCameraDataToken.UserType.UI_CHAMPION_DETAILS);

                        Action<ITween, object> evolvecompleteCallback = (tween, param) =>
                        {
                            if (!(param is ModelCameraDataToken))
                                return;
                            if (((ModelCameraDataToken)param).User != ModelCameraDataToken.UserType.UI_POWERUP_RESULT)
                                return;
                            bridge.stopMorphemeContent(ModelCameraDataToken.UserType.UI_POWERUP_RESULT);
                        };

                        bridge.showMorphemeContent(UIMCPageEnum.MC_EVOLVE_CARD, null, target.Id, target
                            , PowerUpCompleteCallback: evolvecompleteCallback,
                                UserToken: new ModelCameraDataToken(ModelCameraDataToken.UserType.UI_POWERUP_RESULT));
                    }
                    break;
            }
        }

        public override void OnBackKeyPress()
        {
            // While the animation is not finished, back goes to GoBackActivationHandler.
            // Afterwards it goes to the blocker handler, which has an empty body.
            if (isAnimationFinished == false)
                GoBackActivationHandler();

            else
            {
                if (this.GetMenu() != null)
                {
                    // redirect back key press to the blocker touch handler
                    this.BlockerTouchEndHandler(null, null);
                }
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// The popup opens from the prefab's finished callback, not immediately.
        /// </summary>
        private void ShowSkillUpPopUp()
        {
            bridge.loadMenus(getSprite("mc_animation"), UIDatabase.Id.ANIMATION_PREFAB, new AnimationPrefabParams
            {
                Door = AnimationPrefabParams.State.OPEN,
                Light = AnimationPrefabParams.State.IN,
                Trees = AnimationPrefabParams.State.IN,
                onAnimationFinished = OnShowSkillUpPopUp
            });
        }

        /// <summary>
        /// After the popup closes, POWER_UP starts the experience bar and EVOLVE shows the original
        /// as a single card.
        /// </summary>
        private void onSkillUpPopupHide(object sender, EventArgs e)
        {
            if (ResultType == PowerUpResultType.POWER_UP)
            {
                bridge.hideMorphemeContent(ModelCameraDataToken.UserType.UI_POWERUP_RESULT);

                bridge.dispatchEvent(new ExperienceGainEvent(OriginalChampion.Xp, PoweredUpChampion.Xp));

                this.loadMenu(cmp_experience.getRootSprite(), (int)UIDatabase.Id.EXP_BAR, new ExpBarParams(OriginalChampion, PoweredUpChampion));

            }

            else if (ResultType == PowerUpResultType.EVOLVE)
            {
                // In this branch the ternary always yields OriginalChampion.
                var target = ResultType == PowerUpResultType.POWER_UP ? PoweredUpChampion : OriginalChampion;

                bridge.showMorphemeContent(UIMCPageEnum.MC_SINGLE_CARD, null, target.Id, target
                    , PowerUpCompleteCallback: null,
                        UserToken: new ModelCameraDataToken(ModelCameraDataToken.UserType.UI_POWERUP_RESULT));
            }
        }

        private void PlayExpAnimation(ProgressBar item, float xpFrom, float xpTo)
        {
            item.SetValue(xpTo, true);

            mc_statsHolder.Visible = true;

            if (isHideStats == false)
            {
                GetListView("Stats_LV").Visible = true;
                GetListView("Stats_LV").SetItemCount(_showStats.Count);
            }

            PlayAwakenAnimation();
        }

        private void PlayAwakenAnimation()
        {
            // Node 6 drives the chevron and star sprites. Their names are built from its Tier and
            // Stars.
            const int ASCENSION_INDEX = 6;
            if (OriginalChampion.ChampionTreeNodes.Length > ASCENSION_INDEX)
            {
                var currentEvolution = OriginalChampion.ChampionTreeNodes[ASCENSION_INDEX];
                var chevronCurrent = mc_battleRatingUpgrade.GetSprite("cmp_chevron" + (int)currentEvolution.Tier);
                if (chevronCurrent != null)
                {
                    mc_battleRatingUpgrade.GetBitmap("star" + currentEvolution.Stars).visible = true;
                    // On evolve the chevron stays hidden until the chevron_stars movie finishes.
                    if (ResultType == PowerUpResultType.EVOLVE)
                    {
                        chevronCurrent.visible = false;
                        mc_battleRatingUpgrade.GetMovie("chevron_stars" + (int)currentEvolution.Tier).Run(() =>
                        chevronCurrent.visible = true);
                    }
                }
            }

            UserInterface.Bridges.PlayerProfile.VO.ChampionVO champion = ResultType == PowerUpResultType.POWER_UP ? PoweredUpChampion : OriginalChampion;
            tf_championName.Text = champion.Data.Name;

            AnimateChampion(MorphemeMessage.START);
        }

        #endregion
    }
}
