/*
 * Declares write-only champion id, level and star-count properties, whose setters carry NoInlining
 * so the JIT never inlines them.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class ChampionRotationInfo
	{
		private string championId;
		private int championLevel;
		private int championStars;

		public string ChampionId { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

		public int ChampionLevel { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

		public int ChampionStars { [MethodImpl(MethodImplOptions.NoInlining)]set { } }
	}
}
