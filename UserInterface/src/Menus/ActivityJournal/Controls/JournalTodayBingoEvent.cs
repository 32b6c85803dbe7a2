/*
 * Shows the bingo board as a three-by-three data list of BingoItem entries. The owner sets EventId
 * and the nested Rewards list and then calls RefreshDisplay, which lays out the grid and hooks
 * BingoListDataItemHandler. That handler gives each entry its row flags, the event id and its own
 * reward list. Show plays the board's sound.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.Sound;
using BingoListItem = UserInterface.Menus.ActivityJournal.Controls.BingoItem;
using UserInterface.Components;
using UserInterface.Content;
using UserInterface.Controls.DataList;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using static Game.PlayerProfileComponent;
using TextAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	internal class JournalTodayBingoEvent : ContainerBase
	{
		// MANDATORY
		[FastAccess]
		private string eventId;

		[FastAccess]
		private QuestBridge questBridge;

		/// <summary>
		/// The board's grid of rows.
		/// </summary>
		[FastAccess]
		private DataList dataList_DayList;

		public string EventId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				eventId = value;
			}
		}

		//because of the order of how BingoEvents are set, this part has to be put together
		public BingoEventDataState EventInfos
		{
			// The value passed in is not read. Setting this property only marks the container's
			// content type as a bingo event.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				//sets content type
				ContentType = ContentType.BingoEvent;
			}
		}

		public List<List<BingoEventRewardState>> Rewards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Each outer element is the reward list for one board entry, handed to that
				// BingoItem by index.
				DataList dataList = dataList_DayList;

				dataList.Visible = false;
				dataList.Visible = true;

				dataList.Data = value;
			}
		}

		[Preserve, MethodImpl(MethodImplOptions.NoInlining)]
		public JournalTodayBingoEvent()
		{
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void BingoListDataItemHandler(object sender, ListViewItemEventArgs e)
		{
			var itemRendered = (ItemRenderer)e.ItemRenderer;

			if (itemRendered != null && itemRendered.Feeder == null)
			{
				// Entries are created new rather than taken from a pool, once per renderer, and
				// reused on later fills.
				var bingoListItem = new BingoListItem();

				itemRendered.Feeder = bingoListItem;
			}

			var renderer = itemRendered.Feeder as BingoListItem;

			if (renderer != null)
			{
				renderer.Root = RootManager.Instance;
				// Indexes run row by row over three columns: 0 to 2 are the first row, 3 to 5 the
				// second and 6 to 8 the last. Index 7, for example, is in the last row but not the
				// second.
				renderer.IsSecondRow = (e.ItemIndex >= 3 && e.ItemIndex <= 5);
				renderer.IsLastRow = (e.ItemIndex >= 6 && e.ItemIndex <= 8);
				renderer.EventId = eventId;

				var dataList = (DataList)sender;

				// An index beyond the data leaves the entry with the rewards it was given before.
				if (e.ItemIndex < dataList.Data.Count)
				{
					renderer.Rewards = ((List<BingoEventRewardState>)dataList.Data[e.ItemIndex]);
				}
			}
		}

		[Preserve, MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
		}

		/// <summary>
		/// Plays the bingo sound when the board is shown.
		/// </summary>
		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		public override void Show()
		{

			// set SFX on show
			SoundBridge.Instance?.PlaySFX("/Set_SFX/SFX_UI/SFX_UI_journal_bingo");
		}

		[Preserve, MethodImpl(MethodImplOptions.NoInlining)]
		internal void RefreshDisplay()
		{
			DataList dataList = dataList_DayList;
			dataList.Visible = false;
			dataList.Visible = true;

			// The handler is unhooked while the grid is set to three columns and three rows, then
			// hooked again so that RefreshList fills the cells through BingoListDataItemHandler.
			dataList.ListViewItemDataHandler = null;

			dataList.CellRenderer = "JournalTodayDatalistItem_Renderer";
			dataList.CellWidth = 235;
			dataList.NumCols = 3;
			dataList.NumRows = 3;

			dataList.Mask = new Rectangle(0, 0, 780, 595);

			dataList.ListViewItemDataHandler = BingoListDataItemHandler;

			dataList.RefreshList();
			dataList.Show();
			RefreshQuestDisplay();
		}

		[Preserve, MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshQuestDisplay()
		{
		}

		[Preserve, MethodImpl(MethodImplOptions.NoInlining)]
		private void QuestEventHandler(object sender, QuestEventArgs args)
		{
			// Only weekly quest progress leads to a refresh.
			if (args.QuestType == QuestType.WeeklyQuest)
			{
				RefreshQuestDisplay();
			}
		}
	}
}
