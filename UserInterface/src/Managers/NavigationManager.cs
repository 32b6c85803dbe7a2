namespace UserInterface.Managers
{
	/// <summary>
	/// The navigation bars of the menus: which bar has the focus and which of its items is selected.
	/// </summary>
	public static class NavigationManager
	{
		public enum FocusNavigationBarID
		{
			MAIN_BAR,
		}

		/// <summary>
		/// The items of the main bar's three-dots menu.
		/// </summary>
		public enum NavigationThreeDotsSubItem
		{
			POWER_CHAMPION_MANAGEMENT,
		}

		/// <summary>
		/// The bar that has the focus.
		/// </summary>
		public static FocusNavigationBarID FocusedBar { get; private set; }

		/// <summary>
		/// The selected item of the focused bar.
		/// </summary>
		public static int SelectedBarItemIndex { get; set; }

		public static void FocusBar(FocusNavigationBarID bar)
		{
			FocusedBar = bar;
		}
	}
}
