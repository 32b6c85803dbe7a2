using Ixtarex.OnlinePlatform;



namespace Game
{
	public class ServerSection : ProfileSection
	{
		static ServerSection() { }
	}
}
