/*
 * Runs the help popup. When it is pushed with HelpParams, it builds the HelpPage for the requested
 * group, places it in the page container, sets the localized title and opens the page at 0, or at
 * the given page for power-ups. The next and previous buttons call the page's ChangePage and then
 * RefreshNavigation, which dims an unavailable arrow and writes the page counter. On focus-in it
 * wires the arrow handlers and either hooks up or hides the four tab items. The close button pops
 * the popup stack.
 */
using System;
using System.Text;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Menus.Help.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI;
using Game;
using Ixtarex.Engine;
using UserInterface.Managers;

namespace UserInterface.Menus.Help
{
	public class Help : PopUpMenu, IFastAccess
	{	
		private HelpPage _currentHelp;
		private Sprite mc_background;
		private Sprite mc_pageContainer;
		private BitmapBase mc_glow;
		private TextBase tf_page;
		private TextBase tf_title;
		
		public HelpPage CurrentHelp
		{
			get
			{
				return _currentHelp;
			}
			private set
			{
				// The old page's display is removed before the new one is added, so the container
				// holds one page. A null value is stored, but the container is left as it is.
				_currentHelp = value;
				if (value != null)
				{
					mc_pageContainer.RemoveAllChildren(true);
					mc_pageContainer.AddChild(value);
				}
			}
		}
		
		public Help() : base("HUD","HUDQmHelpMc")
		{
		}
		
		//Inits all the nececary elements
		protected override void	Init ()
		{			
			base.Init ();
			mc_background = mc.GetChildByName<Sprite>("mc_background");
			mc_pageContainer = mc_background.GetChildByName<Sprite>("mc_pageContainer");
			Sprite closeButton = mc_background.GetChildByName<Sprite>("btn_close");			
			// Removing the handler before adding it keeps it from being attached twice if Init
			// runs again.
			closeButton.TouchEnd -= CloseBtnTouchEndHandler;
			closeButton.TouchEnd += CloseBtnTouchEndHandler;			
			tf_page = mc_background.GetChildByName<TextBase>("tf_page");
			tf_title = mc_background.GetChildByName<TextBase>("txt_pageTitle");
			mc_glow = mc_background.GetChildByName<BitmapBase>("mc_glow");
		} //End Init
		
		protected override void Destroy ()
		{
			base.Destroy ();
		}
		
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender,e);
			// The push parameter must be a HelpParams; any other type makes the cast null, and
			// reading Group then throws.
			RefreshDisplay((e.Param as HelpParams).Group);
		}		

		//Use focus events to handle button logic
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender,e);
			var navBtnCw = mc_background.GetChildByName<Sprite>("btn_next");
			var navBtnCcw = mc_background.GetChildByName<Sprite>("btn_prev");
			// Unsubscribing first means repeated focus-ins leave one handler on each arrow.
			navBtnCw.TouchEnd -= NextBtnTouchEndHandler;
			navBtnCcw.TouchEnd -= PrevBtnTouchEndHandler;
			navBtnCw.TouchEnd += NextBtnTouchEndHandler;
			navBtnCcw.TouchEnd += PrevBtnTouchEndHandler;
			
			// A tabbed page other than power-up gets handlers on one tab item per title, up to
			// four, and the leftover items lose their listeners and are hidden. Power-up pages and
			// untabbed pages hide all four.
			if (CurrentHelp.IsTabbed && CurrentHelp.Group != HelpGroups.PowerUp)
			{
				string[] tabTitles = CurrentHelp.TabTitles;
				for (int i = 0; i < 4; i++)
				{
					var deal = mc_background.GetChildByName<ListViewItem>("deal_" + i);
					if (i < tabTitles.Length)
					{
						deal.ItemData += this.TabsItemDataHandler;
						deal.ItemSelect += this.TabsItemSelectHandler;
						deal.ItemDeselect += this.TabsItemDeselectionHandler;
						continue;
					}
					deal.RemoveAllEventListeners();
					deal.Visible = false;
				}

			}
			else
			{
				for (int j = 0; j < 4; j++)
				{
					var deal = mc_background.GetChildByName<ListViewItem>("deal_" + j);
					deal.Visible = false;
				}
			}
			
			mc_glow.Pause(false);
		}

		//Use focus events to handle button logic
		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}
		
		protected override void RegisterBaseListeners ()
		{
		}						
		
		protected override void UnregisterBaseListeners ()
		{
		
		}
		
		#region "Handlers"
			
		private void NextBtnTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
			// Example: with PageCount 5 and Page 4 the test fails, so Next does nothing on the
			// last page.
			if (CurrentHelp.Page < CurrentHelp.PageCount - 1)
			{
				CurrentHelp.ChangePage(CurrentHelp.Page + 1);
				RefreshNavigation();
			}
		}
		
		private void PrevBtnTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
			if (CurrentHelp.Page > 0)
			{
				CurrentHelp.ChangePage(CurrentHelp.Page - 1);
				RefreshNavigation();
			}
		}
		
		private void CloseBtnTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{           
			Root.PopUpStack.Pop();
		} 
		
		#endregion
		
		#region "Secondary Methods"
		
		private void RefreshDisplay (HelpGroups group, int page = 0)
		{
			// Only the power-up group uses the page argument; the other groups open at 0. A group
			// not listed keeps the previous CurrentHelp and the title read from pageTitle_tf.
			int openingPage = 0;
			string title = mc_background.GetChildByName<TextBase>("pageTitle_tf").Text;
			switch (group)
			{
			case HelpGroups.Evolution:
				CurrentHelp = new HelpEvolution();
				openingPage = 0;
				title = LocalizationManager.GetString ("tutorial_title_evolution");
				break;
			case HelpGroups.Arena:
				CurrentHelp = new HelpTeamSelectionArena();
				openingPage = 0;
				title = LocalizationManager.GetString ("tutorial_title_arena");
				break;
			case HelpGroups.TeamSelection:
				CurrentHelp = new HelpTeamSelection();
				openingPage = 0;
				title = LocalizationManager.GetString ("ui_help_team_selection");
				break;
			case HelpGroups.AutoReplay:
				CurrentHelp = new HelpTeamSelectionAutoReplay();
				openingPage = 0;
				title = LocalizationManager.GetString ("ui_team_selection_ah_title");
				break;
			case HelpGroups.PowerUp:
				CurrentHelp = new HelpPowerUp();
				openingPage = page;
				title = LocalizationManager.GetString ("tutorial_title_powerups");
				break;
			}

			tf_title.Text = title;
			CurrentHelp.ChangePage(openingPage);
			// This must run after ChangePage, because it reads the Page and PageCount that the
			// page has just set.
			RefreshNavigation();
		}
		
		private void RefreshNavigation ()
		{
			var navBtnCw = mc_background.GetChildByName<Sprite>("btn_next");
			var navBtnCcw = mc_background.GetChildByName<Sprite>("btn_prev");
			// Example: on page 0 of 5, Next is fully opaque, Prev is at 0.4 and the counter reads
			// 1/5.
			navBtnCw.Alpha = CurrentHelp.Page < CurrentHelp.PageCount - 1 ? 1f : 0.4f;
			navBtnCcw.Alpha = CurrentHelp.Page > 0 ? 1f : 0.4f;
			tf_page.Text = (CurrentHelp.Page + 1) + "/" + CurrentHelp.PageCount;
		}
		
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ListViewItem listViewItem = e.DisplayItem as ListViewItem;
			var str = e.Data as string;
			// All four named text fields in the tab item receive the same string. Data that is
			// null or not a string leaves them unchanged.
			foreach(string childName in new string[]
			{
				"WhiteCrossTextsTF", 
				"YellowStarTextsTF",
				"BlueTriangleTextsTF", 
				"RedSignTextsTF"
			})
			{
				var body = listViewItem.GetChildByName<TextBase>(childName);
				if(str != null)
				{
					body.Text = str;
				}
			}
		}
		
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
		}
		#endregion
	}
}
