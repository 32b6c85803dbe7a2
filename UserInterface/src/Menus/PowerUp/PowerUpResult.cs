/*
 * Shows the outcome of a power-up or evolution in a pop-up pushed by the PowerUp menu.
 * PowerUpResultParams carries the type, the champion before and after, the extra stats and the
 * skill-ups. OnPush copies them and sets a fixed list of twelve stat types. It then opens the
 * skill-up pop-up first, or starts the champion model and, one second later from a timer, the
 * experience animation. OnFocusIn fills the stats list. Continue pops this pop-up and then the
 * menu beneath it, and OnPop re-applies the experience bar for power-ups.
 */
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
using UserInterface.Bridges.Tutorial;
using static Ixtarex.Engine.UI.Animation.Tween;
using TouchEvent = Ixtarex.Engine.UI.Flash.Events.EventType;
using Timer = System.Threading.Timer;

#endregion

#endregion

namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// Data carried from the PowerUp menu to PowerUpResult through the pop-up stack.
    /// </summary>
    public class PowerUpResultParams
    {

        #region Fields

        /// <summary>
        /// Public field, null unless the sender sets it. When non-empty, the result opens the
        /// skill-up pop-up before anything else.
        /// </summary>
        public List<Bridges.PlayerProfile.VO.SkillVO> SkillUps;

        /// <summary>
        /// Selects the branch taken by the result's OnPush, OnPop and animation.
        /// </summary>
        private PowerUpResultType _type;

        /// <summary>
        /// Champion before the change. The power-up result's experience animation starts from its
        /// XP.
        /// </summary>
        private ChampionVO _originalChampion;

        /// <summary>
        /// Champion after the change. Power-up results animate toward its XP and show its model.
        /// </summary>
        private ChampionVO _poweredUpChampion;

        /// <summary>
        /// Extra stats. Power-up results use them for the power row in the stats list.
        /// </summary>
        private List<PowerUpStat> _additionalStats;

        #endregion


        #region Get&Set

        public PowerUpResultType Type { get { return _type; } set { _type = value; } }

        public ChampionVO OriginalChampion { get { return _originalChampion; } set { _originalChampion = value; } }

        public ChampionVO PoweredUpChampion { get { return _poweredUpChampion; } set { _poweredUpChampion = value; } }

        public List<PowerUpStat> AdditionalStats { get { return _additionalStats; } set { _additionalStats = value; } }

        #endregion


        #region Methods

        /// <summary>
        /// Everything stays default; the PowerUp menu fills it through the setters.
        /// </summary>
        public PowerUpResultParams()
        {
        }

        /// <summary>
        /// Defaults to ERROR with only the original champion set.
        /// </summary>
        public PowerUpResultParams(ChampionVO championOriginal)
        {
            _type = PowerUpResultType.ERROR;
            _originalChampion = championOriginal;
        }

        /// <summary>
        /// Also defaults to ERROR; the caller overrides Type when needed.
        /// </summary>
        public PowerUpResultParams(ChampionVO championOriginal, ChampionVO championPoweredUp)
        {
            _type = PowerUpResultType.ERROR;
            _originalChampion = championOriginal;
            _poweredUpChampion = championPoweredUp;
        }

        /// <summary>
        /// Sets all four values, for example the EVOLVE result built by the PowerUp menu.
        /// </summary>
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
    /// Result pop-up. OnPush reads the parameters, OnFocusIn fills the stats list, and Continue
    /// leaves both pop-up and menu.
    /// </summary>
    internal class PowerUpResult : MenuBase
    {
        #region Fields

        /// <summary>
        /// Set in Init. Used for the experienceGain and heroCongratsEnter messages.
        /// </summary>
        InventoryBridge _inventoryBridge = null;

        /// <summary>
        /// Copied from the parameters in OnPush; the switch statements in OnPush, OnPop and the
        /// animation read it.
        /// </summary>
        PowerUpResultType _resultType;

        /// <summary>
        /// Before-state from the parameters.
        /// </summary>
        private ChampionVO _originalChampion;

        /// <summary>
        /// After-state from the parameters.
        /// </summary>
        private ChampionVO _poweredUpChampion;

        /// <summary>
        /// Extra stats from the parameters. EVOLVE clears them in OnPush.
        /// </summary>
        private List<PowerUpStat> _additionalStats;

        /// <summary>
        /// Replaced in OnPush by the fixed twelve-type list, one stats row per type.
        /// </summary>
        private List<Game.Stats.Type> _showStats;

        /// <summary>
        /// Skill-ups from the parameters. A non-empty list hides the stats and routes Continue to
        /// the skill pop-up.
        /// </summary>
        private List<UserInterface.Bridges.PlayerProfile.VO.SkillVO> _skillUps;

        // Controls
        private Sprite mc_controls = null;
        /// <summary>
        /// Full-screen blocker whose touch handler does nothing.
        /// </summary>
        private Sprite mc_blocker = null;
        /// <summary>
        /// Shown only for EVOLVE, with the promotion label.
        /// </summary>
        private TextBase tf_result = null;
        /// <summary>
        /// Stats panel. PlayExpAnimation shows it, and OnFocusIn toggles it by skill-ups.
        /// </summary>
        private Sprite mc_statsHolder = null;
        /// <summary>
        /// Name label. RefreshList centres the stars list under it.
        /// </summary>
        private TextBase tf_championName = null;
        /// <summary>
        /// Experience bar. Power-up results animate it from the original XP to the new XP.
        /// </summary>
        private ProgressBar cmp_experience = null;
        /// <summary>
        /// Hidden on each push.
        /// </summary>
        private BattleRatingUpgrade mc_battleRatingUpgrade = null;

        // Effects controls
        private float animationSpeed;
        private int animationCnt;

        /// <summary>
        /// While false, the back key acts as Continue.
        /// </summary>
        private bool isAnimationFinished;
        private List<TweenMax> list_tween;
        /// <summary>
        /// Holds the one-shot timer created in OnPush.
        /// </summary>
        private Timer allocatedTimer;

        // Modes
        bool isHideStats;

        #endregion


        #region Get&Set

        public PowerUpResultType ResultType { get { return _resultType; } set { _resultType = value; } }

        public ChampionVO OriginalChampion { get { return _originalChampion; } set { _originalChampion = value; } }

        public ChampionVO PoweredUpChampion { get { return _poweredUpChampion; } set { _poweredUpChampion = value; } }

        /// <summary>
        /// Write-only; EVOLVE results set it to null.
        /// </summary>
        public List<PowerUpStat> AdditionalStats { set { _additionalStats = value; } }

        public List<Game.Stats.Type> ShowStats { set { _showStats = value; } }

        /// <summary>
        /// Private setter; OnPush copies it from the parameters.
        /// </summary>
        public List<Bridges.PlayerProfile.VO.SkillVO> SkillUps { get { return _skillUps; } private set { _skillUps = value; } }

        #endregion


        #region Methods

        /// <summary>
        /// Starts with no skill-ups.
        /// </summary>
        public PowerUpResult()
            : base()
        {
            SkillUps = null;
        }


        /// <summary>
        /// Looks up the controls used by OnPush and the handlers, so it must run before them.
        /// </summary>
        protected override void Init()
        {
            // The base menu initialises first.
            base.Init();

            RefreshTexts(); // This fixes some issues with the text fields

            // The bridge is cached for later messages.
            _inventoryBridge = InventoryBridge.Instance;

            mc_blocker = mc_controls.GetChildByName<Sprite>("mc_blocker");
            tf_result = mc_controls.GetChildByName<TextBase>("Result_TF");
            mc_statsHolder = mc_controls.GetChildByName<Sprite>("Stats_Holder");

            // The result label stays hidden until an EVOLVE result shows it.
            tf_result.Visible = false;

            tf_championName = mc_controls.GetChildByName<TextBase>("ChampionName_TF");
            cmp_experience = mc_controls.GetChildByName<ProgressBar>("Experience_Bar");

            // The battle rating control is hidden on every push.
            mc_battleRatingUpgrade = mc_controls.GetChildByName<BattleRatingUpgrade>("mc_battleRatingUpgrade");

            // The stats list's rows, as the movie's list holds them.
            mc_controls.GetChildByName<ListBase>("Stats_LV").CreateItemFunction = (index, args) => Ixtarex.Engine.UI.Flash.Display.Library.CreateInstance(typeof(PowerUpStatItem).FullName, null);
        }


        protected override void RegisterFocusedListeners()
        {
            // Blocker touches are swallowed by an empty handler.
            mc_blocker.TouchEnd += BlockerTouchEndHandler;
            // The Continue listener is added on focus and removed when focus is lost.
            mc_controls.GetChildByName<ButtonBase>("Continue_Btn").AddEventListener(TouchEvent.TOUCH_END, ContinueTouchEndHandler);
            mc_controls.GetChildByName<ListBase>("Stats_LV").ItemData += StatsItemDataHandler;
            // Stars_LV count changes recentre the stars and refresh the stats list.
            mc_controls.GetChildByName<ListBase>("Stars_LV").ItemCountSet += TierItemCountSetHandler;
        }


        /// <summary>
        /// Removes exactly what RegisterFocusedListeners added.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            mc_blocker.TouchEnd -= BlockerTouchEndHandler;
            mc_controls.GetChildByName<ButtonBase>("Continue_Btn").RemoveEventListener(TouchEvent.TOUCH_END, ContinueTouchEndHandler);
            mc_controls.GetChildByName<ListBase>("Stats_LV").ItemData -= StatsItemDataHandler;
            mc_controls.GetChildByName<ListBase>("Stars_LV").ItemCountSet -= TierItemCountSetHandler;
        }


        /// <summary>
        /// Only acts on a PowerUpResultParams. It hides the result controls, disables Continue
        /// until OnFocusIn, copies the parameters and fixes the stat list. Skill-ups take priority:
        /// they open the pop-up and return with no timer. ERROR also returns early. Other types
        /// start the model and fall through to the one-second experience timer.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            if (e.Param is PowerUpResultParams)
            {
                isHideStats = false;
                // Disabled until focus returns.
                mc_controls.GetChildByName<ButtonBase>("Continue_Btn").SetEnabled(false);
                mc_controls.GetChildByName<ListBase>("Stats_LV").Visible = false;
                mc_battleRatingUpgrade.Visible = false;
                cmp_experience.Visible = false;
                mc_statsHolder.Visible = false;

                PowerUpResultParams param = (PowerUpResultParams)e.Param;
                // Parameters copied into the menu's own fields.
                ResultType = param.Type;
                OriginalChampion = param.OriginalChampion;
                PoweredUpChampion = param.PoweredUpChampion;
                AdditionalStats = param.AdditionalStats;

                SkillUps = param.SkillUps;

                // Twelve stat types in a fixed order; row i of Stats_LV shows type i.
                _showStats = new List<Game.Stats.Type>() {
                    Game.Stats.Type.Attack,
                    Game.Stats.Type.Defense,
                    Game.Stats.Type.AttackSpeed,
                    Game.Stats.Type.Resistance,
                    Game.Stats.Type.Accuracy,
                    Game.Stats.Type.SkillCooldownSpeed,
                    Game.Stats.Type.DamageFlatReduction,
                    Game.Stats.Type.CritDamage,
                    Game.Stats.Type.CritResistance,
                    Game.Stats.Type.CritRate,
                    Game.Stats.Type.Health,
                    Game.Stats.Type.MoveSpeed
                };


                // With skill-ups, no experience timer starts here; the pop-up's hide handler takes
                // over.
                if (SkillUps != null && SkillUps.Count > 0)
                {
                    ShowSkillUpPopUp();
                    return;
                }

                switch (this.ResultType)
                {
                    case PowerUpResultType.SUCCESS:
                        tf_result.Visible = false;

                        // A success result starts the model and then falls through to the timer.
                        AnimateChampion(MorphemeMessage.START);
                        break;

                    // Power-up results also report the XP gain and show the bar at the old XP.
                    case PowerUpResultType.POWER_UP:
                        tf_result.Visible = false;

                        AnimateChampion(MorphemeMessage.START);

                        // Sends the old and new XP values with the experienceGain message.
                        _inventoryBridge.SendMessage("experienceGain", OriginalChampion.XP, PoweredUpChampion.XP);

                        // The experience bar shows the original champion's experience first.
                        cmp_experience.Visible = true;
                        cmp_experience.SetLimitsAndValue(0, OriginalChampion.LevelMax, OriginalChampion.XP);
                        
                        
                        break;

                    case PowerUpResultType.EVOLVE:
                        // The promotion label is shown and the extra stats are dropped.
                        tf_result.Visible = true;
                        tf_result.Text = LocalizationManager.GetString("LEVEL_END_PROMOTION_LABEL");
                        this.AdditionalStats = null;
                        AnimateChampion(MorphemeMessage.START);
                        break;

                    case PowerUpResultType.ERROR:
                        tf_result.Visible = false;

                        // An error result only stops the model animation.
                        AnimateChampion(MorphemeMessage.STOP);
                        // The error result carries no original champion: no experience animation follows.
                        return;

                    default:
                        // Any other type goes straight on to the timer.
                        break;
                }

                // The lambda reads OriginalChampion and PoweredUpChampion when it runs. Its tween
                // calls PlayExpAnimation with the old and new XP.
                Action myAction = () =>
                {
                    TweenMax.To(0, 3f, null, new TweenDelegate((tween, tweenParam) => PlayExpAnimation(cmp_experience, OriginalChampion.XP, PoweredUpChampion.XP)), null, null, false, null, 1);
                };
                // Fires once after 1000 ms (period Timeout.Infinite). The callback runs on a
                // thread-pool thread. The menu keeps the timer, which would else be collected
                // before it fires.
                allocatedTimer = new Timer(_ => myAction(), null, 1000, Timeout.Infinite);


            }
        }


        /// <summary>
        /// After the base step, only POWER_UP does more. It resets the bar to the original
        /// champion, reverts its level display to the original level, then sets progress to the new
        /// XP.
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
                        // Limits are set from the original champion first.
                        this.cmp_experience.SetLimitsAndValue(0, OriginalChampion.LevelMax, OriginalChampion.XP);
                        cmp_experience.RevertLevelTo(OriginalChampion.Level);
                        // Progress then moves to the new XP.
                        this.cmp_experience.Progress = PoweredUpChampion.XP;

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
        /// Enables Continue. The stats list is shown with one row per stat type unless skill-ups
        /// are present, which hide the stats panel.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // This enables the button OnPush disabled.
            mc_controls.GetChildByName<ButtonBase>("Continue_Btn").SetEnabled(true);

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
                mc_controls.GetChildByName<ListBase>("Stats_LV").Visible = true;
                mc_controls.GetChildByName<ListBase>("Stats_LV").ItemCount = (_showStats.Count);
            }
        }

        /// <summary>
        /// Interleaves group 1 and group 2 skills. Example: five skills in groups 1, 1, 2, 2, 2
        /// come out in the order 0, 2, 1, 3, 4. Because SkillUps is indexed by position, this needs
        /// every group 1 entry to come before every group 2 entry. Skills in other groups are left
        /// out.
        /// </summary>
        private void OnShowSkillUpPopUp(ITween tween, object param)
        {
            var listOne = SkillUps.Where(skill => skill.PerkGroup == 1);
            var listTwo = SkillUps.Where(skill => skill.PerkGroup == 2);

            // The loop runs to the longer of the two groups.
            int max = Math.Max(listOne.Count(), listTwo.Count());

            var list = new List<Bridges.PlayerProfile.VO.SkillVO>();

            for (int i = 0; i < max; i++)
            {
                if (i < listOne.Count())
                    list.Add(SkillUps[i]);

                if (i < listTwo.Count())
                    list.Add(SkillUps[listOne.Count() + i]);
            }

            // The champion's skill-up pop-up shows the interleaved list over this menu; its close
            // goes on with the result.
            ChampionSkillUpPopUp skillPopup = new ChampionSkillUpPopUp(OriginalChampion, list);
            // Its hide event resumes the result in onSkillUpPopupHide.
            skillPopup.HideHandler += onSkillUpPopupHide;
            ShowPopUp(skillPopup);
        }


        private void ExpAnimationCompleteHandler(ITween tween, object param)
        {
            this.mc_statsHolder.Visible = false;
        }

        /// <summary>
        /// Empty on purpose; the back key sends its presses here after the animation.
        /// </summary>
        private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }


        /// <summary>
        /// Disables itself first. With skill-ups present it reopens the skill-up pop-up instead of
        /// leaving. Otherwise it notifies the tutorial, pops this result, then pops the menu below.
        /// </summary>
        private void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Prevents a second tap.
            mc_controls.GetChildByName<ButtonBase>("Continue_Btn").SetEnabled(false);

            if (SkillUps != null && SkillUps.Count > 0)
            {
                ShowSkillUpPopUp();
                return;
            }

            // The tutorial is told Continue was pressed.
            this.TutorialBridgeRef?.DispatchAction("continue_complete");

            // Returns to the power up menu (this result leaves the pop-up stack), then goes back
            // one more menu.
            Root.PopUpStack.Pop();
            Root.MenuStack.Pop();
        }


        /// <summary>
        /// Row 0 becomes a power row when extra stats exist; its value comes from the POWER stat's
        /// modifier once there are at least two extra stats, and is 0 otherwise. Other rows show
        /// _showStats[stat_id] for the original champion. A POWER-first list maps row i to i; other
        /// lists of two or more map row i to i - 1. Example: with [other, POWER], row 1 shows
        /// Attack.
        /// </summary>
        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            PowerUpStatItem item = (PowerUpStatItem)e.DisplayItem;

            if (e.ItemIndex == 0)
            {
                // Default power value when only one extra stat exists.
                int? addedPower = 0;
                if (this._additionalStats != null && _additionalStats.Count > 1)
                {
                    // Picks the first extra stat whose type is POWER.
                    addedPower = this._additionalStats.Find(stat => stat.Stat != null && stat.Stat.type == PowerUpStat.POWER).Stat.statModifier;
                }

                if (_additionalStats != null && this._additionalStats.Count > 0)
                { 
                    // The power row carries the powered-up champion with that value and no
                    // modifier.
                    item.SetData(new PowerUpStat
                    {
                        Champion = PoweredUpChampion,
                        Stat = new Stat
                        {
                            eported_Value = addedPower,
                            type = PowerUpStat.POWER,
                            statModifier = 0
                        }
                    }
                    , OriginalChampion);

                    item.IsPreview = false;
                    return;
                }
            }

            // Without extra stats, rows map straight onto _showStats.
            var stat_id = 0;
            if (_additionalStats != null)
            {
                if (_additionalStats.Count > 1)
                {
                    if (_additionalStats[0].Stat != null && _additionalStats[0].Stat.type == PowerUpStat.POWER)
                    {
                        stat_id = e.ItemIndex;
                    }
                    else
                    {
                        stat_id = e.ItemIndex - 1;
                    }
                }
                else
                {
                    stat_id = e.ItemIndex;
                }
            }
            else
            {
                stat_id = e.ItemIndex;
            }


            // Stats are computed for the original champion.
            item.SetData(PowerUpStat.EvolutionResult(OriginalChampion, _showStats[stat_id]), OriginalChampion);
            item.IsPreview = false;
        }


        /// <summary>
        /// Runs when Stars_LV's count is set: it recentres that list and re-sizes the stats list.
        /// </summary>
        private void TierItemCountSetHandler(object sender, EventArgs e)
        {
            // Position the list view
            RefreshList();
            RefreshMaterialsList();
        }

        /// <summary>
        /// Centres the stars list under the champion's name.
        /// </summary>
        private void RefreshList()
        {
            ListBase stars = mc_controls.GetChildByName<ListBase>("Stars_LV");
            // Example: a name at X 100 that is 300 wide, with stars 120 wide, puts the stars at X
            // 190.
            stars.X = tf_championName.X + (tf_championName.Width - stars.Width) / 2;
        }

        /// <summary>
        /// The stats list shows its rows again while the stats are shown.
        /// </summary>
        private void RefreshMaterialsList()
        {
            // Skipped while skill-ups hide the stats.
            if (isHideStats == false)
                mc_controls.GetChildByName<ListBase>("Stats_LV").ItemCount = _showStats.Count;
        }

        #endregion


        #region Animation

        /// <summary>
        /// Picks the powered-up champion for POWER_UP and the original otherwise, and does nothing
        /// without one. POWER_UP START spawns its model and sends heroCongratsEnter, while STOP
        /// unspawns it. EVOLVE unspawns and respawns the model for either message. For SUCCESS and
        /// ERROR the switch does nothing.
        /// </summary>
        public void AnimateChampion(MorphemeMessage animationID)
        {

            // The model follows the after-state only for power-ups.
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
                                // This local callback is built but not passed to any call here.
                                Action<ITween, object> powerUpCompleteCallback = (tween, param) =>
                                {
                                    if (!(param is ModelCameraDataToken))
                                        return;
                                    if (((ModelCameraDataToken)param).User != ModelCameraDataToken.UserType.UI_POWERUP_RESULT)
                                        return;
                                    AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.UnspawnCharacterAt();
                                    _inventoryBridge.SendMessage("heroCongratsEnter");
                                };
                                // The champion's model shows in the menu's room; the card's
                                // completion (the callback) comes with its token.
                                AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.SpawnCharacterAt(target.HeroID);
                                
                                // The congratulation message is sent right after spawning.
                                _inventoryBridge.SendMessage("heroCongratsEnter");
                            }
                            break;

                        case MorphemeMessage.STOP:
                            {
                                AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.UnspawnCharacterAt();
                            }
                            break;
                    }
                    break;

                case PowerUpResultType.EVOLVE:
                    {
                        // Any current model is removed before the evolved one spawns.
                        AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.UnspawnCharacterAt();

                        Action<ITween, object> evolvecompleteCallback = (tween, param) =>
                        {
                            if (!(param is ModelCameraDataToken))
                                return;
                            if (((ModelCameraDataToken)param).User != ModelCameraDataToken.UserType.UI_POWERUP_RESULT)
                                return;
                            AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.UnspawnCharacterAt();
                        };

                        // For evolution the target is OriginalChampion.
                        AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.SpawnCharacterAt(target.HeroID);
                    }
                    break;
            }
        }

        /// <summary>
        /// The back key before the animation ends: the result is left as Continue leaves it.
        /// </summary>
        private void GoBackActivationHandler()
        {
            ContinueTouchEndHandler(this, null);
        }

        /// <summary>
        /// Until isAnimationFinished is true, the back key runs Continue. After that it goes to the
        /// empty blocker handler, and only while the menu is on a stage.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if (isAnimationFinished == false)
                GoBackActivationHandler();

            else
            {
                if (this.Stage != null)
                {
                    // redirect back key press to the blocker touch handler
                    this.BlockerTouchEndHandler(null, null);
                }
            }
        }

        #endregion

        #region Helpers
        private void ShowSkillUpPopUp()
        {
            // The opening animation (its art a blank placeholder) plays its second, then calls back.
            TweenMax.To(1f, OnShowSkillUpPopUp, param => { });
        }

        /// <summary>
        /// POWER_UP removes the model, reports the XP gain and shows the bar at the old XP. EVOLVE
        /// spawns the original champion's model, because the target expression yields
        /// OriginalChampion in that branch. Other types do nothing.
        /// </summary>
        private void onSkillUpPopupHide(object sender, EventArgs e)
        {
            if (ResultType == PowerUpResultType.POWER_UP)
            {
                AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.UnspawnCharacterAt();

                // The same experienceGain message that OnPush sends for power-ups.
                _inventoryBridge.SendMessage("experienceGain", OriginalChampion.XP, PoweredUpChampion.XP);

                cmp_experience.Visible = true;
                cmp_experience.SetLimitsAndValue(0, OriginalChampion.LevelMax, OriginalChampion.XP);

            }

            else if (ResultType == PowerUpResultType.EVOLVE)
            {
                var target = ResultType == PowerUpResultType.POWER_UP ? PoweredUpChampion : OriginalChampion;

                AttachBridge<UserInterface.Bridges.Animation.AnimationBridge>()?.SpawnCharacterAt(target.HeroID);
            }
        }

        /// <summary>
        /// Sets the bar straight to the new XP, shows the stats panel and, unless skill-ups hide
        /// them, the list with one row per stat type. It then sets the name and restarts the model.
        /// </summary>
        private void PlayExpAnimation(ProgressBar item, float xpFrom, float xpTo)
        {
            item.Progress = xpTo;

            mc_statsHolder.Visible = true;

            if (isHideStats == false)
            {
                mc_controls.GetChildByName<ListBase>("Stats_LV").Visible = true;
                mc_controls.GetChildByName<ListBase>("Stats_LV").ItemCount = (_showStats.Count);
            }

            PlayAwakenAnimation();
        }

        /// <summary>
        /// The name and the model follow the same champion choice as AnimateChampion.
        /// </summary>
        private void PlayAwakenAnimation()
        {
            UserInterface.Bridges.PlayerProfile.VO.ChampionVO champion = ResultType == PowerUpResultType.POWER_UP ? PoweredUpChampion : OriginalChampion;
            tf_championName.Text = champion.ChampionName;

            AnimateChampion(MorphemeMessage.START);
        }

        #endregion
    }
}
