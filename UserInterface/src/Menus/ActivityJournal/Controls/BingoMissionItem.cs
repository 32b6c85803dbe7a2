/*
 * One bingo cell. It shows either a task built from a bingo task record, with a description and
 * progress, or a reward, with its amount and its claim and completed states. Its owner sets the
 * write-only properties and then calls RefreshDisplay, which picks the background, arrows, holders
 * and go button from the progress and reward state. Child references are looked up when the cell
 * joins the stage and dropped when it leaves, so they are only valid while it is on stage.
 * Claiming mails the rewards, records the claim in PlayerProfileComponent and plays a pooled
 * effect, which is released when it finishes or when the cell leaves the stage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Controls.ChampionPortraitItem;

using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.LevelUp;
using UserInterface.Managers;
using UserInterface.Menus.Shop;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Content;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Bridges.Sound;
using Ixtarex.Engine.UI.Flash.Text;
using static Game.PlayerProfileComponent;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	using ActivityJournal = UserInterface.Menus.ActivityJournal.JournalMenu;

	internal partial class BingoMissionItem : Sprite
	{
		/// <summary>
		/// Null means the cell has nothing to show, and RefreshDisplay then hides it.
		/// </summary>
		[FastAccess]
		private QuestVO itemVO;

		/// <summary>
		/// When set, RefreshDisplay hides the left arrow.
		/// </summary>
		[FastAccess]
		private bool isLastColumn;

		/// <summary>
		/// When set, RefreshDisplay hides the top arrow.
		/// </summary>
		[FastAccess]
		private bool isLastRow;

		/// <summary>
		/// Compared with the string form of each BingoEventStates Id to find this cell's event.
		/// </summary>
		[FastAccess]
		private string eventId;

		/// <summary>
		/// Together with columnIndex, it picks this cell's entry as Rewards[rowIndex][columnIndex]
		/// in the event's reward grid.
		/// </summary>
		[FastAccess]
		private int rowIndex;

		[FastAccess]
		private int columnIndex;

		/// <summary>
		/// Non-null switches RefreshDisplay into reward display, with the amount and the claim
		/// state.
		/// </summary>
		[FastAccess]
		private List<RewardVO> rewardVos;

		/// <summary>
		/// The Rewards setter fills this field for mailed rewards and claimedGivenRewards for the
		/// others. RefreshDisplay adds the first amount of each to get the progress.
		/// </summary>
		[FastAccess]
		private List<LevelRewardData> claimedMailedRewards;

		[FastAccess]
		private List<LevelRewardData> claimedGivenRewards;

		[FastAccess]
		private BitmapBase mc_background;

		// OPTIONAL
		[FastAccess]
		private BitmapBase mc_topArrow;

		[FastAccess]
		private BitmapBase mc_leftArrow;

		[FastAccess]
		private TextBase tf_desc;

		[FastAccess]
		private TextBase tf_progress;

		[FastAccess]
		private Sprite mc_claimHolder;

		[FastAccess]
		private TextBase tf_missionClaimLabel;

		[FastAccess]
		private Sprite mc_completeHolder;

		[FastAccess]
		private TextBase tf_complete;

		[FastAccess]
		private BitmapBase mc_completeIcon1;

		[FastAccess]
		private BitmapBase mc_completeIcon2;

		[FastAccess]
		private Sprite mc_rewardHolder;

		[FastAccess]
		private ChampionShardsPortraitItem mc_championShardPortrait;

		[FastAccess]
		private ChampionOutfitPortraitItem mc_championOutfitPortrait;

		[FastAccess]
		private TextBase tf_rewardAmount;

		[FastAccess]
		protected WorldDisplay mc_vfxHolder;

		/// <summary>
		/// Every effect this cell has shown, kept so that RemoveVFX can return them to the pool.
		/// </summary>
		[FastAccess]
		protected List<VFX> list_vfxInstances = new List<VFX>();

		/// <summary>
		/// PlayCompleteAnimation fetches a new effect only while this is null.
		/// </summary>
		[FastAccess]
		protected VFX vfx_completed;

		[FastAccess]
		private Sprite btn_go;

		public QuestVO ItemVO
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				itemVO = value;
			}
		}

		public BingoEventDataState.Task BingoMissionData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != null)
				{
					// Builds a fresh quest with CurrentCount 0, so a cell made here counts as
					// complete only if Target is 0 or less.
					ItemVO = new QuestVO()
					{
						Id = value.TaskId,
						Target = value.Target,
						CurrentCount = 0
					};

					//set hard code information
					var type = int.Parse(value.TaskId) <= 6 ? 6 : int.Parse(value.TaskId) - 6;

					// Task ids up to 6 all use type 6. Higher ids map to the id minus 6, so id 8
					// gives type 2 and id 12 gives type 6. Ids from 13 up match no case and leave
					// the title, description and button unset. int.Parse throws FormatException on
					// a TaskId that is not an integer.
					switch (type)
					{
						case 1:
							itemVO.Title = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type1");
							itemVO.Description = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type1.Info");
							itemVO.ButtonLabel = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type1.Button");
							itemVO.ButtonLink = "Rush Mode";
							break;
						case 2:
							itemVO.Title = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type2");
							itemVO.Description = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type2.Info");
							itemVO.ButtonLabel = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type2.Button");
							itemVO.ButtonLink = "Open Shop";
							break;
						case 3:
							itemVO.Title = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type3");
							itemVO.Description = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type3.Info");
							itemVO.ButtonLabel = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type3.Button");
							itemVO.ButtonLink = "Spin";
							break;
						case 4:
							itemVO.Title = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type4");
							itemVO.Description = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type4.Info");
							itemVO.ButtonLabel = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type4.Button");
							itemVO.ButtonLink = "Place Bet";
							break;
						case 5:
							itemVO.Title = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type5");
							itemVO.Description = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type5.Info");
							itemVO.ButtonLabel = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type5.Button");
							itemVO.ButtonLink = "Upgrade Weapon";
							break;
						case 6:
							itemVO.Title = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type6");
							itemVO.Description = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type6.Info");
							itemVO.ButtonLabel = LocalizationManager.GetString("Menu_ActivityJournal.title.bingo.Type6.Button");
							itemVO.ButtonLink = "Escape";
							break;
					}				
				}
				else
				{
					// Clearing the field makes the cell hide itself on its next RefreshDisplay.
					itemVO = null;
				}
			}
		}

		public bool IsLastColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isLastColumn = value;
			}
		}

		public bool IsLastRow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isLastRow = value;
			}
		}


		public BingoEventRewardState Rewards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != null)
				{
					// When RewardMailed does not hold a bool, the setter changes nothing and the
					// earlier reward state stays.
					if (value.RewardMailed is bool)
					{
						// Mailed rewards go to ClaimedMailedRewards and the others to
						// ClaimedGivenRewards. The other field keeps whatever it held before.
						if ((bool)value.RewardMailed)
						{
							ClaimedMailedRewards = value.Rewards;
							rewardVos = value.Rewards.ConvertToRewardVO();
						}
						else
						{
							ClaimedGivenRewards = value.Rewards;
							rewardVos = value.Rewards.ConvertToRewardVO();
						}
					}
				}
				else
				{
					// Null clears all three, which turns the cell back into a task-only cell.
					rewardVos = null;
					ClaimedMailedRewards = null;
					ClaimedGivenRewards = null;
				}
			}
		}

		public string EventId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				eventId = value;
			}
		}

		public int RowIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rowIndex = value;
			}
		}

		public int ColumnIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				columnIndex = value;
			}
		}

		public List<RewardVO> RewardVos
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rewardVos = value;
			}
		}

		//DEBUG CHEAT
		public bool ShowCheat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// With cheats shown, the reward holder and both arrows are hidden, and the debug
				// complete button is shown and wired to DebugCompleteTouchEndHandler. With cheats
				// off, only the reward holder is made visible.
				mc_rewardHolder.Visible = !value;

				mc_vfxHolder = GetChildByName<WorldDisplay>("mc_vfxHolder");

				if (value)
				{
					if (mc_leftArrow != null)
					{
						mc_leftArrow.Visible = false;
					}

					if (mc_topArrow != null)
					{
						mc_topArrow.Visible = false;
					}

					DebugCompleteAchievementButton completeAchievement = GetChildByName<DebugCompleteAchievementButton>("btn_complete");

					if (completeAchievement == null)
					{
						completeAchievement = GetChildByName<DebugCompleteAchievementButton>("btn_complete");
						completeAchievement.Init();
					}

					completeAchievement.Visible = true;

					completeAchievement.TouchEndCallback = DebugCompleteTouchEndHandler;

					if (RootManager.Instance.GetMenu("ActivityJournal").Visible)
					{
						RootManager.Instance.GetMenu("ActivityJournal").Show();
					}
				}
			}
		}

		public List<LevelRewardData> ClaimedMailedRewards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				claimedMailedRewards = value;
			}
		}

		public List<LevelRewardData> ClaimedGivenRewards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				claimedGivenRewards = value;
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		public BingoMissionItem()
		{
			// Child lookups wait for AddedToStageHandler, and RemovedFromStageHandler drops them
			// again.
			InitSymbols();
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// Every child is fetched again each time the cell joins the stage, because
			// RemovedFromStageHandler nulls them all.
			mc_background = GetChildByName<BitmapBase>("mc_background");
			tf_progress = GetChildByName<TextBase>("tf_progress");
			tf_desc = GetChildByName<TextBase>("tf_desc");

			// The description wraps over several lines inside a 200 by 80 box, centred vertically.
			tf_desc.WordWrap = true;
			tf_desc.Multiline = true;
			tf_desc.Width = 200; tf_desc.Height = 80;
			tf_desc.VAlign = TextFormatVAlign.MIDDLE;

			mc_claimHolder = GetChildByName<Sprite>("mc_claimHolder");

			mc_topArrow = GetChildByName<BitmapBase>("mc_topArrow");

			mc_leftArrow = GetChildByName<BitmapBase>("mc_leftArrow");

			tf_missionClaimLabel = GetChildByName<TextBase>("tf_missionClaimLabel");

			mc_completeHolder = GetChildByName<Sprite>("mc_completeHolder");

			tf_complete = GetChildByName<TextBase>("tf_complete");

			mc_completeIcon1 = GetChildByName<BitmapBase>("mc_completeIcon1");

			mc_completeIcon2 = GetChildByName<BitmapBase>("mc_completeIcon2");

			mc_rewardHolder = GetChildByName<Sprite>("mc_rewardHolder");

			mc_championShardPortrait = mc_rewardHolder.GetChildByName<ChampionShardsPortraitItem>("mc_championShardPortrait");

			// Both portraits are started here. RefreshDisplay hides them whenever a reward is
			// shown.
			mc_championShardPortrait.Init();
			mc_championShardPortrait.Show();

			mc_championOutfitPortrait = mc_rewardHolder.GetChildByName<ChampionOutfitPortraitItem>("mc_championOutfitPortrait");

			mc_championOutfitPortrait.Init();
			mc_championOutfitPortrait.Show();

			tf_rewardAmount = mc_rewardHolder.GetChildByName<TextBase>("tf_rewardAmount");

			btn_go = GetChildByName<Sprite>("btn_go");

			// Drops any effects left over from an earlier time on stage before the cell is reused.
			RemoveVFX();

			// The debug complete button is taken off the cell by default.
			DebugCompleteAchievementButton completeAchievement = GetChildByName<DebugCompleteAchievementButton>("btn_complete");

			if (completeAchievement != null)
			{
				RemoveChild(completeAchievement);
			}
		}
		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// Effects go back to the pool first, and vfx_completed is cleared so that the next
			// completion fetches a new one.
			RemoveVFX();

			vfx_completed = null;

			// The background is disposed, the portraits are disposed, and the other children are
			// only detached, then every reference is set to null.
			mc_background?.Dispose();
			mc_background = null;

			tf_progress?.RemoveFromParent();
			tf_progress = null;

			tf_desc?.RemoveFromParent();
			tf_desc = null;

			mc_claimHolder?.RemoveFromParent();
			mc_claimHolder = null;

			mc_topArrow?.RemoveFromParent();
			mc_topArrow = null;

			mc_leftArrow?.RemoveFromParent();
			mc_leftArrow = null;

			tf_missionClaimLabel?.RemoveFromParent();
			tf_missionClaimLabel = null;

			mc_completeHolder?.RemoveFromParent();
			mc_completeHolder = null;

			tf_complete?.RemoveFromParent();
			tf_complete = null;

			mc_completeIcon1?.RemoveFromParent();
			mc_completeIcon1 = null;

			mc_completeIcon2?.RemoveFromParent();
			mc_completeIcon2 = null;

			mc_rewardHolder?.RemoveFromParent();
			mc_rewardHolder = null;

			mc_vfxHolder?.RemoveFromParent();
			mc_vfxHolder = null;

			mc_championShardPortrait?.Dispose();
			mc_championShardPortrait = null;

			mc_championOutfitPortrait?.Dispose();
			mc_championOutfitPortrait = null;

			tf_rewardAmount?.RemoveFromParent();
			tf_rewardAmount = null;
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void ClaimBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

			// ClaimCallBack does not read its argument, so null is passed.
			ClaimCallBack(null);
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void ClaimCallBack(ClaimedSpendingEventMilestoneRewards obj)
		{
			//trigger reward collected						
			if (mc_completeIcon1 != null)
			{
				mc_completeIcon1.Visible = true;
			}

			if (mc_completeIcon2 != null)
			{
				mc_completeIcon2.Visible = true;
			}

			//trigger vfx
			PlayCompleteAnimation();

			// ClaimBtnTouchEndHandler is wired only when rewardVos is set, so rewardVos is
			// non-null on that path.
			List<RewardVO> rewards = new List<RewardVO>();
			for (int i = 0; i < rewardVos.Count; i++)
			{
				//add rewards to inbox
				RewardVO reward = rewardVos[i];
				rewards.Add(reward);
			}

			// The rewards are mailed before the claim is recorded.
			InboxMails.Instance.AddLevelRewardMail(rewards);

			// Only the first state whose Id, as a string, equals eventId is claimed, at its
			// current Iteration and this cell's row and column. If nothing matches, the mail has
			// still been sent but no claim is recorded.
			for (int i = 0; i < PlayerProfileComponent.Instance.BingoEventStates.Count; i++)
			{
				if (PlayerProfileComponent.Instance.BingoEventStates[i].Id.ToString() == eventId)
				{
					PlayerProfileComponent.Instance.ClaimBingoEventReward(PlayerProfileComponent.Instance.BingoEventStates[i].Iteration, rowIndex, columnIndex);
					break;
				}
			}

			// Play Bingo Event Reward claim confirmation SFX
			SoundBridge.Instance?.PlaySFX("/Set_SFX/SFX_Action/SFX_UI_Buzz_Button");
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void RewardIconTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Finds the same state and reward entry as a claim. A mailed reward asks for
			// confirmation and is handled by InboxConfirmationHandler. Otherwise the converted
			// rewards go to the journal's bingo reward popup, with the journal's level-up flow
			// locked.
			for (int i = 0; i < PlayerProfileComponent.Instance.BingoEventStates.Count; i++)
			{
				if (PlayerProfileComponent.Instance.BingoEventStates[i].Id.ToString() == eventId)
				{
					BingoEventDataState bingoEventDataState = PlayerProfileComponent.Instance.BingoEventStates[i];
					BingoEventRewardState bingoEventRewardState = bingoEventDataState.Rewards[rowIndex][columnIndex];
					if ((bool)bingoEventRewardState.RewardMailed == true)
					{
						RootManager.Instance.ShowConfirmationAlert(GenericAlertType.inbox_claim_rewards, InboxConfirmationHandler);
					}
					else
					{
						List<RewardVO> rewards = bingoEventRewardState.Rewards.ConvertToRewardVO();
						if (rewards != null)
						{
							RootManager.Instance.GetMenu("ActivityJournal").LockLevelUpFlow = true; 

							var popup = RootManager.Instance.GetMenu("ActivityJournal").GetChildByName<BingoRewardPopUp_v2>("mc_bingoRewardPopUp");
							
							popup.Init();
							popup.RewardVos = rewards;
							popup.BackgroundContentType = ContentType.Routine;
							popup.Show();
						}
					}
					break;
				}
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayCompleteAnimation()
		{
			MenuBase journalMenu = RootManager.Instance.GetMenu("ActivityJournal");

			//show completed mission animation
			if (vfx_completed == null && mc_vfxHolder != null)
			{
				// A new effect is fetched only when none is held and a holder exists. A reused
				// effect may still be attached to mc_vfxHolder from its last use, so it is
				// detached first.
				vfx_completed = RootManager.Instance.VFXPool.GetVFX("VFX/Mainmenu/VFX_bingo_complete", out bool reuse);

				if (reuse && vfx_completed.ParentHolder != null)
				{
					mc_vfxHolder.RemoveChild(vfx_completed.ParentHolder);
				}

				vfx_completed.DisableOnComplete = true;
				// When the effect's popup finishes, CompleteAnimationFinished releases it.
				vfx_completed.popupFinished += (sender, e) => CompleteAnimationFinished();

				vfx_completed.Start();
				vfx_completed.AddToParent();
				vfx_completed.Show();
			}

			// Each call appends the held effect. ReleaseVFX skips effects that are already
			// released, so a duplicate entry is returned to the pool only once.
			list_vfxInstances.Add(vfx_completed);

			// The event at index 0 is marked seen only if its Iteration matches the journal's
			// Params, when those are a BingoEventDataState, or otherwise JournalMenu.TabData. The
			// Id from the same source is parsed as the event id.
			if (PlayerProfileComponent.Instance.BingoEventatIndex(0) != null && PlayerProfileComponent.Instance.BingoEventatIndex(0).Iteration == (journalMenu.Params is BingoEventDataState ? (BingoEventDataState)journalMenu.Params : (BingoEventDataState)ActivityJournal.TabData).Iteration)
			{
				PlayerProfileComponent.Instance.SetBingoEventSeen(int.Parse(journalMenu.Params is BingoEventDataState ? ((BingoEventDataState)journalMenu.Params).Id : ((BingoEventDataState)ActivityJournal.TabData).Id), PlayerProfileComponent.Instance.BingoEventatIndex(0).Iteration);
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		public void ReleaseVFX(VFX vfx)
		{
			// The Released flag makes any later call on the same effect do nothing, and null is
			// ignored.
			if (vfx != null && !vfx.Released)
			{
				vfx.Released = true;
				vfx.Clear();

				// The parent holder is detached only if it is not disposed, and then the effect
				// goes back to the pool.
				if (vfx.ParentHolder != null && !vfx.ParentHolder.IsDisposed)
				{
					mc_vfxHolder.RemoveChild(vfx.ParentHolder);
				}

				RootManager.Instance.VFXPool.ReleaseInstance(vfx);
			}
		}
		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		public void ReleaseVFXs()
		{
			if (list_vfxInstances != null)
			{
				// The list itself is left unchanged here.
				for (int i = 0; i < list_vfxInstances.Count; i++)
				{
					ReleaseVFX(list_vfxInstances[i]);
				}
			}
		}

		/// <summary>
		/// Gives back every effect the cell showed and forgets them.
		/// </summary>
		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveVFX()
		{
			ReleaseVFXs();
			list_vfxInstances.Clear();
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void CompleteAnimationFinished()
		{
			ReleaseVFX(vfx_completed);
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void InboxConfirmationHandler(object sender, PopUpAnswer args)
		{
			// Only a YES answer mails rewardVos. It locks the journal's level-up flow first and
			// then shows the journal again.
			if (args == PopUpAnswer.YES)
			{
				RootManager.Instance.GetMenu("ActivityJournal").LockLevelUpFlow = true;

				InboxMails.Instance.AddLevelRewardMail(rewardVos);

				RootManager.Instance.GetMenu("ActivityJournal").Show();
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		internal void RefreshDisplay()
		{
			// A null quest hides the whole cell and skips every other update.
			if (itemVO == null)
			{
				Visible = false;
				return;
			}

			Visible = true;

			//show dialog arrows
			if (mc_leftArrow != null)
			{
				// Arrows show only between cells: there is no left arrow in the last column and no
				// top arrow in the last row.
				mc_leftArrow.Visible = (!isLastColumn);
			}

			if (mc_topArrow != null)
			{
				mc_topArrow.Visible = (!isLastRow);
			}

			//set descrtipion
			tf_desc.Text = itemVO.Description;

			//set reward icon
			if (rewardVos != null)
			{
				// The reward icon shows only while the task is unfinished, for example at 2 of 5.
				mc_rewardHolder.Visible = (itemVO.CurrentCount < itemVO.Target);

				// Only the first reward is displayed, so rewardVos is taken to have at least one
				// entry.
				mc_championShardPortrait.Visible = false;
				mc_championOutfitPortrait.Visible = false;


				//set reward amount
				tf_rewardAmount.Text = InventoryItemsFactory.FormatCurrencyValue(rewardVos[0].Amount);
				tf_rewardAmount.Align = TextFormatAlign.CENTER;
			}

			//show mission complete reward
			if (mc_completeIcon1 != null)
			{
				mc_completeIcon1.Visible = itemVO.CurrentCount >= itemVO.Target && rewardVos != null;
			}

			if (mc_completeIcon2 != null)
			{
				mc_completeIcon2.Visible = itemVO.CurrentCount >= itemVO.Target && rewardVos != null;
			}

			// Without given rewards, progress reads CurrentCount/Target, for example 0/5. With
			// them, it adds the first given amount to the first mailed amount, if there is one:
			// given 3 and mailed 2 against Target 5 read 5/5.
			if (claimedGivenRewards == null)
			{
				//set progress
				tf_progress.Text = $"{itemVO.CurrentCount}/{itemVO.Target}";
			}
			else
			{
				tf_progress.Text = $"{claimedGivenRewards[0].Amount + (claimedMailedRewards != null ? claimedMailedRewards[0].Amount : 0)}/{itemVO.Target}";
			}

			//set go button
			if (!(btn_go is Button))
			{
				btn_go.TouchEndCallback = GoTouchEndHandler;
				btn_go.Visible = true;
			}

			//set completed state
			if (itemVO.CurrentCount >= itemVO.Target)
			{
				// Complete. A task cell shows the complete holder, with the summed amount when
				// rewards were given. A reward cell shows neither holder if its reward was already
				// given, and otherwise shows the claim holder wired to ClaimBtnTouchEndHandler.
				// The go button is hidden either way.
				mc_background.LoadBitmap("Event Panel_2");

				if (rewardVos == null)
				{
					mc_completeHolder.Visible = true;
					mc_claimHolder.Visible = false;

					if (claimedGivenRewards != null)
					{
						tf_complete.Text = InventoryItemsFactory.FormatCurrencyValue(claimedGivenRewards[0].Amount + (claimedMailedRewards != null ? claimedMailedRewards[0].Amount : 0));
					}
				}
				else
				{
					if (claimedGivenRewards != null)
					{
						mc_completeHolder.Visible = false;
						mc_claimHolder.Visible = false;
					}
					else
					{
						mc_completeHolder.Visible = false;
						mc_claimHolder.Visible = true;

						mc_claimHolder.TouchEndCallback = ClaimBtnTouchEndHandler;
					}

					btn_go.Visible = false;
				}
			}
			else
			{
				// Unfinished. A task cell hides both holders, the go button and the amount. A
				// reward cell shows the go button and hides both holders.
				mc_background.LoadBitmap("Event Panel_2_bottom");

				if (rewardVos == null)
				{
					mc_completeHolder.Visible = false;
					mc_claimHolder.Visible = false;
					btn_go.TouchEndCallback = null;
					btn_go.Visible = false;

					//set reward icon
					mc_rewardHolder.Visible = false;
					tf_rewardAmount.Text = string.Empty;
				}
				else
				{
					btn_go.TouchEndCallback = GoTouchEndHandler;
					btn_go.Visible = true;
					mc_claimHolder.Visible = false;
					mc_completeHolder.Visible = false;
				}
			}
		}

		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayRewardAnimation(List<RewardVO> rewards)
		{
		}

		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GoTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// A tap on a finished task is ignored. Otherwise the journal's level-up flow is locked
			// and every right panel menu closes.
			if (itemVO.CurrentCount >= itemVO.Target)
			{
				return;
			}

			RootManager.Instance.GetMenu("ActivityJournal").LockLevelUpFlow = true;
			RootManager.Instance.CloseAllRightPanelMenus();
		}
		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DebugCompleteTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

			// The callback does not read its argument, so null is passed.
			DebugCompleteAchievementCallback(null);
		}

		/// <summary>
		/// Marks the reward at this cell's row and column in the event at index 0 as mailed, sets
		/// the task's progress to its Target, and then has the journal reload its bingo data.
		/// </summary>
		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DebugCompleteAchievementCallback(UserInterfaceRequestResponse obj)
		{
			//sets debug value
			PlayerProfileComponent.Instance.BingoEventatIndex(0).Rewards[rowIndex][columnIndex].RewardMailed = true;
			PlayerProfileComponent.Instance.SetBingoEventTaskProgress(eventId.ToString(), PlayerProfileComponent.Instance.BingoEventatIndex(0).Iteration, itemVO.Id.ToString(), itemVO.Target);

			//triggers callback
			((ActivityJournal)RootManager.Instance.GetMenu("ActivityJournal")).DebugBingoOnlyDataChanged();
		}
	}
}
