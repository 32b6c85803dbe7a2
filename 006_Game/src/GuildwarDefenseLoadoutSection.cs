namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class GuildwarDefenseLoadoutSection : ProfileSection
	{
		/// <summary>
		/// When the loadout snapshot was last updated, its hero and the hash of its content.
		/// </summary>
		public long updatedAt;
		public string heroId;
		public uint hashCode;

		public GuildwarDefenseLoadoutSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        public void SetProfileString(string profileString) { }
	}
}
