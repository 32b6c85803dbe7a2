using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.DataList
{
	/// <summary>
	/// One place of a DataList: it shows the display object that feeds it.
	/// </summary>
	public class ItemRenderer : FdkItemRenderer
	{
		private DisplayObject _feeder;

		public DisplayObject Feeder
		{
			get { return _feeder; }
			set
			{
				if (_feeder != null && _feeder.Parent == this)
					RemoveChild(_feeder);
				_feeder = value;
				if (value != null)
					AddChild(value);
			}
		}
	}
}
