using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.levelType = value;
			}
		}

		public string Mission
		{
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

namespace Game.Tracking
{
	/// <summary>
	/// Analytics record of an item a reward gave: the item's tracking id, the amount, where it
	/// came from, and the inbox message it was claimed from.
	/// </summary>
	public class ItemGainedEvent
	{
		public ItemGainedEvent(string item, int amount, TrackingSource source, string subsource, bool Replenish = false)
		{
			this.Item = item;
			this.Amount = amount;
			this.Source = source;
			this.Subsource = subsource;
			this.Replenish = Replenish;
		}

		public ItemGainedEvent(ItemName item, int amount, TrackingSource source, string subsource, bool Replenish = false)
			: this(item.ToString(), amount, source, subsource, Replenish)
		{
		}

		public string Item { get; private set; }

		public int Amount { get; private set; }

		public TrackingSource Source { get; private set; }

		public string Subsource { get; private set; }

		/// <summary>
		/// The item replaces one the player had (a rolled gear), rather than adding a new one.
		/// </summary>
		public bool Replenish { get; private set; }

		/// <summary>
		/// The reward was claimed automatically, not by the player.
		/// </summary>
		public bool SetAutoClaimed { get; set; }

		/// <summary>
		/// Id of the inbox message the reward came with; empty when none.
		/// </summary>
		public string InboxMessageId { get; set; }
	}

	/// <summary>
	/// The game's analytics recorder for the rewards: each item gained is kept and recorded as an
	/// analytics event.
	/// </summary>
	public class TrackingManager
	{
		private static TrackingManager instance;

		public static TrackingManager Instance
		{
			get { return instance ?? (instance = new TrackingManager()); }
		}

		private readonly List<ItemGainedEvent> gainedItems = new List<ItemGainedEvent>();

		/// <summary>
		/// The items gained since the game started, oldest first.
		/// </summary>
		public IReadOnlyList<ItemGainedEvent> GainedItems
		{
			get { return gainedItems; }
		}

		/// <summary>
		/// Keeps the gained item and records it as an "itemGained" analytics event.
		/// </summary>
		public void RecordGainItem(ItemGainedEvent gainedItem)
		{
			if (gainedItem == null)
				return;
			gainedItems.Add(gainedItem);
			if (DDNA.Instance != null)
			{
				DDNA.Instance.RecordEvent(new GameEvent("itemGained")
					.AddParam("item", gainedItem.Item)
					.AddParam("amount", gainedItem.Amount)
					.AddParam("source", gainedItem.Source.From.ToString())
					.AddParam("subsource", gainedItem.Subsource)
					.AddParam("replenish", gainedItem.Replenish)
					.AddParam("autoClaimed", gainedItem.SetAutoClaimed)
					.AddParam("inboxMessageId", gainedItem.InboxMessageId));
			}
		}

		/// <summary>
		/// Records a change of an item of the player's state (acquired, boost time in the session or
		/// the pass) as a "gameStateItem" analytics event.
		/// </summary>
		public void RecordGameStateItem(ItemName item, int amount, TrackingSource source, int level, Ixtarex.DeltaDNA.GameState.Items.Item.StatsType statsType, float value, string data, bool inSession, bool inPass)
		{
			if (DDNA.Instance != null)
			{
				DDNA.Instance.RecordEvent(new GameEvent("gameStateItem")
					.AddParam("item", item.ToString())
					.AddParam("amount", amount)
					.AddParam("source", source.From.ToString())
					.AddParam("level", level)
					.AddParam("statsType", statsType.ToString())
					.AddParam("value", value)
					.AddParam("data", data)
					.AddParam("inSession", inSession)
					.AddParam("inPass", inPass));
			}
		}
	}
}
