using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The ids this device gives to what a server names by its own ids (the customer care tickets).
	/// </summary>
	public class LocalStorageManager
	{
		public static readonly LocalStorageManager singletonInstance = new LocalStorageManager();

		private readonly Dictionary<string, int> localIds = new Dictionary<string, int>();

		/// <summary>
		/// The local id of that server id: the one given before, else the next one (from 1 up).
		/// </summary>
		public int AddOrGetLocalId(JToken serverId)
		{
			string key = serverId != null ? serverId.ToString() : string.Empty;
			lock (localIds)
			{
				int id;
				if (!localIds.TryGetValue(key, out id))
				{
					id = localIds.Count + 1;
					localIds[key] = id;
				}
				return id;
			}
		}
	}
}
