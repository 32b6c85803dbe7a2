namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The running game as the lobby sees it.
	/// </summary>
	public static class Application
	{
		private static string connectionString;

		/// <summary>
		/// Where the lobby's commands go: set outright, or else the configuration's "lobby"
		/// service.
		/// </summary>
		public static string ConnectionString
		{
			get
			{
				string url;
				return connectionString ?? (OnlineService.TryGetUrl(OnlineService.Lobby.Name, out url) ? url : null);
			}
			set { connectionString = value; }
		}
	}
}
