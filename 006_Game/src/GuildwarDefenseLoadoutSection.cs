namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class GuildwarDefenseLoadoutSection : ProfileSection
	{
        public void SetProfileString(string profileString) { }
	}
}
