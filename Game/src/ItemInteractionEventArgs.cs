/*
 * Event data for an item interaction on a hero. It holds a hero id before and after, experience
 * earned, a transaction source, a list of material entries, an id string, currency, hero name,
 * star, level and outfit id. TrackingNameAndLevel describes one material entry with a tracking
 * name, level, amount and star, and InteractionItemEventArgs keeps a list of them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Game.Tracking;

namespace Game
{
	public class TrackingNameAndLevel
	{
		public string TrackingName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Star
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TrackingNameAndLevel()
		{
		}

		string trackingName;

		int level;

		int amount;

		int star;
	}

	public class InteractionItemEventArgs : EventArgs
	{
		public int HeroUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int NewHeroUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int XPEarned
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public TransactionSource TrSource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public List<TrackingNameAndLevel> MaterialHeroesUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string FedID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Currency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string HeroName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int HeroStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int HeroLvl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string OutfitID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// fedid is optional, so callers that have no such id can leave it out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InteractionItemEventArgs(int hUID, int NHeroUID, int xpEarned, TransactionSource tr, List<TrackingNameAndLevel> MtlHeroesUID, string fedid = "")
		{
		}

		/// <summary>
		/// A parameterless form, so callers can set only the properties they need, for example in
		/// an object initializer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InteractionItemEventArgs()
		{
		}

		int heroUID;

		int newHeroUID;

		int xpEarned;

		TransactionSource trSource;

		/// <summary>
		/// Each entry is a TrackingNameAndLevel, so one event can carry several materials, each
		/// with its own level, amount and star.
		/// </summary>
		List<TrackingNameAndLevel> materialHeroesUID;

		string fedID;

		int currency;

		string heroName;

		int heroStar;

		int heroLvl;

		string outfitID;
	}
}
