/*
 * One reward step on the weekly MOBA path. RefreshData binds an achievement and its list index,
 * then sets the tier text, background frame, progress bar, claimed state and the caller's shared
 * caption. ProcessEndOfMobaMatch animates the bar to a new progress and reports progress events
 * through the global dispatcher. The bar runs up to 20, and at 20 the item counts as claimed.
 * Touching the chest records the achievement id, and the next pending-choice event then sends a
 * selection with the bar's progress rounded to a step.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;

using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using UserInterface.Bridges.Gameplay;
using UserInterface.Menus.HUD;
using Game.Tracking;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Controls.GenericAlert;
using static Ixtarex.Engine.UI.Animation.Tween;
using UserInterface.Bridges.Quest;
using RewardData = Game.LevelRewardData;

namespace UserInterface.Menus.MOBA.Controls
{
    partial class MobaProgressionRewardItem : Sprite
    {        
        public int Progress
        {
            private get { return _progress; }
            set { _progress = value; }
        }
        
        private int _index;
        private AchievementData _achievementData;

        private int _progress;

        private ITween tween_progress;

        private string _opening_reward_ID = "";

        private BitmapBase mc_background;
        private Sprite      mc_chest;
        private VFXBase     vfx_chest;
        private ProgressBar mc_progressBar;
        private TextBase    tf_claimed;
        private TextBase    tf_count;
        private TextBase    tf_weeklyCurrent;
        private Sprite      mc_claimed;

        public MobaProgressionRewardItem()
        {
            // The pending-choice subscription is added on stage entry and removed on removal, so
            // only items on the stage receive the profile event.
            AddedToStage += OnAddedToStage;
            RemovedFromStage += OnRemovedFromStage;
        }
        
        private void OnAddedToStage(object sender, System.EventArgs e)
        {
            PlayerProfileComponent.Instance.PendingRewardChoiceAvailableEvent += PendingRewardChoiceAvailableHandler;
        }

        private void OnRemovedFromStage(object sender, System.EventArgs e)
		{
            PlayerProfileComponent.Instance.PendingRewardChoiceAvailableEvent -= PendingRewardChoiceAvailableHandler;
        }

		/// <summary>
		/// A claimable achievement is completed at once. Any other bound achievement first shows a
		/// generic alert, whose callback completes it whatever answer is passed.
		/// </summary>
		private void DebugCompleteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (QuestBridge.Instance == null) 
                return;

            if (_achievementData != null && _achievementData.status == AchievementStatus.CLAIMABLE)
            {
                QuestBridge.Instance.SendRequestCompleteAchievement(_achievementData.Id);
            }
            else if (_achievementData != null)
            {
                RootManager.Instance.GlobalEventDispatcher.DispatchOnGenericAlertShow(
                    new PopUpArgs {
                        Callback = delegate(object o, PopUpAnswer a)
                        {
                            QuestBridge.Instance.SendRequestCompleteAchievement(_achievementData.Id);
                        },
                        MessageStrID = LocalizationManager.GetString("MISSION_POPUP_FORCE_ACHIEVEMENT_COMPLETE")
                    });
            }
        }

		private void DebugCompleteAchievementHandler(Game.UserInterfaceRequestResponse response)
        {
            var json = response.message;
            RootManager.Instance.Notify(json);
        }

        private void PendingRewardChoiceAvailableHandler(object sender, System.EventArgs e)
        {
            // Index 0 keeps its chest enabled by default; other items enable it only when choices
            // are pending.
            mc_chest.MouseEnabled = _index == 0;
            
            if(RootManager.Instance.Profile.PendingRewardChoices != null)
            {
                if(RootManager.Instance.Profile.PendingRewardChoices.Count > 0)
                {
                    mc_chest.MouseEnabled = true;
                    
                    if (_opening_reward_ID != "")
                    {
                        // A bar at 1 or less sends 2; values above 2 and below 20 are halved,
                        // rounded up and doubled (4 sends 4); 20 or more sends 20; exactly 2 keeps
                        // the starting 1.
                        int progress = 1;
                        
                        if (mc_progressBar.Progress <= 1)
                        {
                            progress = 2;
                        }
                        else if (mc_progressBar.Progress > 2 && mc_progressBar.Progress < 20)
                        {
                            progress = (int) System.Math.Ceiling(mc_progressBar.Progress / 2) * 2;
                        }
                        else if (mc_progressBar.Progress >= 20)
                        {
                            progress = 20;
                        }
                        
                        QuestBridge.Instance.SendRequestSelectionReward(RootManager.Instance.Profile.PendingRewardChoices, _opening_reward_ID, progress);
                    }
                    else
                    {
                        // With no chest opening recorded, a pending choice only fills the bar to
                        // 20.
                        mc_progressBar.Progress = 20;
                    }
                }
            }
        }
        
        private void ChestTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // mc_claimed's MouseEnabled is set by RefreshData when the bar is full, and here it
            // marks a claimed item that ignores chest touches.
            if (mc_claimed.MouseEnabled)
            {
                return;
            }

            if (_achievementData != null)
            {
                // Recording the id lets the next pending-choice event send a selection request for
                // this achievement.
                _opening_reward_ID = _achievementData.Id;
                tween_progress = null;
                
                InventoryBridge inventoryBridge = InventoryBridge.Instance;
                inventoryBridge.ConsumableUpdated(_achievementData.reward.anchor, _achievementData.reward.count);
                List<RewardVO> rewards = inventoryBridge.SelectableConsumableRewards();

                vfx_chest.PlayVFX(VFXStringName.VFX_CAVAN_CHEST_OPEN, posX: 4, posY: 8);
            }
        }

        private void OnOpenChestClipEndHandler(object sender, AnimatorEventArgs e)
        {
            mc_chest.RemoveAnimationListener(AnimatorEventArgs.ClipEnd);
            mc_chest.MouseEnabled = false;
        }

        private void OnMobaWeeklyClaimedHandler(UserInterfaceRequestResponse response)
        {
            // Credits only the first reward.quantity entries of the parsed list; GetRange throws
            // if the list is shorter.
            RootManager.Instance.UpdateResourceBalance(Newtonsoft.Json.JsonConvert.DeserializeObject<List<RewardData>>(response.message).GetRange(0, _achievementData.reward.quantity));
        }

        public void RefreshData(RootManager root, int index, AchievementData achievementData, TextBase weeklyCurrent = null)
        {
            _index = index;
            _achievementData = achievementData;
            
            // Counts the achievements whose id contains MOBA_WEEKLY_, which is used below to find
            // the last step.
            int maximumWeeklyAchievements = 0;
            
            for (int i = 0; i < QuestBridge.Instance.AllAchievements.Count; ++i)
            {
                if (QuestBridge.Instance.AllAchievements[i].Id.Contains("MOBA_WEEKLY_"))
                {
                    maximumWeeklyAchievements ++;
                }
            }

            // The tier comes from a value persisted under the achievement id. It fills the count
            // text and selects background frame tier + 1, so tier 2 shows frame 3. matchType 0
            // counts victories, any other value counts matches.
            var tier = UIConstant.achievement_tier.GetPersistentInt(achievementData.Id);
            
            tf_count.Text = LocalizationManager.GetString(achievementData.matchType == 0 ? "MOBA_DAILY_COUNT_VICTORIES" : "MISSION_POPUP_COUNT_MATCHES", new Dictionary<string, string> 
            { 
                { "_COUNT_", tier.ToString() },
            });

            mc_background.GotoAndStop(tier + 1);

            // Shows the stored _progress, set through Progress or ProcessEndOfMobaMatch.
            mc_progressBar.Progress = _progress;
            
            // 20 is a full bar; at 20 or more the item is marked claimed.
            if (_progress >= 20)
            {
                mc_claimed.MouseEnabled = true;

                List<RewardVO> rewards = InventoryBridge.Instance.SelectableConsumableRewards();

                if (rewards.Count > 0)
                {
                    mc_chest.MouseEnabled = (_index == 0);
                    
                    // A running tween with selectable rewards is killed and sends a chest-opened
                    // event keyed by the id followed by the progress.
                    if (tween_progress != null)
                    {
                        tween_progress.SafeKill();
                        tween_progress = null;
                        mc_progressBar.tween_progress = null;
                        
                        RootManager.Instance.GlobalEventDispatcher.SendChestEvent(this, new ChestEvent(ChestEvent.CHEST_OPENED, rewards, _achievementData.Id + _achievementData.progress));
                    }
                }
                else
                {
                    mc_chest.MouseEnabled = false;
                    
                    // Without selectable rewards, a running tween is killed and the bar jumps to
                    // the tween's current value.
                    if (tween_progress != null)
                    {
                        mc_progressBar.Progress = tween_progress.Value;
                        tween_progress.SafeKill();
                        tween_progress = null;
                        mc_progressBar.tween_progress = null;
                    }
                }
            }
            else
            {
                mc_claimed.MouseEnabled = false;
                
                mc_chest.MouseEnabled = false;
                
                if (tween_progress != null)
                {
                    mc_progressBar.Progress = tween_progress.Value;
                    tween_progress.SafeKill();
                    tween_progress = null;
                    mc_progressBar.tween_progress = null;
                }
            }

            // Any unlocked status shows the claimed label. The step whose index + 1 equals the
            // weekly count, index 4 of 5 for example, shows the max label instead of an empty
            // caption.
            if (_achievementData.status != AchievementStatus.LOCKED)
            {
                tf_claimed.Text = LocalizationManager.GetString("MOBA_WEEKLY_CLAIMED");
                tf_weeklyCurrent.Text = "";

                if (_index + 1 == maximumWeeklyAchievements)
                {
                    tf_weeklyCurrent.Text = LocalizationManager.GetString("UPGRADE_MAX");
                }

            }
            else
            {
                tf_claimed.Text = LocalizationManager.GetString("LOCKED");
                tf_weeklyCurrent.Text = "";
            }

            // Index 2 shows the max label whatever the weekly count is.
            if (_index == 2)
            {
                tf_weeklyCurrent.Text = LocalizationManager.GetString("UPGRADE_MAX");
            }

            // The caller passes the same caption field to every item, so the last item refreshed
            // decides its text: claimable shows CURRENT, claimed clears it, and any other status
            // shows NEXT_GEAR.
            if (weeklyCurrent != null)
            {
                if (_achievementData.status == AchievementStatus.CLAIMABLE)
                {
                    weeklyCurrent.Text = LocalizationManager.GetString("CURRENT");

                }
                else if (_achievementData.status == AchievementStatus.CLAIMED)
                {
                    weeklyCurrent.Text = "";
                }
                else
                {
                    weeklyCurrent.Text = LocalizationManager.GetString("NEXT_GEAR");
                }
            }
            
            // Plasma rewards switch the background to its OPENED frame. With a full bar and
            // pending choices, the choice handler runs after one second.
            if (_achievementData.reward.anchor.Id.IsCavanPlasma())
            {
                mc_background.GotoAndStop("OPENED");
                
                if (mc_progressBar.Progress == 20)
                {
                    if (RootManager.Instance.Profile.PendingRewardChoices != null && RootManager.Instance.Profile.PendingRewardChoices.Count > 0)
                    {
                        DelayedCall(1, _ => PendingRewardChoiceAvailableHandler(null, null));
                    }
                }
            }
        }
		
        public void ProcessEndOfMobaMatch(int progress)
        {
            // Claimed achievements, and any status ordered after CLAIMED, keep their bar
            // unchanged.
            if (_achievementData.status >= AchievementStatus.CLAIMED)
            return;

			// An earlier tween is killed first, so two tweens never drive the bar at once.
			if (tween_progress != null)
            {
                tween_progress.SafeKill();
                tween_progress = null;
                mc_progressBar.tween_progress = null;
            }
            
            _progress = progress;

            // Only positive progress animates, delayed 1.7 seconds during the FTUE tutorial. Zero
            // or negative stores 0 without moving the bar, and the progress-changed event is sent
            // in both cases.
            if (progress > 0) {
                tween_progress = mc_progressBar.TweenToValue(progress,
                    new TweenLiteOptions().SetOnComplete(OnProgressComplete).Delay(GameplayBridge.Instance.TutorialType == GameplayTutorialType.FTUE ? 1.7f : 0).SetUseFastTicker()).SetAutoKill(true);
            }
            else
            {
                _progress = 0;
            }
            
            RootManager.Instance.GlobalEventDispatcher.SendChestEvent(this, new ChestEvent(ChestEvent.PROGRESS_CHANGED));
        }
        
        private void OnProgressComplete(ITween tween, object param)
        {
            // On completion the chest is touchable only for index 0, and both tween references are
            // cleared so RefreshData no longer sees a running animation.
            mc_chest.MouseEnabled = _index == 0;
            mc_progressBar.tween_progress = null;
            tween_progress = null;
            RootManager.Instance.GlobalEventDispatcher.SendChestEvent(this, new ChestEvent(ChestEvent.PROGRESS_COMPLETE));
        }
        
        /// <summary>
        /// The index of the achievement's reward among the rewards of its kind's tiers (its first
        /// reward's index); -1 when it has no reward.
        /// </summary>
        public static int GetAchievementRewardIndex(AchievementData achievementData)
        {
            return achievementData.reward == null ? -1 : achievementData.reward.anchor.Index;
        }

        /// <summary>
        /// With pending choices, the hint button re-runs the choice handler; otherwise it shows the
        /// reward hint tooltip.
        /// </summary>
        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (RootManager.Instance.Profile.PendingRewardChoices != null && RootManager.Instance.Profile.PendingRewardChoices.Count > 0)
            {
                PendingRewardChoiceAvailableHandler(null, null);
            }else
            {
                RootManager.Instance.GlobalEventDispatcher.ShowMasterItemTooltip(LocalizationManager.GetString("MOBA_PROGRESSION_REWARD_HINT"));
            }
        }
    }
}
