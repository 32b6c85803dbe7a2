/*
 * Holds the stat values granted at a given arena winning-streak number.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class ArenaWinningStreakBonus
	{
		private int winningStreakNumber;

		private System.Collections.Generic.List<StatValue> statBonus;

		public int WinningStreakNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.winningStreakNumber = value;
			}
		}

		public System.Collections.Generic.List<StatValue> StatBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The bonus keeps its own copy of the list, so the caller's later changes are not
				// seen, and null throws ArgumentNullException.
				this.statBonus = new System.Collections.Generic.List<StatValue>(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaWinningStreakBonus()
		{
		}
	}
}
