using System;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Holds what the menus share of the UI's data; menus that show it listen to EventRefreshData.
	/// </summary>
	public static class UIDataHolder
	{
		public static event Action EventRefreshData;
	}
}
