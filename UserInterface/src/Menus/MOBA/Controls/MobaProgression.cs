/*
 * Drives the MOBA progression panel. The protected Init collects the daily achievement and the
 * weekly achievements from the quest bridge, sorts the weekly ones and binds the named child
 * controls. RefreshData then turns their state into the daily bar, the day count text, the weekly
 * wins text and the weekly reward items. Touching the chest starts a daily claim; when the profile
 * later reports pending reward choices, the pending-choice handler sends a selection with a
 * progress value derived from _dailyProgress. Persisted UIConstant values carry the last day count
 * and a bar cycle value between refreshes.
 */
using System;
using System.Collections.Generic;

using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using Game.Tracking;
using static Ixtarex.Engine.UI.Animation.Tween;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Sound;
using UserInterface.Managers;
using FTUEManager = UserInterface.Managers.TutorialManager;
using AchievementTypeName = Game.AchievementTypes;
using RewardData = Game.LevelRewardData;
using FakeSprite = Ixtarex.Engine.UI.Controls.ImageLoader;
using TextAlignmentType = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign;

namespace UserInterface.Menus.MOBA.Controls
{
    public partial class MobaProgression : ContainerBase
    {
        /// <summary>
        /// Write-only from outside; RefreshData overwrites the backing field with the daily
        /// achievement's progress each time it runs.
        /// </summary>
        public int DailyProgress
        {
            private get { return _dailyProgress; }
            set { _dailyProgress = value; }
        }

        TextBase tf_dailyProgression;
        TextBase tf_weeklyProgression;
        TextBase tf_dailyTimerLabel;
        TextBase tf_weeklyTimerLabel;
        TextBase tf_dailyCurrent;
        TextBase tf_weeklyCurrent;

        TimerText mc_dailyTimer;
        TimerText mc_weeklyTimer;
        
        ProgressBar mc_dailyProgressBar;
        
        TextBase tf_pivot;
        
        Sprite mc_chest;
        VFXBase vfx_chest;

        Sprite mc_descHolder;
		TextBase tf_5vs5;
        TextBase tf_desc;
        
        SimpleScrollIndicator mc_scrollIndicator;
        
        private List<AchievementData> _weeklyList;
        private AchievementData _mobaDaily;

        private AchievementComponent _achievementComponent;
        private ITween tween_daily;

        private int _dailyProgress;
        
        /// <summary>
        /// Empty until the chest is touched; the pending-choice handler sends a selection request
        /// only once this holds an achievement id.
        /// </summary>
        private string _opening_reward_ID = "";

        public MobaProgression()
        {
        }

        /// <summary>
        /// The player's arena score against its league's: the pivot shows it, and shows each score the
        /// caller's score callback then hands on.
        /// </summary>
        public void Init(int leagueScore, int arenaScore, ref Action<int> onScore)
        {
            // For example, arena 12 and league 40 show 12/40, and a later callback score of 15
            // shows 15/40. tf_pivot is bound in the protected Init, so that has to have run first.
            tf_pivot.Text = arenaScore + "/" + leagueScore;
            // onScore is passed by ref so the handler is added to the caller's own delegate
            // variable; leagueScore is captured and stays fixed.
            onScore += score => tf_pivot.Text = score + "/" + leagueScore;
        }

        protected override void Init()
        {
            // Rebuilt on every Init, so achievements are not added twice.
            _weeklyList = new List<AchievementData>();
            _mobaDaily = null;

            var mgrs = QuestBridge.Instance;
            
            // Keeps only MOBA_WEEKLY and MOBA_DIALY achievements; if several daily ones exist, the
            // last one in the list wins.
            for (int i = 0; i < mgrs.GetAchievementComponent().achievements.Count; ++i)
            {
                if (mgrs.GetAchievementComponent().achievements[i].GetAchievementType().Equals(AchievementTypes.MOBA_WEEKLY))
                {
                    _weeklyList.Add(mgrs.GetAchievementComponent().achievements[i]);
                    continue;
                }
                
                if (mgrs.GetAchievementComponent().achievements[i].GetAchievementType().Equals(AchievementTypes.MOBA_DIALY))
                {
                    
                    _mobaDaily = mgrs.GetAchievementComponent().achievements[i];

                }
            }

            // Orders by the first condition's demand, ascending: demands 10, 3, 5 become 3, 5, 10.
            // Every weekly achievement needs at least one condition.
            _weeklyList.Sort((AchievementData x1, AchievementData y) =>
            {
                return x1.currentConditionsProgress[0].demand.CompareTo(y.currentConditionsProgress[0].demand);
            });
            
            // Each child is found by name and cast with as, so a missing or differently typed
            // child leaves its field null. Only the timer labels and timers are null-checked here.
            tf_dailyCurrent = GetChildByName("tf_dailyCurrent")  as TextBase;
            tf_weeklyCurrent = GetChildByName("tf_weeklyCurrent")  as TextBase;
            
            tf_dailyTimerLabel = GetChildByName("tf_dailyTimerLabel") as TextBase;
            if (tf_dailyTimerLabel != null)
            {
                tf_dailyTimerLabel.Text = LocalizationManager.GetString("MOBA_DAILY_TIMER");
            }
            
            tf_weeklyTimerLabel = GetChildByName("tf_weeklyTimerLabel") as TextBase;
            if (tf_weeklyTimerLabel != null)
            {
                tf_weeklyTimerLabel.Text = LocalizationManager.GetString("MOBA_WEEKLY_TIMER");
            }

            mc_dailyTimer = GetChildByName("mc_dailyTimer") as TimerText;
            mc_weeklyTimer = GetChildByName("mc_weeklyTimer") as TimerText;

            if (mc_dailyTimer != null)
            {
                mc_dailyTimer.SetTextAlignment(TextAlignmentType.CENTER);
            }
            
            if (mc_weeklyTimer != null)
            {
                mc_weeklyTimer.SetTextAlignment(TextAlignmentType.CENTER);
            }

            // Uses the reward of the first completable active achievement, so that list must not
            // be empty. The icon load is started and its task discarded, so the icon appears in
            // mc_icon later.
            RewardVO vo = QuestBridge.Instance.CompletableActiveAchievements()[0].reward;

            if (vo != null)
            {
                FakeSprite background = new FakeSprite();
                _ = background.Load(vo.anchor.GetIconPath());
                (GetChildByName("mc_icon") as Sprite).AddChild(background);
            }
            
            tf_dailyProgression = GetChildByName("tf_dailyProgression") as TextBase;
            tf_weeklyProgression = GetChildByName("tf_weeklyProgression") as TextBase;
            
            mc_dailyProgressBar = GetChildByName("mc_dailyProgressBar") as ProgressBar;

            tf_pivot = GetChildByName("tf_pivot") as TextBase;
            
            mc_chest = GetChildByName("mc_chest") as Sprite;
            vfx_chest = GetChildByName("vfx_chest") as VFXBase;

            mc_descHolder = GetChildByName("mc_descHolder") as Sprite;
			// The description texts live inside mc_descHolder, which OnScroll moves as one block.
			tf_5vs5 = mc_descHolder.GetChildByName("tf_5vs5") as TextBase;
            tf_desc = mc_descHolder.GetChildByName("tf_desc") as TextBase;
            
            mc_scrollIndicator = GetChildByName("mc_scrollIndicator") as SimpleScrollIndicator;
        }

        protected override void Destroy()
        {
            
        }

        protected override void RegisterEventListeners()
        {
            // Each subscription has a matching removal in UnregisterEventListeners; btn_hints is
            // looked up by name each time instead of being stored.
            mc_scrollIndicator.OnScroll += OnScroll;
            mc_chest.TouchEnd += ChestTouchEndHandler;
            ((Sprite) GetChildByName("btn_hints")).TouchEnd += HintTouchEndHandler;
            PlayerProfileComponent.Instance.PendingRewardChoiceAvailableEvent += PendingRewardChoiceAvailableHandler;
        }

        protected override void UnregisterEventListeners()
        {
            mc_scrollIndicator.OnScroll -= OnScroll;
            mc_chest.TouchEnd -= ChestTouchEndHandler;
            ((Sprite)GetChildByName("btn_hints")).TouchEnd -= HintTouchEndHandler;
            PlayerProfileComponent.Instance.PendingRewardChoiceAvailableEvent -= PendingRewardChoiceAvailableHandler;
        }
        
        private void OnScroll(object sender)
        {
            // Maps the scroll thumb position to the description's Y. Thumb 0 gives 266.9, thumb
            // 170 gives 196.9 and thumb 340 gives 126.9.
            mc_descHolder.Y = 266.9f - 140f * (mc_scrollIndicator.Thumb.Y / 340f);
        }

        private void PendingRewardChoiceAvailableHandler(object sender, System.EventArgs e)
        {
            // The chest starts disabled and is enabled only when the profile holds at least one
            // pending reward choice.
            mc_chest.MouseEnabled = false;
            
            if(Root.Profile.PendingRewardChoices != null)
            {
                if(Root.Profile.PendingRewardChoices.Count > 0)
                {
                    mc_chest.MouseEnabled = true;
                    
                    // With no chest opening recorded, a pending choice only fills the bar to 6.
                    if (_opening_reward_ID != "")
                    {
                        // Every branch below overwrites this starting value.
                        int progress = _mobaDaily.progress;

                        // _dailyProgress 0 sends 2, values below 5 send one more (3 sends 4), and
                        // 5 or above sends 6.
                        if (_dailyProgress == 0)
                        {
                            progress = 2;
                        }
                        else if (_dailyProgress < 5)
                        {
                            progress = _dailyProgress + 1;
                        }
                        else
                        {
                            progress = 6;
                        }
                        
                        QuestBridge.Instance.SendRequestSelectionReward(Root.Profile.PendingRewardChoices, _opening_reward_ID, progress);
                    }
                    else
                    {
                        mc_dailyProgressBar.Progress = 6;
                    }
                }
            }
        }
        
        private void ChestTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // A touch that ends a scroll gesture is ignored, so dragging across the chest does not
            // open it.
            if (mc_scrollIndicator.IsScrolling)
            {
                return;
            }
            
            if (_mobaDaily != null)
            {
                // Recording the id is what lets the next pending-choice event send a selection
                // request.
                _opening_reward_ID = _mobaDaily.Id;
                tween_daily = null;
                
                InventoryBridge inventoryBridge = InventoryBridge.Instance;
                // ConsumableUpdated runs before the selectable rewards are read.
                inventoryBridge.ConsumableUpdated(_mobaDaily.reward.anchor, _mobaDaily.reward.count);
                List<RewardVO>  rewards = inventoryBridge.SelectableConsumableRewards();

                vfx_chest.PlayVFX(VFXStringName.VFX_CAVAN_CHEST_OPEN, posX: 4, posY: 8);

                // With no selectable rewards, or a pending choice list that exists but is empty,
                // the claim is sent at once as a ranked request with 3 and the player's username,
                // and the second effect play is skipped.
                if (rewards.Count == 0 || (Root.Profile.PendingRewardChoices != null && Root.Profile.PendingRewardChoices.Count == 0))
                {
                    QuestBridge.Instance.SendRequestRanked(_opening_reward_ID, 3, Root.Profile.FedId.Username);
                    return;
                }
                
                vfx_chest.PlayVFX(VFXStringName.VFX_CAVAN_CHEST_OPEN, posX: 4, posY: 8);
            }
        }

        /// <summary>
        /// Once the chest's clip ends, its clip-end listener is removed and further touches are
        /// disabled.
        /// </summary>
        private void OnOpenChestClipEndHandler(object sender, AnimatorEventArgs e)
        {
            mc_chest.RemoveAnimationListener(AnimatorEventArgs.ClipEnd);
            mc_chest.MouseEnabled = false;
        }

        private void OnMobaDailyClaimedHandler(UserInterfaceRequestResponse response)
        {
            // The response is parsed as a JSON list of reward entries, and only the first
            // reward.quantity entries are credited; GetRange throws if the list is shorter than
            // that.
            Root.UpdateResourceBalance(Newtonsoft.Json.JsonConvert.DeserializeObject<List<RewardData>>(response.message).GetRange(0, _mobaDaily.reward.quantity));
        }
        
        
        
        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // With pending choices, the hint button re-runs the choice handler; otherwise it shows
            // the reward hint tooltip.
            if (Root.Profile.PendingRewardChoices != null && Root.Profile.PendingRewardChoices.Count > 0)
            {
                PendingRewardChoiceAvailableHandler(null, null);
            }else
            {
                Root.GlobalEventDispatcher.ShowMasterItemTooltip((LocalizationManager.GetString("DAILY_MISSIONS_REWARD_HINT")));
            }
        }
        
        private void WeeklyRewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Called by the list once per item index, and that index is used directly in
            // _weeklyList.
            MobaProgressionRewardItem item = ((ListView)sender).GetItemAt(e.ItemIndex) as MobaProgressionRewardItem;
            item.RefreshData(Root, e.ItemIndex, _weeklyList[e.ItemIndex], (TextBase) GetChildByName("tf_weeklyCurrent"));
        }

        public void OnDailyProgressComplete(ITween tween, object param)
        {
            
        }
        
        public void RefreshData(bool inResultScreen = false)
        {
            InventoryBridge inventoryBridge = InventoryBridge.Instance;

            // The daily section is skipped when Init found no daily achievement.
            if (_mobaDaily != null)
            {
                // The day count is the first condition's demand, compared with the value persisted
                // by the previous refresh.
                int dayCount = _mobaDaily.currentConditionsProgress[0].demand;

                int old_dayCount = UIConstant.mobaDaily_count.GetPersistentInt(BitwiseFlags.EMPTY_GROUP);
                // At this point _dailyProgress still holds the previous refresh's value, so this
                // runs when the day count or the progress changed since then.
                if (old_dayCount != dayCount || _mobaDaily.progress != _dailyProgress)
                {
                    // The cycle value is cleared first and set again only in the case below.
                    UIConstant.mobaDaily_cycle.SetPersistentInt(BitwiseFlags.EMPTY_GROUP, 0);
                    
                    // The old progress is kept as the cycle value when the day count grew and the
                    // new progress is 1, or when the day count is unchanged and the old progress
                    // was 6. For example, count 2 to 3 with new progress 1 and old progress 6
                    // stores 6.
                    if ((old_dayCount < dayCount && _mobaDaily.progress == 1) || (old_dayCount == dayCount && _dailyProgress == 6))
                    {
                        UIConstant.mobaDaily_cycle.SetPersistentInt(BitwiseFlags.EMPTY_GROUP, _dailyProgress);
                        if (FTUEManager.currentStage == FTUEManager.FTUEStage.FTUE_OPEN_MOBA)
                        {
                            // During the FTUE tutorial the callback waits 1.7 seconds, otherwise
                            // it runs without delay. It disables the tutorial, sets SGV.UseDPath
                            // to false, and clears cavan_skipToFirstWin when is_cavan_rough is
                            // set.
                            DelayedCall(GameplayBridge.Instance.TutorialType == GameplayTutorialType.FTUE ? 1.7f : 0, _ => 
                            {
                                GameplayBridge.Instance.TutorialType = GameplayTutorialType.DISABLED;
                                GameplayBridge.Instance.SGV.UseDPath = false;
                                
                                if (UIConstant.is_cavan_rough.GetPersistentBool("Cavan"))
                                {
                                    UIConstant.cavan_skipToFirstWin.SetPersistentBool("Cavan", false);
                                }
                            });
                        }
                    }

                    // Persisted after the comparison, so the next refresh compares against this
                    // day count.
                    UIConstant.mobaDaily_count.SetPersistentInt(BitwiseFlags.EMPTY_GROUP, dayCount);
                }
                
                _dailyProgress = _mobaDaily.progress;
                // A bar at 6 or more first takes the stored cycle value, and the cycle is cleared;
                // the next line then sets the bar to the current progress.
                if (mc_dailyProgressBar.Progress >= 6)
                {
                    mc_dailyProgressBar.Progress = UIConstant.mobaDaily_cycle.GetPersistentInt(BitwiseFlags.EMPTY_GROUP);
                    UIConstant.mobaDaily_cycle.SetPersistentInt(BitwiseFlags.EMPTY_GROUP, 0);
                }
                
                mc_dailyProgressBar.Progress = _dailyProgress;

                // One day uses the singular string and more days use the plural, so 3 gives "3", a
                // space and MOBA_DAILY_DAYS. Zero or less leaves the placeholder empty.
                if (dayCount > 0)
                {
                    if (dayCount == 1)
                    {
                        tf_dailyProgression.Text = LocalizationManager.GetString("MOBA_DAILY_PROGRESSION", new Dictionary<string, string>() {{"_DAY_", dayCount.ToString() + UITextMapper.STRING_SPACE + LocalizationManager.GetString("MOBA_DAILY_DAY")}});
                    }else
                    {
                        tf_dailyProgression.Text = LocalizationManager.GetString("MOBA_DAILY_PROGRESSION", new Dictionary<string, string>() {{"_DAY_", dayCount.ToString() + UITextMapper.STRING_SPACE + LocalizationManager.GetString("MOBA_DAILY_DAYS")}});
                    }
                }else
                {
                    tf_dailyProgression.Text = LocalizationManager.GetString("MOBA_DAILY_PROGRESSION", new Dictionary<string, string>() {{"_DAY_", ""}});
                }

                // A locked daily overrides the text above with 0 days.
                if (_mobaDaily.status == AchievementStatus.LOCKED)
                {
                    tf_dailyProgression.Text = LocalizationManager.GetString("MOBA_DAILY_PROGRESSION", new Dictionary<string, string>() {{"_DAY_", "0 " + LocalizationManager.GetString("MOBA_DAILY_DAYS")}});
                }

                // Only a claimable daily with selectable rewards enables the chest. If a tween is
                // running, it also sends a chest-opened event keyed by the id followed by the
                // progress.
                if (_mobaDaily.status == AchievementStatus.CLAIMABLE)
                {
                    List<RewardVO> rewards = inventoryBridge.SelectableConsumableRewards();

                    if (rewards.Count > 0)
                    {
                        mc_chest.MouseEnabled = true;
                    
                        if (tween_daily != null)
                        {
                            Root.GlobalEventDispatcher.SendChestEvent(this, new ChestEvent(ChestEvent.CHEST_OPENED, rewards, _mobaDaily.Id + _mobaDaily.progress));
                            tween_daily = null;
                            mc_dailyProgressBar.tween_progress = null;
                        }
                    }
                    else
                    {
                        // Without selectable rewards, a running tween is killed and the bar jumps
                        // to the tween's current value.
                        if (tween_daily != null)
                        {
                            mc_dailyProgressBar.Progress = tween_daily.Value;
                            tween_daily.SafeKill();
                            tween_daily = null;
                            mc_dailyProgressBar.tween_progress = null;
                        }
                    }
                }
                else
                {
                    // Any status other than claimable disables the chest and stops a running tween
                    // the same way.
                    mc_chest.MouseEnabled = false;
                    
                    if (tween_daily != null)
                    {
                        mc_dailyProgressBar.tween_progress = null;
                        mc_dailyProgressBar.Progress = tween_daily.Value;
                        tween_daily.SafeKill();
                        tween_daily = null;
                    }
                }
            }
            
            int maximumWeeklyAchievements = 0;

            for (int i = 0; i < QuestBridge.Instance.AllAchievements.Count; ++i)
            {
                if (QuestBridge.Instance.AllAchievements[i].Id.Contains("MOBA_WEEKLY_"))
                {
                    maximumWeeklyAchievements++;
                }
            }

            if (_weeklyList.Count > 0)
            {
                // The active weekly index is capped at the last index of the MOBA_WEEKLY threshold
                // list; an active index of 5 with 3 entries gives 2.
                int active_index = System.Math.Min(QuestBridge.Instance.GetActiveAchievementDataIndex(AchievementTypes.MOBA_WEEKLY), QuestBridge.Instance.AchievementsForThresholdType(AchievementTypeName.MOBA_WEEKLY).Count - 1);
                int last_progress = 0;

                // When every weekly achievement is claimed, the text shows the progress of the
                // last one, which has the highest demand.
                if (_weeklyList.FindIndex((x) => x.status != AchievementStatus.CLAIMED) == -1)
                {
                    var x = _weeklyList[_weeklyList.Count - 1];
                    last_progress = x.currentConditionsProgress[0].progress;
                    tf_weeklyProgression.Text = LocalizationManager.GetString("MOBA_WEEK_PROGRESSION", new Dictionary<string, string>() {{"_WINS_", "" + last_progress}});                    
                }
                else
                {                    
                    // Reads the active entry, then steps down while the index stays above 0 and
                    // the lower entry has met its demand. With active 2 and entry 1 complete, it
                    // reports entry 1's progress; with entry 1 incomplete, entry 2's. Entry 0 is
                    // read only when it is the active one.
                    do
                    {
                        last_progress = _weeklyList[active_index].currentConditionsProgress[0].progress;
                    }while (--active_index > 0 && _weeklyList[active_index].currentConditionsProgress[0].progress >= _weeklyList[active_index].currentConditionsProgress[0].demand);
                    
                    tf_weeklyProgression.Text = LocalizationManager.GetString("MOBA_WEEK_PROGRESSION", new Dictionary<string, string>() {{"_WINS_", "" + last_progress}});
                }
            }
            
            // The list needs at least three items. All three are hidden first and then shown
            // according to the weekly count.
            ListView lv = GetChildByName("lv_progressionRewardPath") as ListView;
            
            MobaProgressionRewardItem item0 = lv.GetItemAt(0) as MobaProgressionRewardItem;
            MobaProgressionRewardItem item1 = lv.GetItemAt(1) as MobaProgressionRewardItem;
            MobaProgressionRewardItem item2 = lv.GetItemAt(2) as MobaProgressionRewardItem;
            item0.Visible = false;
            item1.Visible = false;
            item2.Visible = false;
            lv.RefreshList();
            switch (_weeklyList.Count)
            {
                // A single weekly achievement uses only the middle item, at a fixed position.
                case 1:
                    item1.Visible = true;
                    item1.X = 22;
                    item1.Y = 55;
                    // A negative progress leaves the item's earlier Progress as it was.
                    if (_weeklyList[0].progress > -1)
                    {
                        item1.Progress = _weeklyList[0].progress;
                    }
                    item1.RefreshData(Root, 0, _weeklyList[0], tf_weeklyCurrent);
                    break;
                case 2:
                    item1.Visible = true;
                    item2.Visible = true;
                    item2.X = 95;
                    item2.Y = 140;
                    item1.X = 22;
                    item1.Y = 55;
                    if (_weeklyList[0].progress > -1)
                    {
                        item1.Progress = _weeklyList[0].progress;
                    }
                    item1.RefreshData(Root, 0, _weeklyList[0],  tf_weeklyCurrent);
                    if (_weeklyList[1].progress > -1)
                    {
                        item2.Progress = _weeklyList[1].progress;
                    }
                    item2.RefreshData(Root, 1, _weeklyList[1], tf_weeklyCurrent);
                    break;
                // Any other count shows all three items and lets the list fill them through
                // WeeklyRewardsItemDataHandler; removing the handler before adding it keeps a
                // single subscription across refreshes.
                default:
                    item0.Visible = true;
                    item1.Visible = true;
                    item2.Visible = true;

                    lv.ItemData -= WeeklyRewardsItemDataHandler;
                    lv.ItemData += WeeklyRewardsItemDataHandler;
                    lv.RefreshList();
                    break;
            }
        }

        public void ProcessEndOfMobaMatch(bool isWon)
        {
            ListView lv = GetChildByName("lv_progressionRewardPath") as ListView;

            for (int i = 0; i < lv.ItemCount; ++i)
            {
                MobaProgressionRewardItem item = lv.GetItemAt(i) as MobaProgressionRewardItem;
            }
        }
        
        /// <summary>
        /// Plays the victory banner and XP counter sounds together when the tween it is attached to
        /// completes.
        /// </summary>
        private void OnSFXComplete(ITween tween, object param)
        {
            SoundBridge.Instance.PlaySFX(AudioConst.SFX_UI_Match_Victory_Banner);
            SoundBridge.Instance.PlaySFX(AudioConst.SFX_UI_Match_Victory_XP_Counter);
        }
        
        public void CheckUnclaimedReward()
        {
            InventoryBridge inventoryBridge = InventoryBridge.Instance;

            
            
            if (_weeklyList.Count > 0)
            {
                // This index is taken from the achievement component's full list, the last entry
                // that is both weekly and claimable; it is -1 when none is.
                int pending_index = QuestBridge.Instance.GetAchievementComponent().achievements.FindLastIndex(
                    x => x.GetAchievementType().Equals(AchievementTypes.MOBA_WEEKLY)
                        && x.status == AchievementStatus.CLAIMABLE);
                
                int active_index = QuestBridge.Instance.GetActiveAchievementDataIndex(AchievementTypes.MOBA_WEEKLY);

                if (active_index >= 0)
                {

                    int i = active_index;
                    // Uses the lower of the two indexes. Active 2 with claimable 1 gives 1; no
                    // claimable entry gives -1, and then nothing is sent.
                    if(active_index > pending_index)
                    {
                        i = pending_index;
                    }
                    // Only a reward whose index is not 3 is handled, and the ranked claim is sent
                    // only when no selectable rewards exist; either way the method stops here.
                    if (i >= 0 && MobaProgressionRewardItem.GetAchievementRewardIndex(_weeklyList[i]) != 3)
                    {
                        List<RewardVO> rewards = inventoryBridge.SelectableConsumableRewards();

                        if (rewards.Count == 0)
                        {
                            QuestBridge.Instance.SendRequestRanked(_weeklyList[i].Id, 3,
                                Root.Profile.FedId.Username);
                        }
                        return;
                    }
                }
            }
        }
    }
}
