using Ixtarex.Engine;

namespace Game
{
	using Ixtarex.OnlinePlatform;

	public class ChampionLendingSection : ProfileSection
	{
        /// <summary>
        /// Takes the section's content as one raw profile string, not parsed JSON.
        /// </summary>
        public void SetProfileString(string profileString) { }
	}
}
