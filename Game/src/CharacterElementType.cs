using System.Linq;

namespace Game
{
	/// <summary>
	/// The element of a hero, read from the game's champions table.
	/// </summary>
	public static class CharacterElementType
	{
		/// <summary>
		/// The element of the hero of that id; Neutral for an id the table does not hold.
		/// </summary>
		public static Element GetElementForHero(string heroID)
		{
			var hero = GameDatabase.Instance?.Heroes.FirstOrDefault(h => h.HeroID == heroID);
			return hero != null ? hero.Element : Element.Neutral;
		}
	}
}
