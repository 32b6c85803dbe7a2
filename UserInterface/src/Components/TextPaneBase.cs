using System.Runtime;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using DrawingTextFormat = Ixtarex.Engine.UI.Flash.Text.TextFormat;

namespace UserInterface.Components
{
	public class TextPaneBase : TextPane, IFastAccess
	{
		/// <summary>
		/// The pane is placed by the movie with the default list settings.
		/// </summary>
		public TextPaneBase() : base(new ListSettings())
		{
		}
		/// <summary>
		/// Overrides TextPane's per-line hook, which receives ListViewItemEventArgs just as the
		/// list controls do.
		/// </summary>
		protected override void LineDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
