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

		/// <summary>
		/// The hash of the guild-war defense the section was saved with (0: none set).
		/// </summary>
		public uint hashCode;

		/// <summary>
		/// The heroes of the defense, by their place in the loadout.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, GuildwarDefenseHero> heroes = new System.Collections.Generic.Dictionary<int, GuildwarDefenseHero>();

		public GuildwarDefenseSection(Profile profile, string selector) : base(profile, selector)
		{
		}

		public void SetProfileString(string profileString)
		{
		}
	}
}
