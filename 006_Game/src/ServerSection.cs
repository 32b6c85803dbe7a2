using Ixtarex.OnlinePlatform;



namespace Game
{
	public class ServerSection : ProfileSection
	{
		public ServerSection(Profile profile, string selector) : base(profile, selector)
		{
		}

		static ServerSection() { }
	}
}
