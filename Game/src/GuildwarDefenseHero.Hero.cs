namespace Game
{
	/// <summary>
	/// The part of GuildwarDefenseHero that reads the player's heroes (built with them).
	/// </summary>
	public partial class GuildwarDefenseHero
	{
		/// <summary>
		/// Takes the hero's id, stars and level (nothing when there is no hero).
		/// </summary>
		public void CopyFrom(HeroDef hero)
		{
			if (hero == null)
				return;
			heroId = hero.HeroID;
			star = hero.Star;
			level = hero.Level;
		}
	}
}
