using UserInterface.Components;
using UserInterface.Controls.DataList;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;
using System;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// Abstract base for the journal menus. It keeps the tab given through the write-only Tab
	/// property.
	/// </summary>
	public abstract class JournalMenu : MenuBase
	{
		private JournalTab _tab;

		/// <summary>
		/// The journal page's list, its header and the player's info above it.
		/// </summary>
		protected DataList dataList_List;
		protected MenuBase mc_menuHeader;
		protected MenuBase mc_playerInfo;

		protected MenuBase _menuHeader
		{
			get { return mc_menuHeader; }
		}

		protected MenuBase _playerInfo
		{
			get { return mc_playerInfo; }
		}

		/// <summary>
		/// The data of the journal's tab shown (a bingo event's state on the bingo tab).
		/// </summary>
		public static object TabData { get; set; }

		public JournalTab Tab
		{
			set
			{
				_tab = value;
			}
		}

		public JournalMenu()
		{
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}
		
		/// <summary>
		/// The journal's bingo data was changed by a debug cheat: the page reads its data again, as
		/// when it takes the focus.
		/// </summary>
		public void DebugBingoOnlyDataChanged()
		{
			OnFocusIn(this, EventArgs.Empty);
		}

		/// <summary>
		/// Empty by default; subclasses override it for their own back handling.
		/// </summary>
		protected virtual void OnBackPressed()
		{
		}
	}
}
