using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A hero of the player's guild-war defense as its snapshot holds it: who owns it, its experience, the
	/// hero it copies (id, stars, level) and the gems it collected.
	/// </summary>
	public partial class GuildwarDefenseHero
	{
		public string ownerId;
		public int exp;
		public string heroId;
		public int star;
		public int level;
		public Dictionary<string, int> gemLevelCollected;

		public GuildwarDefenseHero(string ownerId, int exp)
		{
			this.ownerId = ownerId;
			this.exp = exp;
		}
	}
}
