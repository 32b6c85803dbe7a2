namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class MobaSection : ProfileSection
	{
		public MobaSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        public void SetProfileString(string profileString) { }
	}
}
