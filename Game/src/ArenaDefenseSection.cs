namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class ArenaDefenseSection : ProfileSection
	{
		/// <summary>
		/// The hash of the defense content last saved.
		/// </summary>
		public uint hashCode;

		public ArenaDefenseSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        public void SetProfileString(string profileString) { }
	}
}
