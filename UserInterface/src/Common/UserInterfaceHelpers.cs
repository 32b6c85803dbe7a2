using UserInterface.Controls.GenericAlert;

namespace UserInterface.Common
{
	/// <summary>
	/// Helpers the menus share.
	/// </summary>
	internal static class UserInterfaceHelpers
	{
		/// <summary>
		/// Shows the contextual help page of that id on the root's generic alert.
		/// </summary>
		public static void ContextualHelpShow(string helpPageId)
		{
			GenericAlert.DisplayAlert(null, new GenericAlert.PopUpParams { Message = helpPageId }, null);
		}
	}
}
