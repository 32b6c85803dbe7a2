using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The players the player muted, as kept in its chat section.
	/// </summary>
	public class MuterInfo
	{
		public List<string> names = new List<string>();

		/// <summary>
		/// Keeps those names in place of the ones kept so far.
		/// </summary>
		public void SetNames(IEnumerable<string> mutedNames)
		{
			names = new List<string>(mutedNames ?? new string[0]);
		}
	}
}
