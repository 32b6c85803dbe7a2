using UserInterface.Menus.Controls.Confirmation;

namespace UserInterface.Menus.HelperMenus.Confirmation
{
	/// <summary>
	/// The confirmations the menus ask.
	/// </summary>
	public static class ConfirmationsMenu
	{
		/// <summary>
		/// Asked once the CRM is refreshed (RootMeta opens the co-op menu on it).
		/// </summary>
		public static ConfirmationRequest CrmReday { get; } = new ConfirmationRequest();
	}
}
