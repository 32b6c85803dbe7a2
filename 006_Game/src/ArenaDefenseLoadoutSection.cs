using Ixtarex.OnlinePlatform;

namespace Game
{
	public class ArenaDefenseLoadoutSection : ProfileSection
	{
		public ArenaDefenseLoadoutSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        /// <summary>
        /// Takes the section's content as one raw profile string, not parsed JSON.
        /// </summary>
        public void SetProfileString(string profileString) { }
	}
}
