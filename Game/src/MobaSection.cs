namespace Game
{

	using System.Collections.Generic;
	using Ixtarex.OnlinePlatform;

	public class MobaSection : ProfileSection
	{
		/// <summary>
		/// When the section's moba snapshot was last applied (the snapshot's cm_updated_at_long).
		/// </summary>
		public long updatedAt;

		/// <summary>
		/// The champion the player hosts in moba, and the hash of the defense saved for it.
		/// </summary>
		public string heroId;
		public uint hashCode;

		/// <summary>
		/// The champion ids of the player's draft, and its strategy.
		/// </summary>
		public List<string> draft = new List<string>();
		public int strategy;

		public MobaSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        public void SetProfileString(string profileString) { }
	}
}
