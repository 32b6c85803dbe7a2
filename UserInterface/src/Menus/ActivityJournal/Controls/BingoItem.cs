/*
 * A sprite holding an inner data list of BingoMissionItem cells, which RefreshDisplay lays out as
 * one column of three rows. The owning board sets the row flags, event id and reward list through
 * write-only properties. BingoMissionItemDataHandler copies those values into each cell, gives the
 * cell either a task or a reward, and asks it to redraw. Setting the data also gives each cell a
 * larger touch area the first time it is seen.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.DataList;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using static Game.PlayerProfileComponent;
using TextAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	internal class BingoItem : Sprite
	{
		// MANDATORY
		[FastAccess]
		private bool isLastRow;

		[FastAccess]
		private bool isSecondRow;

		/// <summary>
		/// Passed to every cell, which uses it to find its bingo state in the player profile.
		/// </summary>
		[FastAccess]
		private string eventId;


		/// <summary>
		/// Every cell gets this as its ColumnIndex. A value of 2 marks the cells as belonging to
		/// the last column.
		/// </summary>
		[FastAccess]
		private int columnIndex;

		// Other Class Members
		// -------------------
		// DEPENDENCIES
		[FastAccess]
		private RootManager root;

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		public BingoItem()
		{
			// Made in code, without its movie: the list of its cells is made when first asked for.
			IsBlankSymbol = true;
		}

		public List<BingoEventDataState.Task> BingoRowData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Visible is toggled off and on before the new data goes in. After that, every
				// cell that is a BingoMissionItem and has no hit area yet gets one.
				DataList dataList = GetChildByName<DataList>("mydataList_List");
				
				dataList.Visible = false;
				dataList.Visible = true;
				
				dataList.Data = value;

				for (int i = 0; i < dataList.ItemCount; i++)
				{
					BingoMissionItem itemRenderer = dataList.GetItemAt(i) as BingoMissionItem;

					if (itemRenderer == null)
					{
						continue;
					}

					if (itemRenderer.HitArea == null)
					{
						// The hit area is added as a child of this item, not of the cell. It is
						// offset by -2 on both axes and scaled by 2, and the cell keeps it across
						// later data sets.
						itemRenderer.HitArea = AddChild(new Sprite()) as Sprite;

						itemRenderer.HitArea.X = -2;
						itemRenderer.HitArea.Y = -2;
						itemRenderer.HitArea.ScaleX = 2;
						itemRenderer.HitArea.ScaleY = 2;
					}
				}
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

		/// <summary>
		/// Whether the column stands in the board's second row (as IsLastRow, in its last).
		/// </summary>
		public bool IsSecondRow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isSecondRow = value;
			}
		}

		public RootManager Root
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				root = value;
			}
		}

		public List<BingoEventRewardState> Rewards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Takes the same steps as BingoRowData but for reward entries. The data handler
				// later decides, entry by entry, whether each one is a task or a reward.
				DataList dataList = GetChildByName<DataList>("mydataList_List");

				dataList.Visible = false;
				dataList.Visible = true;

				dataList.Data = value;

				for (int i = 0; i < dataList.ItemCount; i++)
				{
					BingoMissionItem itemRenderer = dataList.GetItemAt(i) as BingoMissionItem;

					if (itemRenderer == null)
					{
						continue;
					}

					if (itemRenderer.HitArea == null)
					{
						itemRenderer.HitArea = AddChild(new Sprite()) as Sprite;

						itemRenderer.HitArea.X = -2;
						itemRenderer.HitArea.Y = -2;
						itemRenderer.HitArea.ScaleX = 2;
						itemRenderer.HitArea.ScaleY = 2;
					}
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

		public int ColumnIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				columnIndex = value;
			}
		}

		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		private void BingoMissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ItemRenderer itemRendered = (ItemRenderer)e.ItemRenderer;

			if (itemRendered != null && itemRendered.Feeder == null)
			{
				// A renderer takes a pooled BingoMissionItem only once and reuses it on later
				// fills.
				Pool.TryGetItem<BingoMissionItem>(out var missionItem);

				itemRendered.Feeder = missionItem;
			}

			BingoMissionItem renderer = itemRendered.Feeder as BingoMissionItem;

			if (renderer != null)
			{
				renderer.RowIndex = e.ItemIndex;

				renderer.ColumnIndex = columnIndex;
				renderer.EventId = eventId;

				// Columns are numbered from 0, so 2 is the third and last column, where the cell
				// hides its left arrow.
				renderer.IsLastColumn = columnIndex == 2;
				renderer.IsLastRow = isLastRow;

				renderer.ShowCheat = RootManager.Instance.ShowCheat;

				DataList dataList = (DataList)sender;

				// A Task entry becomes a quest cell. Any other entry is cast to
				// BingoEventRewardState, and ItemVO stays null. Past the end of the data all three
				// values are cleared. In those last two cases the cell's quest is null, so its
				// RefreshDisplay hides it.
				if (e.ItemIndex < dataList.Data.Count)
				{
					//if render has quest vo, set the target id and target amount
					if (dataList.Data[e.ItemIndex] is BingoEventDataState.Task)
					{
						renderer.ItemVO = null;
						renderer.BingoMissionData = (BingoEventDataState.Task)dataList.Data[e.ItemIndex];
						renderer.Rewards = null;
					}
					else
					{
						renderer.BingoMissionData = null;
						renderer.ItemVO = null;
						renderer.Rewards = (BingoEventRewardState)dataList.Data[e.ItemIndex];
					}
				}
				else
				{
					renderer.ItemVO = null;
					renderer.BingoMissionData = null;
					renderer.Rewards = null;
				}

				renderer.RefreshDisplay();
			}
		}

		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RefreshDisplay(RootManager root, int columnCount)
		{
			Root = root;
			DataList dataList = GetChildByName<DataList>("mydataList_List");
			dataList.Visible = false;
			dataList.Visible = true;

			// The handler is unhooked while the layout changes and hooked again just before
			// RefreshList, so the refresh fills the cells through BingoMissionItemDataHandler.
			dataList.ListViewItemDataHandler = null;

			dataList.CellRenderer = "JournalTodayItem_Renderer";
			dataList.CellWidth = 210;
			dataList.NumCols = 1;
			dataList.NumRows = 3;
			dataList.VBox_Mode = true;
			dataList.Mask = new Rectangle(0, 0, 230, 540);
			dataList.Spacing = 5;

			dataList.ListViewItemDataHandler = BingoMissionItemDataHandler;

			dataList.RefreshList();
		}
	}
}
