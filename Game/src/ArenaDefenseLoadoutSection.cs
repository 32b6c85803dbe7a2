using Ixtarex.OnlinePlatform;

namespace Game
{
	public class ArenaDefenseLoadoutSection : ProfileSection
	{
		/// <summary>
		/// The hash of the loadout content last saved.
		/// </summary>
		public uint hashCode;

		public ArenaDefenseLoadoutSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        /// <summary>
        /// Takes the section's content as one raw profile string, not parsed JSON.
        /// </summary>
        public void SetProfileString(string profileString) { }
	}
}
