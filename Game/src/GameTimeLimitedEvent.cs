/*
 * Defines time-limited events and the per-player record of them. HandleEventStart registers an
 * event's id in the player's profile, then calls the virtual ApplyOnStart. The boost and
 * limitation-reset subclasses override ApplyOnStart, while UpdateOnce and CleanOnFinish are the
 * other virtual hooks. GameTimeLimitedEventData links to one event and copies its id.
 * TimeLimitedGachaEvent adds display text, drop rows and payment lines, and its CustomLootData
 * turns a currency line into a reward.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Per-player state of one event. The second constructor ties it to an event and takes that
	/// event's Id, while the parameterless one leaves both unset.
	/// </summary>
	public class GameTimeLimitedEventData
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public GameTimeLimitedEventData()
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public GameTimeLimitedEventData(GameTimeLimitedEvent _event)
		{
			// The state is the event's: its id.
			timeLimitedEvent = _event;
			// A get-only Id can be assigned only in a constructor, so this is where it is set. A
			// null _event throws NullReferenceException on this line.
			Id = _event.Id;
		}
		public string Id
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		private bool isLocal;
		public int Revision
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		private bool applied;
		public bool IsLocal
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		public bool Applied
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		public GameTimeLimitedEvent Event
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private GameTimeLimitedEvent timeLimitedEvent;
		public bool IsProcessed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void ApplyOnStart(PlayerProfileComponent profile)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void CleanOnFinish(PlayerProfileComponent profile)
		{
		}
	}
	/// <summary>
	/// A game-side event that records itself in a player's profile when it starts. ApplyOnStart,
	/// UpdateOnce and CleanOnFinish are virtual so each event kind can supply its own effect.
	/// </summary>
	public class GameTimeLimitedEvent : Ixtarex.Engine.TimeLimitedEvent
	{
		/// <summary>
		/// The event's start for the player: its id joins the profile's "TimeLimitedEvents" list
		/// ("_", the events the finish processing takes out), then its start is applied.
		/// </summary>
		public System.Threading.Tasks.Task HandleEventStart(PlayerProfileComponent profile)
		{
			// The default handed to CheckParam is an object holding an empty "_" array, which is
			// the shape the next lines read.
			profile.CheckParam("TimeLimitedEvents", new Newtonsoft.Json.Linq.JObject { { "_", new Newtonsoft.Json.Linq.JArray() } });
			var profileEvents = profile.Get<Newtonsoft.Json.Linq.JObject>("TimeLimitedEvents");
			// The cast expects "_" to hold a JArray. If the stored object has no "_", the indexer
			// gives null and the Any call below throws ArgumentNullException.
			var ids = (Newtonsoft.Json.Linq.JArray)profileEvents["_"];
			// Ids are compared as strings, so starting the same event twice leaves one entry. For
			// example, ["e1"] stays ["e1"] for Id "e1" and becomes ["e1", "e2"] for Id "e2".
			if (!System.Linq.Enumerable.Any(ids, id => (string)id == Id))
				ids.Add(Id);
			// The object is written back after the edit so the profile holds the updated list even
			// if Get returned a copy.
			profile.Set("TimeLimitedEvents", profileEvents);
			// Runs after the id is recorded, even when the id was already present, so an override
			// must tolerate running again for the same event.
			ApplyOnStart(profile);
			// All the work above is synchronous, and the already-completed task only lets callers
			// await it.
			return System.Threading.Tasks.Task.CompletedTask;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public virtual void ApplyOnStart(PlayerProfileComponent profile)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public virtual void UpdateOnce(PlayerProfileComponent profile)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public virtual void CleanOnFinish(PlayerProfileComponent profile)
		{
		}
	}
	/// <summary>
	/// An event whose data is Boosts, a map from key to amount. It overrides ApplyOnStart.
	/// </summary>
	public class TimeLimitedBoostEvent : Game.GameTimeLimitedEvent
	{
		public System.Collections.Generic.Dictionary<string, int> Boosts;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void ApplyOnStart(PlayerProfileComponent profile)
		{
		}
	}
	/// <summary>
	/// An event whose data is Limitations, a list of names. It overrides ApplyOnStart.
	/// </summary>
	public class TimeLimitedResetLimitationsEvent : Game.GameTimeLimitedEvent
	{
		public System.Collections.Generic.List<string> Limitations;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void ApplyOnStart(PlayerProfileComponent profile)
		{
		}
	}
	/// <summary>
	/// An event that runs a gacha. TableInfo lists its drop rows, Payments lists its summon prices,
	/// and the string properties hold its display text and art.
	/// </summary>
	public class TimeLimitedGachaEvent : Game.GameTimeLimitedEvent
	{
		public System.Collections.Generic.List<TimeLimitedGachaEvent.TableLineInfo> TableInfo;
		private string gachaTitle;
		public string GachaTitle
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string shortDesc;
		public string ShortDesc
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string longDesc;
		public string LongDesc
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string dropRateDesc;
		public string DropRateDesc
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string artAsset;
		public string ArtAsset
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string artIrisAsset;
		public string ArtIrisAsset
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private int displayOrder;
		public int DisplayOrder
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string gameObject;
		public System.Collections.Generic.List<TimeLimitedGachaEvent.PaymentInfo> Payments;
		public string GameObject
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		public string TabId;
		private bool processed;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void SetIsProcessed(bool value)
		{
		}
		private bool isProcessed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		public bool IsProcessed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		/// <summary>
		/// One drop row as displayed. Each row carries its own float Rate, and nothing here checks
		/// that the rates add up.
		/// </summary>
		public class TableLineInfo
		{
			public string Id;
			public int Quantity;
			public float Rate;
			public string Description;
			public string LocId;
		}
		/// <summary>
		/// One summon price: a primary currency and a secondary currency with their amounts, plus
		/// SummonQuantity.
		/// </summary>
		public class PaymentInfo
		{
			public string PrimaryCurrency;
			public int PrimaryCurrencyQuantity;
			public string SecondaryCurrency;
			public int SecondaryCurrencyQuantity;
			public int SummonQuantity;
		}
		/// <summary>
		/// A gacha entry of the event: a loot row carrying the event's custom drop and payment line.
		/// </summary>
		public class CustomLootData : LootTableData
		{
			/// <summary>
			/// One custom line: what drops (Type, Value, Quantity, how: DropType / TableType, its
			/// weight, art and reward area), its place among the payments (Order) and what a summon
			/// of it costs.
			/// </summary>
			public class CustomLootTableDataInfo
			{
				public int Order;
				public string Value;
				public int Quantity;
				public LootTableData.ItemType Type;
				public LootTableData.LootDropType DropType;
				public LootTableData.LootTableType TableType;
				public int Weight;
				public bool IsClientOnly;
				public string SpriteSheet;
				public string Icon;
				/// <summary>
				/// Starts as an empty string rather than null, unlike the other strings in this
				/// class.
				/// </summary>
				public string RewardArea = string.Empty;
				public string CustomReward;
				public bool IsFirstOnlyType;
				public int FirstOnlyDropLimits;
				public string PrimaryCurrencyId;
				public int PrimaryCurrencyQty;
				public string SecondaryCurrencyId;
				public int SecondaryCurrencyQty;
			}

			/// <summary>
			/// Each loot entry creates its own info object along with itself, so the field is not
			/// null unless it is reassigned.
			/// </summary>
			public CustomLootTableDataInfo CustomLootTableData = new CustomLootTableDataInfo();

			/// <summary>
			/// A currency line gives its currency (Value) in its Quantity; other lines give nothing
			/// here (logged): they are rolled through the gacha's own table.
			/// </summary>
			public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
			{
				// Only Type decides the outcome. For example, a Currency line with Value "gems"
				// and Quantity 30 yields CurrencyReward("gems", 30, RollSource).
				if (CustomLootTableData.Type == LootTableData.ItemType.Currency)
					return new CurrencyReward(CustomLootTableData.Value, CustomLootTableData.Quantity, RollSource);
				Ixtarex.Log.Warning("CustomLootData: no reward for a " + CustomLootTableData.Type + " line (" + CustomLootTableData.Value + ")");
				// Every non-currency line returns null, so callers must handle a null reward.
				return null;
			}
		}
	}
}
