/*
 * Skeleton menu showing the override points a MenuBase subclass uses: Init after attach, Destroy
 * to free controls and listeners, and the focused-listener hooks, each delegating to the base
 * class. On focus it calls the base handler first, then focuses the main navigation bar and
 * selects the power champion management entry, so the bar reflects this menu.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Bridges.PlayerProfile;

using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.TBD
{
	public class MenuTemplate : MenuBase, IFastAccess
	{
		// ==============================
		// CONSTRUCTOR
		// ==============================
		
		public MenuTemplate() : base()
		{

		}

		// ==============================
		// PUBLIC METHODS
		// ==============================

		// Override Init() method to initialize your menu after attach
		protected override void Init()
		{

		}

		// Override Destroy() to free all the constructed resources (Controls, Listeners, etc) 
		protected override void Destroy()
		{

		}

		// ==============================
		// EVENT HANDLERS
		// ==============================

		protected override void RegisterFocusedListeners()
		{
			// Keep the base call so the listeners registered by MenuBase stay active while this
			// menu has focus.
			base.RegisterFocusedListeners();
		}

		protected override void UnregisterFocusedListeners()
		{
			// Mirrors the registration above, so base listeners are removed when focus leaves.
			base.UnregisterFocusedListeners();
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			// Base focus handling runs first, and the navigation changes below then apply on top
			// of it.
			base.OnFocusIn(sender, e);

			NavigationManager.FocusBar(NavigationManager.FocusNavigationBarID.MAIN_BAR);
			// The enum value is cast to an index, so the selected item depends on that enum's
			// order matching the bar's item order.
			NavigationManager.SelectedBarItemIndex = (int)NavigationManager.NavigationThreeDotsSubItem.POWER_CHAMPION_MANAGEMENT;
		}


		#region FastAccessMaps


		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
