/*
 * Describes a PvP ladder of one type and season: a list of ranks, each with minimum points and
 * rank, a league name and image, currency won and a list of item rewards. The rank list and each
 * reward list are copied when set, and the ladder and rank values go in through write-only
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	public class PvPData
	{
		public class Reward
		{
			/// <summary>
			/// Item and quantity are public fields, set directly, unlike the Rank values.
			/// </summary>
			public string Item;

			public int Quantity;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Reward()
			{
			}
		}

		public class Rank
		{
			private int minimumPoints;

			private int minimumRank;

			private string stringLeagueName;

			private string leagueImagePath;

			private int currencyWon;

			private List<PvPData.Reward> rewards;

			public int MinimumPoints
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.minimumPoints = value;
				}
			}

			public int MinimumRank
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.minimumRank = value;
				}
			}

			public string StringLeagueName
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.stringLeagueName = value;
				}
			}

			public string LeagueImagePath
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.leagueImagePath = value;
				}
			}

			public int CurrencyWon
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.currencyWon = value;
				}
			}

			public List<PvPData.Reward> Rewards
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					// Copies the list of rewards, while the Reward objects themselves stay shared
					// with the caller; null throws ArgumentNullException.
					this.rewards = new List<PvPData.Reward>(value);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Rank()
			{
			}
		}

		private string type;

		private int seasonIndex;

		private List<PvPData.Rank> ranks;

		public string Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.type = value;
			}
		}

		public int SeasonIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.seasonIndex = value;
			}
		}

		public List<PvPData.Rank> Ranks
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Copies the rank list only, not the ranks, so edits to a shared Rank are seen
				// here.
				this.ranks = new List<PvPData.Rank>(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PvPData()
		{
		}
	}
}
