using System;

namespace Game
{
	/// <summary>
	/// The editing overlay the user interface shows over the profile's data: a plain relay the game calls
	/// and the user interface subscribes to.
	/// </summary>
	public class EditorUIHelper
	{
		/// <summary>
		/// The one relay.
		/// </summary>
		public static readonly EditorUIHelper Instance = new EditorUIHelper();

		/// <summary>
		/// Raised when the overlay is to be hidden.
		/// </summary>
		public event Action Hidden;

		/// <summary>
		/// Hides the overlay.
		/// </summary>
		public void Hide()
		{
			Action handler = Hidden;
			if (handler != null)
				handler();
		}
	}
}
