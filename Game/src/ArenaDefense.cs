/*
 * Groups three values for an arena defense, namely a list of simplified loadouts, an int named
 * IsArenaUnlock and a developer flag. Each value has a write-only property and a private field of
 * the same type.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
#pragma warning disable 168
#pragma warning disable 414

using Ixtarex.Aspects;
namespace Game
{
	public class ArenaDefense
	{
		public List<LoadoutDataSimplified> HeroesDefenseListV2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int IsArenaUnlock
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool IsDeveloper
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaDefense()
		{
		}

		List<LoadoutDataSimplified> heroesDefenseListV2;

		int isArenaUnlock;

		bool isDeveloper;
	}
}
