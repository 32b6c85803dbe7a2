/*
 * Holds an arena season bonus: an element name and the stat values it grants.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class ArenaSeasonBonus
	{
		private string element;

		private System.Collections.Generic.List<StatValue> statBonus;

		public string Element
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.element = value;
			}
		}

		public System.Collections.Generic.List<StatValue> StatBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Copies the given list, so later edits to it don't reach the bonus; null throws
				// ArgumentNullException.
				this.statBonus = new System.Collections.Generic.List<StatValue>(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaSeasonBonus()
		{
		}
	}
}
