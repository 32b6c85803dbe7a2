using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls.List;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// One item of a list laid out in a movie: setting its data raises ItemData, selecting and
	/// deselecting it raise ItemSelect and ItemDeselect.
	/// </summary>
	public class ListViewItem : Sprite
	{
		public event ItemDataDelegate ItemData;
		public event ItemSelectDelegate ItemSelect;
		public event ItemDeselectDelegate ItemDeselect;

		private object _data;
		private bool _selected;

		public object Data
		{
			get { return _data; }
			set
			{
				_data = value;
				if (ItemData != null)
					ItemData(this, CreateEventArgs());
			}
		}

		/// <summary>
		/// The renderer that shows the item's data, a child of the item.
		/// </summary>
		public DisplayObject ItemRenderer { get; set; }

		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				if (value && ItemSelect != null)
					ItemSelect(this, CreateEventArgs());
				else if (!value && ItemDeselect != null)
					ItemDeselect(this, CreateEventArgs());
			}
		}

		/// <summary>
		/// Drops every handler of the item's events.
		/// </summary>
		public void RemoveAllEventListeners()
		{
			ItemData = null;
			ItemSelect = null;
			ItemDeselect = null;
		}

		private ListViewItemEventArgs CreateEventArgs()
		{
			return new ListViewItemEventArgs(Parent != null ? Parent.GetChildIndex(this) : -1) { DisplayItem = this, Data = _data };
		}
	}
}
