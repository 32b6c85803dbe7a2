/*
 * Menu event arguments that carry a help group and a page number, both freely settable.
 */
using Ixtarex.Engine.UI.Controls;

using Game;

namespace UserInterface.Menus.Help
{
	public class HelpParams : MenuEventArgs
	{
		public HelpGroups Group { get; set; }
		public int Page { get; set; }
	}
}
