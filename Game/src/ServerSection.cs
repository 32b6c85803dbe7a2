using Ixtarex.OnlinePlatform;



namespace Game
{
	public class ServerSection : ProfileSection
	{
		/// <summary>
		/// When it was saved and requested, and the server, room and device it belongs to.
		/// </summary>
		public System.DateTime dateToSave;
		public System.DateTime requestTime;
		public string serverType;
		public string roomId;
		public string deviceId;

		public ServerSection(Profile profile, string selector) : base(profile, selector)
		{
		}

		static ServerSection() { }
	}
}
