namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class ArenaDefenseSection : ProfileSection
	{
		public ArenaDefenseSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        public void SetProfileString(string profileString) { }
	}
}
