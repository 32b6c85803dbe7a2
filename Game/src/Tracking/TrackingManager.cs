using System.Collections.Generic;
using Ixtarex.DeltaDNA;

namespace Game.Tracking
{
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
		/// Ids of the heroes gained since the game started, and since the player's pass began.
		/// </summary>
		public List<string> HeroesGainedInSession { get; } = new List<string>();

		public List<string> HeroesGainedInPass { get; } = new List<string>();

		/// <summary>
		/// The gear scores tracked, each minimum score with the counters of the gear reaching it kept
		/// in the player's pass (Item1) and in the session (Item2); the game's data adds them.
		/// </summary>
		public Dictionary<int, System.Tuple<TrackedCounters, TrackedCounters>> RangeMinScore { get; } = new Dictionary<int, System.Tuple<TrackedCounters, TrackedCounters>>();

		/// <summary>
		/// Records a milestone as an analytics event of that name with the event's parameters.
		/// </summary>
		public void RecordMilestoneByEvent(string milestone, ParameterEvent parameterEvent)
		{
			if (DDNA.Instance != null)
				DDNA.Instance.RecordEvent(new GameEvent(milestone).AddParams(parameterEvent.Parameters));
		}

		/// <summary>
		/// The running player's heroes' levels by hero id.
		/// </summary>
		public Dictionary<string, object> GetHeroStatsForAge()
		{
			Dictionary<string, object> stats = new Dictionary<string, object>();
			if (PlayerProfileComponent.Instance != null)
			{
				foreach (HeroDef hero in PlayerProfileComponent.Instance.Heroes)
					stats[hero.HeroID] = hero.Level;
			}
			return stats;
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
