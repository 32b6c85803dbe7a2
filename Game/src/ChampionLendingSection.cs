using Ixtarex.Engine;

namespace Game
{
	using Ixtarex.OnlinePlatform;

	public class ChampionLendingSection : ProfileSection
	{
		/// <summary>
		/// When the lending data was last requested (UTC).
		/// </summary>
		public System.DateTime requestTime;

		public ChampionLendingSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        /// <summary>
        /// Takes the section's content as one raw profile string, not parsed JSON.
        /// </summary>
        public void SetProfileString(string profileString) { }
	}
}
