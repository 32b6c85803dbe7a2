namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The scope names the federation's tokens are asked for with.
	/// </summary>
	public static class FedScopes
	{
		public const string OpenId = "openid";
		public const string Slingshot = "slingshot";
		public const string Lobby = "lobby";
		public const string LobbyCores = "lobby:cores";
		public const string LobbyDevices = "lobby:devices";
		public const string LobbyGameServers = "lobby:gameservers";
	}
}
