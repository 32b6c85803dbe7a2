using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The local (client) ids of the customer care tickets whose changes the portal has not had yet.
	/// </summary>
	public class CustomerCareSyncTicketDatabase
	{
		private readonly List<string> clientIdsNeedSync = new List<string>();

		/// <summary>
		/// The client ids of the tickets to be sent, in the order they were marked.
		/// </summary>
		public List<string> GetListClientIdNeedSync()
		{
			lock (clientIdsNeedSync)
				return new List<string>(clientIdsNeedSync);
		}
	}
}
