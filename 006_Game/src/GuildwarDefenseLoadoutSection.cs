namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class GuildwarDefenseLoadoutSection : ProfileSection
	{
		public GuildwarDefenseLoadoutSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        public void SetProfileString(string profileString) { }
	}
}
