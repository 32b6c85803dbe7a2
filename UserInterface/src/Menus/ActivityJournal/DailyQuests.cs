/*
 * Shows the daily quest list in the activity journal. It works like the achievements page but
 * reads quest list 0 and listens for daily quest progress. Init creates the bridges and fills the
 * list. While the page has focus, each list cell is filled from the player profile and daily
 * progress rebuilds the list. When every daily quest is complete, a single summary item replaces
 * the list. With cheats shown, the debug claim-all button inside that summary item completes and
 * collects every daily quest, mails the rewards, saves and may schedule the level-up popup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Controls.DataList;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.LevelUp;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Controls.DataList;
using Pool = Ixtarex.Util.Pool;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// Every quest read here goes through GetQuests(DAILY_QUEST_INDEX), so the list, each cell and
	/// the debug loop all read the same daily set.
	/// </summary>
	public class DailyQuests : JournalMenu
	{
		// MANDATORY
		[FastAccess]
		private const int DAILY_QUEST_INDEX = 0;

		/// <summary>
		/// Created in Init. Its progress events reach QuestEventHandler only while the page has
		/// focus.
		/// </summary>
		[FastAccess]
		private QuestBridge _questBridge;

		/// <summary>
		/// Must exist before RefreshData runs, because RefreshData reads the quest list through it.
		/// </summary>
		[FastAccess]
		private PlayerProfileBridge _playerProfileBridge;


		// ------------------
		// UIELEMENTS SECTION
		// ------------------

		[FastAccess]
		private ShopPromo mc_promo;

		/// <summary>
		/// Takes the place of the list when every daily quest is complete, and also holds the debug
		/// claim-all button.
		/// </summary>
		[FastAccess]
		private QuestItem item_completeAll;

		/// <summary>
		/// Shown by ShowLevelUp after a debug claim-all that raises the player's level.
		/// </summary>
		[FastAccess]
		private LevelUpPopUp mc_levelUpPopUp;

		// --------
		// OVERRIDE
		// --------

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		public DailyQuests()
		{
			helpPageId = RootManager.Help_JournalQuestsDaily;
			childMenus = new List<MenuBase> { mc_playerInfo, mc_menuHeader };
			// Init leaves MenuBase's out, so the page follows its focus from here.
			FocusIn += OnFocusIn;
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
			// The promo is initialised only once, even if Init runs again.
			if (!mc_promo.IsInit)
			{
				mc_promo.Init();
			}

			// Both bridges are created before RefreshData below reads through
			// _playerProfileBridge.
			_questBridge = new QuestBridge();
			_playerProfileBridge = new PlayerProfileBridge();

			//generate list data
			//--------------
			//Daily Quests:
			//--------------

			RefreshData();

			// Debug: complete all button

			if (RootManager.Instance.ShowCheat)
			{
				// The debug button sits inside the summary item. Any other button type gives null
				// here, and then the wiring is skipped.
				DebugCompleteAllQuestsButton button = item_completeAll.Btn_ClaimAll as DebugCompleteAllQuestsButton;

				if (button != null)
				{
					button.RootMenu = this;
					button.TouchEndCallback = DebugClaimAllTouchEndHandler;
				}
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
			// Clears the handlers set while the page had focus, and only then disposes the list.
			UnregisterFocusedListeners();

			dataList_List.Dispose();
			
			if (RootManager.Instance.ShowCheat)
			{
				// Undoes the debug wiring from Init, so the button no longer refers to this menu.
				if (item_completeAll.Btn_ClaimAll is DebugCompleteAllQuestsButton)
				{
					DebugCompleteAllQuestsButton button = (DebugCompleteAllQuestsButton)item_completeAll.Btn_ClaimAll;
					button.RootMenu = null;
					button.TouchEndCallback = null;
				}
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterFocusedListeners()
		{
			// Cells are now filled on demand through QuestItemDataHandler, and daily progress
			// reaches QuestEventHandler.
			dataList_List.ListViewItemDataHandler = QuestItemDataHandler;
			_questBridge.QuestProgressEventHandler = QuestEventHandler;

		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterFocusedListeners()
		{

			dataList_List.ListViewItemDataHandler = null;
			_questBridge.QuestProgressEventHandler = null;
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			// Handlers go back on first and the list is read again, because progress events are
			// not handled while the page is out of focus.
			RegisterFocusedListeners();

			RefreshData();

			_menuHeader.Show();

			_playerInfo.Show();
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void QuestItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ItemRenderer renderer = (ItemRenderer)e.ItemRenderer;
			// The list is read again on every fill and indexed by this item index, so it must be
			// at least as long as the list RefreshData gave the data list.
			int index = e.ItemIndex;
			// A renderer takes its QuestItem from the pool only once, and later fills only change
			// its quest.
			if (renderer.Feeder == null)
			{
				Pool.TryGetItem<QuestItem>(out var questItem);
				questItem.RootMenu = this;

				renderer.Feeder = questItem;
			}

			(int completedCount, List<QuestVO> quests) questData = _playerProfileBridge.GetQuests(DAILY_QUEST_INDEX);

			((QuestItem)renderer.Feeder).MissionVO = questData.quests[index];

			((QuestItem)renderer.Feeder).ShowCheat = RootManager.Instance.ShowCheat;
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void QuestEventHandler(object sender, QuestEventArgs args)
		{
			// Progress of other quest types is ignored, and any daily quest event rebuilds the
			// whole list.
			if (args.QuestType == QuestType.DailyQuest)
			{
				RefreshData();
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Removes the ShowLevelUp entry scheduled by DebugClaimAllCallback once the popup
			// ends.
			RootManager.Instance.RemoveCallback(ShowLevelUp);
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowLevelUp(object param = null)
		{
			// The end handler is hooked every time, so the popup's end always removes the
			// scheduled callback.
			mc_levelUpPopUp.LevelUpEndCallback = LevelUpEndHandler;
			mc_levelUpPopUp.Show();
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData()
		{
			(int completedCount, List<QuestVO> quests) questData = _playerProfileBridge.GetQuests(DAILY_QUEST_INDEX);

			// The data is replaced even when the list is then hidden. An empty list fails the
			// Count > 0 test, so the list stays visible and index -1 is never read.
			dataList_List.Data = questData.quests;

			//all quests are complete
			if (questData.quests.Count > 0 && questData.completedCount >= questData.quests.Count)
			{
				// This is the last quest; for example, 5 of 5 complete shows quests[4].
				item_completeAll.MissionVO = questData.quests[questData.quests.Count - 1];
				item_completeAll.Show();
				dataList_List.Visible = false;
			}
			else
			{
				item_completeAll.Hide();
				dataList_List.Visible = true;
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void DebugClaimAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The touched target is passed on, but DebugClaimAllCallback does not read it.
			DebugClaimAllCallback(touchEvent.Target);
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void DebugClaimAllCallback(object param)
		{
			List<RewardVO> rewards = new List<RewardVO>();
			List<QuestVO> quests = _playerProfileBridge.GetQuests(DAILY_QUEST_INDEX).quests;

			// A quest can pass both tests, and then rewards from both calls are added: one set for
			// completing it up to Target, one for collecting its milestone reward. An Id that is
			// not an integer makes int.Parse throw FormatException and stops the loop partway.
			for (int i = 0; i < quests.Count; i++)
			{
				if (!quests[i].IsMilestone)
				{
					int missionId = int.Parse(quests[i].Id);

					_questBridge.MissionComplete(missionId);
					RewardVO[] missionRewards = _playerProfileBridge.IncrementQuestWithRewards(quests[i].Id, missionId, quests[i].Target);

					rewards.AddRange(missionRewards);
				}

				if (!quests[i].IsMilestoneRewardCollected)
				{
					int missionId = int.Parse(quests[i].Id);

					_questBridge.MissionRewardComplete(missionId);
					RewardVO[] missionRewards = _playerProfileBridge.CollectQuestReward(int.Parse(quests[i].Id));

					rewards.AddRange(missionRewards);
				}
			}

			// All rewards go out in a single mail, and the save is written before the list is
			// rebuilt from the updated profile.
			InboxMails.Instance.AddLevelRewardMail(rewards);
			RootManager.Instance.WriteSaveData();

			RefreshData();

			bool playerLeveledUp = _playerProfileBridge.CheckForPlayerLevelUp();

			if (playerLeveledUp)
			{
				//to wait for the journal bingo event item reward animation
				mc_levelUpPopUp.WaitForBingoRewardAnimation();

				// The delay comes from the Menu_ActivityJournal.landingDelay setting, and
				// LevelUpEndHandler removes this entry once the popup finishes.
				RootManager.Instance.AddCallback(ShowLevelUp, RootManager.Instance.Config.GetInt("Menu_ActivityJournal.landingDelay"));
			}
		}
	}
}
