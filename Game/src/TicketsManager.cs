using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The player's tickets: whose they are (the local player's federation id, set once the profile is loaded).
	/// </summary>
	public class TicketsManager
	{
		/// <summary>
		/// The one tickets manager.
		/// </summary>
		public static readonly TicketsManager Instance = new TicketsManager();

		public Credential LocalFedID { get; set; }
	}
}
