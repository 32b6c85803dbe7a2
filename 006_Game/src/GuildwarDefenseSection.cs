using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// Adds only SetProfileString to the base ProfileSection.
	/// </summary>
	public class GuildwarDefenseSection : ProfileSection
	{
		/// <summary>
		/// When the defense snapshot was last updated (server time).
		/// </summary>
		public long updatedAt;

		public GuildwarDefenseSection(Profile profile, string selector) : base(profile, selector)
		{
		}

		public void SetProfileString(string profileString)
		{
		}
	}
}
