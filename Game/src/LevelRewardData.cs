using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	public abstract class LevelRewardData : IRewardData
	{
		private string id;

		public bool IsAutoClaimable;

		private int amount;

		private int sellPrice;

		private TrackingSource source;

		private int index;

		private string category;

		private int star;

		private int level;

		private bool isTracked;

		private string differentiator;

		private string mission;

		private LevelType levelType;

		private string guid;

		protected string _guid;

		/// <summary>
		/// The analytics event of the last Give (an ItemGainedEvent for the rewards that record one).
		/// </summary>
		protected object parentEvent;

		/// <summary>
		/// When the clan sent this reward to the player (a clan gift or join/creation reward);
		/// default for the other rewards.
		/// </summary>
		public DateTime sentTime;

		/// <summary>
		/// The reward's type id in the reward types table (its icon's row) and, for a hero reward,
		/// the hero it gives (null for the others), as the clan's reward data gives them.
		/// </summary>
		public string type;
		public string performance;

		/// <summary>
		/// The reward's place among the rewards it is listed with.
		/// </summary>
		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		/// <summary>
		/// The icon of the reward: the icon of the wallet currency of its id (none for another item).
		/// </summary>
		public string GetIconPath()
		{
			return PlayerProfileComponent.Instance?.GetWalletCurrencyLocIcon(Id);
		}

		public string Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.id;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.id = value;
			}
		}

		public int Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.amount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.amount = value;
			}
		}

		/// <summary>
		/// The items this reward gives: one of its id and amount.
		/// </summary>
		public List<ItemReward> Rewards
		{
			get
			{
				return new List<ItemReward> { new ItemReward(Id, Amount) };
			}
		}

		public int SellPrice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.sellPrice = value;
			}
		}

		public TrackingSource Source
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.source;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Replaces the whole struct and overwrites any Step, MessageCtId or MessageTrId
				// set earlier, so Source has to be set before them.
				this.source = value;
			}
		}

		public int Step
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Works in place only because source is a field; the same write through a property
				// would change a temporary copy and be lost.
				this.source.Step = value;
			}
		}

		public string MessageCtId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Stored as the tracking source's CrateId.
				this.source.CrateId = value;
			}
		}

		public string MessageTrId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Stored as the tracking source's Data.
				this.source.Data = value;
			}
		}

		/// <summary>
		/// Finer origin of the reward than its source (the shop tab, the chest, the event), sent with
		/// its analytics event.
		/// </summary>
		public string Subsource { get; set; }

		public bool IsTracked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isTracked = value;
			}
		}

		public string DifficultyGroup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// DifficultyGroup is kept in the differentiator field.
				this.differentiator = value;
			}
		}

		public LevelType LvlType
		{
			get
			{
				return this.levelType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.levelType = value;
			}
		}

		public string Mission
		{
			get
			{
				return this.mission;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.mission = value;
			}
		}

		public int Star
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.star = value;
			}
		}

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.level;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.level = value;
			}
		}

		[TemplateIgnore(true)]
		public int DisplayLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Converts a one-based display value to the stored zero-based level: 3 becomes 2,
				// and both 0 and 1 become 0.
				if (value == 0)
				{
					this.level = 0;
				}
				else
				{
					this.level = value - 1;
				}
			}
		}

		[TemplateIgnore(true)]
		public int DisplayStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Same conversion for stars: display 3 is stored as 2, and 0 and 1 both become 0.
				if (value == 0)
				{
					this.star = 0;
				}
				else
				{
					this.star = value - 1;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LevelRewardData()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LevelRewardData(string id, int amount, TrackingSource source)
		{
			this.id = id;
			this.amount = amount;
			this.source = source;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LevelRewardData(LevelRewardData rhs)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
		}

		public string Guid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.guid = value;
			}
		}
	}

	public static class LevelRewardDataExtensions
	{
		/// <summary>
		/// The rewards in giving order: hero rewards (the new heroes) first, the others after,
		/// each group keeping its order.
		/// </summary>
		public static List<LevelRewardData> RewardNewHeroesFirst(this List<LevelRewardData> rewards)
		{
			List<LevelRewardData> ordered = rewards.FindAll(r => r is HeroReward);
			ordered.AddRange(rewards.FindAll(r => !(r is HeroReward)));
			return ordered;
		}
	}
}
