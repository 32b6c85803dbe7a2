using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Controls.DataList
{
	/// <summary>
	/// A list shown from its data: one ItemRenderer an entry, whose content the data handler
	/// feeds as each is shown.
	/// </summary>
	public class DataList : ListBase
	{
		private ItemDataDelegate _itemDataHandler;

		public DataList() : base()
		{
			ItemType = typeof(ItemRenderer);
		}

		/// <summary>
		/// The entries shown; setting it shows the list again.
		/// </summary>
		public System.Collections.IList Data
		{
			get { return DataProvider as System.Collections.IList; }
			set
			{
				DataProvider = value;
				RefreshList();
			}
		}

		/// <summary>
		/// Called for each renderer shown, with its index; null stops it.
		/// </summary>
		public ItemDataDelegate ListViewItemDataHandler
		{
			set
			{
				if (_itemDataHandler != null)
					ItemData -= _itemDataHandler;
				_itemDataHandler = value;
				if (value != null)
					ItemData += value;
			}
		}

		/// <summary>
		/// The symbol of the list's cells (its item renderer's).
		/// </summary>
		public string CellRenderer { get; set; }

		/// <summary>
		/// The width of a cell, the columns and rows of the grid the cells stand on, and the space
		/// between two cells.
		/// </summary>
		public float CellWidth { get; set; }

		public int NumCols { get; set; } = 1;

		public int NumRows { get; set; } = 1;

		public float Spacing { get; set; }

		/// <summary>
		/// Whether the cells stand one under the other, each as high as it is, rather than on the
		/// grid's rows.
		/// </summary>
		public bool VBox_Mode { get; set; }

		/// <summary>
		/// The part of the list shown: the area of its grid.
		/// </summary>
		public new Rectangle Mask { get; set; }

		/// <summary>
		/// The cells are shown, then set as the list is laid out: in a vertical box each under the
		/// one before, the spacing apart; on a grid of cells of a width, column by column in a row,
		/// the rows as far apart as the mask's height shares out between them.
		/// </summary>
		public override void DisplayList()
		{
			base.DisplayList();
			float y = 0f;
			for (int i = 0; i < ItemsCount; i++)
			{
				DisplayObject cell = GetItemAt(i);
				if (VBox_Mode)
				{
					cell.Y = y;
					y += cell.Height + Spacing;
				}
				else if (CellWidth > 0f)
				{
					cell.X = (i % NumCols) * (CellWidth + Spacing);
					cell.Y = Mask != null ? (i / NumCols) * (Mask.Height / NumRows) : 0f;
				}
			}
		}

		/// <summary>
		/// Lets go of the renderers and the data.
		/// </summary>
		public void Dispose()
		{
			ListViewItemDataHandler = null;
			DataProvider = null;
			ClearAllItems();
		}
	}
}
