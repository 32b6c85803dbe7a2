using System;

namespace UserInterface.Menus.Controls.Confirmation
{
	/// <summary>
	/// A question the player confirms; listeners hear the confirmation.
	/// </summary>
	public class ConfirmationRequest
	{
		public event EventHandler ActionConfirmed;
	}
}
