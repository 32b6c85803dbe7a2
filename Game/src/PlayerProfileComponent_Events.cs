using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.DeltaDNA;
using Ixtarex.OnlinePlatform;
using static Game.PlayerProfileComponent;
using SpendingCurrency = Game.TimeLimitedEventCurrencyEvent.EventCurrency;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		#region Async Played
		
		public partial class AsyncPlayedEventArgs : EventArgs
		{
			public bool IsRevenge { get; private set; }

			public AsyncPlayedEventArgs(int action, Game.Tracking.Result result, String fedId, String opponent, Int32 score, Boolean isRev)
            {
				IsRevenge = isRev;
            }
			
			public AsyncPlayedEventArgs(int action, String opponent, String fedId, Int32 score, Boolean isRev, List<int> team)
			{
				IsRevenge = isRev;
			}
		}
		
		#endregion

		#region Coop
		#region Coop Task Availability
		
		public class CoopChampionInfo
		{
			public Dictionary<int, CoopChampionAvailability> DifficultyAvailability;

			public CoopChampionInfo()
			{
				DifficultyAvailability = new Dictionary<int, CoopChampionAvailability>();
			}
			
			/// <summary>
			/// Creates one entry each for the first three difficulties (Normal, Hard, Hell), all
			/// sharing the same reset time.
			/// The parameterless constructor leaves the dictionary empty.
			/// </summary>
			public CoopChampionInfo(DateTime resetTime) : this()
			{
				DifficultyAvailability[(int)Difficulty.Normal] = new CoopChampionAvailability() { ResetTime = resetTime };
				DifficultyAvailability[(int)Difficulty.Hard] = new CoopChampionAvailability() { ResetTime = resetTime };
				DifficultyAvailability[(int)Difficulty.Hell] = new CoopChampionAvailability() { ResetTime = resetTime };
			}
			
			/// <summary>
			/// Affects only the difficulties present in the dictionary, and an empty one changes
			/// nothing. Each entry has its use count raised by one and the same next-use time.
			/// </summary>
			public void LockAllDifficulties(DateTime time)
			{
				foreach (var difficultyAvailability in DifficultyAvailability.Values)
				{
					difficultyAvailability.UseCount++;
					difficultyAvailability.NextPossibleUse = time;
				}
			}
		}
		
		public class CoopChampionAvailability
		{
			private int UseCnt;
			private DateTime TimeIsUsed;
			private DateTime ResetTm;

			public int UseCount
			{
				get { return UseCnt; }
				set { UseCnt=value; }
			}

			public DateTime NextPossibleUse
			{
				get { return TimeIsUsed; }
				set { TimeIsUsed=value; }
			}

			public DateTime ResetTime
			{
				get { return ResetTm; }
				set { ResetTm=value; }
			}
		}
		
		#endregion

		#region Coop Match report
		
		public class CoopPlayerReport
		{
			private string heroId;
			private int heroStar;
			private int deaths;
			private int revives;
			private int heroLevel;

			public string HeroId
			{
				get { return heroId; }
				set { heroId=value; }
			}

			public int HeroStar
			{
				get { return heroStar; }
				set { heroStar=value; }
			}

			public int HeroLevel
			{
				set { this.heroLevel=value; }
			}

			public int Deaths
			{
				get { return deaths; }
				set { deaths=value; }
			}

			public int Revives
			{
				get { return revives; }
				set { revives=value; }
			}
		}
		
		#endregion

		#region Coop Match results

		public class CoopMatchResultEventArgs : EventArgs
		{
			private Difficulty difficulty;
			private string eventId;
			private List<LevelRewardData> rewards;
			private List<LevelRewardData> coopCurrenciesReceived;
			private Dictionary<string, CoopPlayerReport> matchReport;

			public Difficulty Difficulty
			{
				get { return difficulty; }
				set { difficulty=value; }
			}

			public string EventId
			{
				get { return eventId; }
				set { eventId=value; }
			}

			public List<LevelRewardData> Rewards
			{
				get { return rewards; }
				set { rewards=value; }
			}

			public List<LevelRewardData> CoopCurrenciesReceived
			{
				get { return coopCurrenciesReceived; }
				set { coopCurrenciesReceived=value; }
			}

			public Dictionary<string, CoopPlayerReport> MatchReport
			{
				get { return matchReport; }
				set { matchReport=value; }
			}
		}

		#endregion

		#endregion

		#region Coop event data

		public class CoopEventDataState
		{
			public string Id;
			public int Score;
		}

		#endregion

		#region Loadout

		public class Loadout
		{
			private List<int> teamIds;
			private string friendFedId;
			private int leaderTraitIdx;

			public List<int> TeamIds
			{
				get { return this.teamIds; }
				set { this.teamIds = value; }
			}

			/// <summary>
			/// The unique ids of the team's champions.
			/// </summary>
			public List<int> GetTeamChampionList()
			{
				return teamIds;
			}

			public string FriendFedId
			{
				get { return friendFedId; }
				set { friendFedId = value; }
			}

			public int LeaderTraitIdx
			{
				get { return leaderTraitIdx; }
				set { leaderTraitIdx = value; }
			}

			/// <summary>
			/// The team's leader (its hero at LeaderTraitIdx); 0 when it has none.
			/// </summary>
			public int ChampionId
			{
				get { return teamIds != null && leaderTraitIdx >= 0 && leaderTraitIdx < teamIds.Count ? teamIds[leaderTraitIdx] : 0; }
			}

			/// <summary>
			/// The team's other heroes, in its order; set, they take their place after the leader
			/// (who then stands first).
			/// </summary>
			public int[] Fodders
			{
				get { return teamIds == null ? new int[0] : teamIds.Where((id, index) => index != leaderTraitIdx).ToArray(); }
				set
				{
					int leader = ChampionId;
					teamIds = new List<int>();
					if (leader != 0)
						teamIds.Add(leader);
					teamIds.AddRange(value);
					leaderTraitIdx = leader != 0 ? 0 : -1;
				}
			}
		}
		
		#endregion

		#region New Gear sets
		
		public class NewGearSetEventArgs : EventArgs
		{
			public List<GearSetEffect> GearSetList;

			public NewGearSetEventArgs(List<GearSetEffect> list)
			{
				GearSetList = list;
			}
		}
		
		#endregion

		#region Milestone reached by player
		
		public class MilestoneEventArgs : EventArgs
		{
			private string eventId;

			public MilestoneEventArgs(string eventId)
			{
				EventId = eventId;
			}

			public string EventId
			{
				set { this.eventId=value; }
			}
		}
		
		#endregion

		#region Currency limits
		
		public class CurrencyLimit
		{
			private DateTime timestamp;
			private int acquiredAmount;

			public DateTime Timestamp
			{
				set { this.timestamp=value; }
			}

			public int AcquiredAmount
			{
				get { return acquiredAmount; }
				set { acquiredAmount=value; }
			}
		}
		
		#endregion

		#region Energy

		public class EnergyData
		{
			private int lastUpdatedAmount;
			private DateTime lastUpdate;

			[TemplateIgnore(false)]
			[Newtonsoft.Json.JsonProperty]
			public int LastUpdatedAmount
			{
				get { return lastUpdatedAmount; }
				private set { lastUpdatedAmount = value; }
			}

			[TemplateIgnore(false)]
			[Newtonsoft.Json.JsonProperty]
			public DateTime LastUpdate
			{
				get { return lastUpdate; }
				private set { lastUpdate = value; }
			}
			
			
			/// <summary> Template-override constructor</summary>
			public EnergyData()
			{}
			public EnergyData(int amount, DateTime lastUpdate)
			{
				LastUpdatedAmount = amount;
				LastUpdate = lastUpdate;
			}
			
			
			internal void Set(int newAmount, DateTime lastUpdate)
			{
				LastUpdatedAmount = newAmount;
				LastUpdate = lastUpdate;
			}
			
			/// <summary>
			/// Converts elapsed time into whole refills and moves LastUpdate forward by exactly
			/// those refills, so partial progress toward the next one is kept. With a 300 s
			/// interval and 750 s elapsed, 2 energy is added, LastUpdate moves 600 s, and the
			/// remaining 150 s still count toward the next point.
			/// </summary>
			internal void Refresh(int maxAmount, float refillInterval, DateTime time)
			{
				double secondsSinceLastRefresh = (time - this.LastUpdate).TotalSeconds;
				// The cast truncates toward zero. A time earlier than LastUpdate gives zero or a
				// negative count, so the amount and clock are left unchanged.
				int energyRefilled = (int)(secondsSinceLastRefresh / refillInterval);
				if (energyRefilled > 0)
				{
					this.LastUpdatedAmount += energyRefilled;
					// The clamp runs only when at least one refill is due. An amount already above
					// maxAmount is then lowered to maxAmount.
					if (this.LastUpdatedAmount > maxAmount)
						this.LastUpdatedAmount = maxAmount;
	
					// The clock still advances by the full refill count even when the cap absorbed
					// some of it, so refills lost to the cap are not granted later.
					this.LastUpdate += TimeSpan.FromSeconds(energyRefilled * refillInterval);
				}
			}
		}
		
		#endregion

		#region Point Action Event
		private class EventDurationInfo
		{
			public DateTime InitialDate;
			public int DurationMinutes;
			public int MaintenanceDurationMinutes;
			public int RegisterDurationMinutes;
			public int Index;

			/// <summary>
			/// Total span in minutes across registration, run and maintenance. For example, 60 +
			/// 1440 + 30 gives 1530.
			/// </summary>
			public Int32 TotalEventTime
			{
				get
				{
					return RegisterDurationMinutes + DurationMinutes + MaintenanceDurationMinutes;
				}
			}
		}
		
		public class EventStatusResponse : UserInterfaceRequestResponse
		{
			private EventStatus eventStatus;

			public EventStatus EventStatus
			{
				get { return eventStatus; }
				set { eventStatus=value; }
			}
		}

		public class SpendingEventData
		{
			public string Title;
			public string Text;
			public string PointActionLabel;
			public string PointActionDesc;
			public string SpendingCurrency;
			public string Image;
			public string LeaderboardRewardMessageTitle;
            public string LeaderboardRewardMessageSubitle;
            public string LeaderboardRewardMessageDesc;
            public TimeSpan LeaderboardResetTimeSpan;

			public List<Milestone> Milestones;

			private string semId;
			private int semRevision;

			public string SEMId
			{
				get { return semId; }
				set { semId = value; }
			}

			public int SEMRevision
			{
				get { return semRevision; }
				set { semRevision = value; }
			}

			public class Milestone
			{
				public int Objective;
				public bool Showcased;
				public List<Reward> Rewards;
			}

			public class PointActionInfo
			{
				public PointActions Action;
				public string ExtraInfo;
				public string Loc;
				public int Points;
				public int Per;
				public int DailyLimit;
				public int EventLimit;
			}

			public List<PointActionInfo> PointActionData;
			public bool DisplayScore;
			public int RewardExpiration;
			public int Recurrence;
			/// <summary>
			/// A single-run event has Recurrence 1, and only values above 1 count as recurring.
			/// </summary>
			public bool IsRecurring => Recurrence > 1;
		}
		
		public class SpendingEventDataState
		{
			public int Version;
			public bool Expired;

			public string Id;
			public string CurrencyId;
			public int Amount;

			public List<int> PostedLeaderboardIndexes;
			public int LeaderboardResetIndex;
			public int AmountAtLeaderboardReset;

			/// <summary>
			/// The server's event id, when it differs from Id; the milestone rewards won and not
			/// yet claimed; the current tier, the milestones and the tasks completed in it.
			/// </summary>
			public string eventId;
			public List<string> unclaimedMilestoneRewards;
			public int currentTier;
			public int currentTierMilestonesCompleted;
			public List<string> currentTierCompletedTasks;

			public class Action
			{
				public int Per;
				public int DailyCount;
				public DateTime LastAction;
				public int EventCount;
			}

			public Dictionary<String, Action> Actions;

			public class Milestone
			{
				public bool Completed;
				public bool Displayed;
				public bool Claimed;
				public int Recurrence;
				public int ClaimedRecurrence;
			}

			public List<Milestone> Milestones;

			public int LastLeaderboardPostScore;

			/// <summary>
			/// Replaces any earlier milestone states with fresh ones, one per milestone and in the
			/// same order. All Completed, Displayed and Claimed flags start false. Each milestone's
			/// Recurrence is its reward count, so every milestone must have a non-null Rewards
			/// list.
			/// </summary>
			public void Set(string id, string currencyId, List<SpendingEventData.Milestone> milestones)
			{
				Id = id;
				CurrencyId = currencyId;

				Milestones = new List<Milestone>();
				foreach(var milestone in milestones)
					Milestones
						.Add(new Milestone {
							Recurrence = milestone.Rewards.Count
						});
			}

			/// <summary>
			/// How many milestones the player has been shown.
			/// </summary>
			public int DisplayedCount => Milestones == null ? 0 : Milestones.Count(m => m.Displayed);

			/// <summary>
			/// Marks every milestone as displayed (the event is shown for the last time).
			/// </summary>
			public void SetDisplayed()
			{
				Milestones?.ForEach(m => m.Displayed = true);
			}

			/// <summary>
			/// A recurring event shows its next milestone: the first one not displayed yet is marked.
			/// </summary>
			public void MarkDisplayedForNextInterval()
			{
				Milestone next = Milestones?.FirstOrDefault(m => !m.Displayed);
				if (next != null)
					next.Displayed = true;
			}

			/// <summary>
			/// The event's progress starts over: no amount, no milestone completed, shown or claimed.
			/// </summary>
			public void Reset()
			{
				Amount = 0;
				currentTier = 0;
				currentTierMilestonesCompleted = 0;
				unclaimedMilestoneRewards?.Clear();
				currentTierCompletedTasks?.Clear();
				Milestones?.ForEach(m => { m.Completed = false; m.Displayed = false; m.Claimed = false; m.ClaimedRecurrence = 0; });
			}

			public void DebugLog()
			{
				Ixtarex.Log.Info($"Spending event {Id} ({eventId}): {CurrencyId} {Amount}, tier {currentTier}, milestones completed {currentTierMilestonesCompleted}, shown {DisplayedCount}, unclaimed {(unclaimedMilestoneRewards == null ? 0 : unclaimedMilestoneRewards.Count)}");
			}
		}

		public class RankedRewards
		{
			public int[] RankInterval;
			public List<LevelRewardData> Rewards;
		}

		/// <summary>
		/// One league of a currency event: the share of the event's rewards it gets
		/// (ten-thousandths) and its own rewards.
		/// </summary>
		public class LeagueData
		{
			public int rewardRatio;
			public List<LevelRewardData> rewards;
		}

	}

		public class SpendingEventInfo
		{
			public string Id;
			public string Title;
			public string Text;
			public string PointActionLabel;
			public string PointActionDesc;
			public string Currency;
			public int Amount;
			public DateTime StartDate;
			public DateTime EndDate;
			public string Image;

			//Milestones
			public class Milestone
			{
				public int Objective;
				public bool Showcased;
				public List<LevelRewardData> Rewards;
				public bool Displayed;
				public bool Claimed;
			}

			public class PointActionInfo
			{
				public PointActions Action;
				public string Loc;
				public int Points;
				public int Per;
				public int DailyLimit;
				public int EventLimit;
			}

			public List<Milestone> Milestones;

			//PointAction
			public List<PointActionInfo> PointActionData;

			//Leaderboard
			public List<RankedRewards> LeaderboardRewards;
			public string LeaderboardId;
			public DateTime LeaderboardReset;
			public bool IsLeaderboardResettable;

			public bool DisplayScore;

			//Recurring
			public int Recurrence;
			public int Recurrences;
			/// <summary>
			/// Recurrences is the total, so only an event with more than one recurrence counts as
			/// recurring. Recurrence is the current index.
			/// </summary>
			public bool IsRecurring => Recurrences > 1;
			public bool IsPointActionEvent => PointActionData != null && PointActionData.Count > 0;
			public bool HasLeaderboardRewards => LeaderboardRewards != null && LeaderboardRewards.Count > 0;
			public int CurrentRecurrence => Recurrence;
			public int TotalRecurrences => Recurrences;
			/// <summary>
			/// Indexes Milestones by the current recurrence, so Recurrence must stay within 0 to
			/// Milestones.Count - 1.
			/// </summary>
			public int RecurrenceObjective => Milestones[CurrentRecurrence].Objective;
			public int RecurrenceAmount => Amount;

			public bool CanClaim;

			/// <summary>
			/// The event's leagues by id.
			/// </summary>
			public Dictionary<string, LeagueData> leagueData;

			/// <summary>
			/// The profile whose spending events this runs (none for an event's own info).
			/// </summary>
			private PlayerProfileComponent profile;
			private List<EventData> bingoEvents = new List<EventData>();

			public SpendingEventInfo()
			{
			}

			public SpendingEventInfo(PlayerProfileComponent profile)
			{
				this.profile = profile;
			}

			/// <summary>
			/// The local player's spending events.
			/// </summary>
			public static SpendingEventInfo Instance => PlayerProfileComponent.Instance?.SpendingEventInfo;

			/// <summary>
			/// A running event as the spending events see it: its id, kind, schedule and the rewards it
			/// gives (milestone rewards for a spending event; grid, row, column and task rewards for a bingo).
			/// </summary>
			public class EventData
			{
				public enum EventType { Spending, Bingo, Ritual }

				public class RewardLines
				{
					public List<List<Reward>> Rewards;
				}

				public class TaskRewards
				{
					public int TaskRowCount;
					public int TaskColumnCount;
				}

				public string Id;
				public EventType Type;
				public DateTime StartTime;
				public DateTime EndTime;
				public List<SpendingEventData.Milestone> RewardDataList;
				public List<Reward> GridRewardData;
				public RewardLines RowRewardData;
				public RewardLines ColumnRewardData;
				public TaskRewards TaskRewardData;
			}

			/// <summary>
			/// The running spending and ritual events, then the bingo events added.
			/// </summary>
			public IEnumerable<EventData> Events
			{
				get
				{
					foreach (GameTimeLimitedEvent running in profile.RunningGameEvents)
					{
						TimeLimitedSpendingEvent spending = running as TimeLimitedSpendingEvent;
						if (spending != null)
							yield return new EventData { Id = running.Id, Type = EventData.EventType.Spending, StartTime = running.StartDate, EndTime = running.EndDate, RewardDataList = spending.Data?.Milestones };
						else if (running is TimeLimitedRitualEvent)
							yield return new EventData { Id = running.Id, Type = EventData.EventType.Ritual, StartTime = running.StartDate, EndTime = running.EndDate };
					}
					foreach (EventData bingo in bingoEvents)
						yield return bingo;
				}
			}

			/// <summary>
			/// The last spending or bingo event whose schedule runs now, or null.
			/// </summary>
			public EventData LastActiveSpendingEvent
			{
				get
				{
					DateTime now = GameApplication.Instance.ServerTime;
					return Events.LastOrDefault(e => e.Type != EventData.EventType.Ritual && now >= e.StartTime && now <= e.EndTime);
				}
			}

			public IEnumerable<EventData> EventsWithType(EventData.EventType type)
			{
				return Events.Where(e => e.Type == type);
			}

			/// <summary>
			/// The spending event of that id that the player can be shown and claim rewards of: its state
			/// on the profile and its running event; null when either is gone.
			/// </summary>
			public ClaimableEvent GetClaimableEvent(string id)
			{
				SpendingEventDataState state = profile.GetSpendingEvent(id);
				GameTimeLimitedEvent running = profile.GetEvent(id);
				return state == null || running == null ? null : new ClaimableEvent(state, running);
			}

			/// <summary>
			/// Something happened that the spending events count (and show the player): the trigger's
			/// progress goes to the running events.
			/// </summary>
			public void SetDisplayTrigger(SpendingEventTrigger trigger)
			{
				trigger.Apply(profile);
			}

			/// <summary>
			/// The events' progress starts over.
			/// </summary>
			public void ResetTrigger()
			{
				profile.SpendingEventStates?.ForEach(state => state.Reset());
			}

			public void DebugLog()
			{
				profile.SpendingEventStates?.ForEach(state => state.DebugLog());
			}

			/// <summary>
			/// The milestones the event's amount reaches are completed and their rewards not claimed yet
			/// are given.
			/// </summary>
			public void ClaimMilestoneRewards(string eventId, Action<ClaimedSpendingEventMilestoneRewards> callback)
			{
				profile.ClaimSpendingEventMilestoneRewards(eventId, callback);
			}

			/// <summary>
			/// The bingo event of that id: its state on the profile (a new one replaces an earlier one) and
			/// its rewards.
			/// </summary>
			public void AddBingoEventDataState(string id, BingoEventData data, DateTime startDate, DateTime endDate)
			{
				if (profile.BingoEventStates == null)
					profile.BingoEventStates = new List<BingoEventDataState>();
				profile.BingoEventStates.RemoveAll(state => state.Id == id);
				profile.BingoEventStates.Add(new BingoEventDataState(id, data, startDate, endDate));
				bingoEvents.RemoveAll(e => e.Id == id);
				bingoEvents.Add(new EventData
				{
					Id = id, Type = EventData.EventType.Bingo, StartTime = startDate, EndTime = endDate, GridRewardData = data.GridRewards,
					RowRewardData = data.RowRewards == null ? null : new EventData.RewardLines { Rewards = data.RowRewards },
					ColumnRewardData = data.ColumnRewards == null ? null : new EventData.RewardLines { Rewards = data.ColumnRewards },
					TaskRewardData = data.Tasks == null || data.Tasks.Count == 0 ? null : new EventData.TaskRewards { TaskRowCount = data.Tasks.Count, TaskColumnCount = data.Tasks[0].Count },
				});
			}

			public void ClaimBingoRowReward(string eventId, int row, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
			{
				profile.TryClaimSpendingEventMilestoneAsync(eventId, row, null, null, System.Threading.CancellationToken.None, callback ?? (rewards => { }));
			}

			public void ClaimBingoColumnReward(string eventId, int column, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
			{
				profile.TryClaimSpendingEventMilestoneAsync(eventId, null, column, null, System.Threading.CancellationToken.None, callback ?? (rewards => { }));
			}

			public void ClaimBingoGridReward(string eventId, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
			{
				profile.TryClaimSpendingEventMilestoneAsync(eventId, null, null, null, System.Threading.CancellationToken.None, callback ?? (rewards => { }));
			}

			public void ClaimBingoTaskReward(string eventId, string taskId, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
			{
				profile.TryClaimSpendingEventMilestoneAsync(eventId, null, null, taskId, System.Threading.CancellationToken.None, callback ?? (rewards => { }));
			}

			/// <summary>
			/// The event currencies of the running events, by id.
			/// </summary>
			public TypedObjectView<SpendingCurrency> CurrenciesById
			{
				get { return new TypedObjectView<SpendingCurrency>(profile.RunningGameEvents.OfType<TimeLimitedEventCurrencyEvent>().Where(e => e.EventCurrencies != null).SelectMany(e => e.EventCurrencies), c => c.Id); }
			}

			/// <summary>
			/// Those of the local player's event currencies that have a daily cap: the total the player
			/// received of each is renewed (back to none) each day.
			/// </summary>
			public static TypedObjectView<SpendingCurrency> EventCurrenciesWithRenewalTime
			{
				get { return new TypedObjectView<SpendingCurrency>(Instance.CurrenciesById.Where(c => c.DailyCap > 0), c => c.Id); }
			}

			/// <summary>
			/// The count goes to its renewal now: back to none, renewed again at the next server day.
			/// </summary>
			public void SkipEventCurrencyRenewal(ProfileSequence sequence)
			{
				sequence.CurrentValue = 0;
				sequence.RenewalTime = GameApplication.Instance.ServerTime.Date.AddDays(1);
			}

			/// <summary>
			/// The player's balances of the running event's currencies go back to none.
			/// </summary>
			public void ClearEventCurrencies(string id)
			{
				foreach (SpendingCurrency currency in profile.RunningGameEvents.OfType<TimeLimitedEventCurrencyEvent>().Where(e => e.Id == id && e.EventCurrencies != null).SelectMany(e => e.EventCurrencies).ToList())
					ClearEventCurrency(currency.Id);
			}

			/// <summary>
			/// The player gets a balance of that event currency (none yet) unless there is one.
			/// </summary>
			public void InitEventCurrency(string id)
			{
				profile.UpdateCurrencies(id, 0);
			}

			/// <summary>
			/// The player's balance of that event currency goes back to none.
			/// </summary>
			public void ClearEventCurrency(string id)
			{
				profile.UpdateCurrencies(id, -profile.GetCurrencyAmount(id));
			}
		}

	public partial class PlayerProfileComponent
	{
		#endregion

		#region Bingo event

		public class BingoEventDataState
		{
			public int Version;
			public bool Expired;

			public string Id;
			public string Title;
			/// <summary>
			/// The event's round; a state made again for the event's next round counts one more.
			/// </summary>
			public int Iteration;

			public DateTime StartDate;
			public DateTime EndDate;

			public int RowCount => Tasks.Count;
			/// <summary>
			/// Reads the first row, so Tasks must hold at least one row. Column width is taken from
			/// that row alone.
			/// </summary>
			public int ColumnCount => Tasks[0].Count;

			public class Task
			{
				public string TaskId;
				/// <summary>
				/// The amount the task asks for (its BingoTask's Amount).
				/// </summary>
				public uint Target;
				public bool Completed;
				public bool Displayed;
				public bool Claimed;
			}

			public List<List<Task>> Tasks;
			/// <summary>
			/// Each cell's rewards (its BingoTask's TaskRewards), row by row as Tasks.
			/// </summary>
			public List<List<BingoEventRewardState>> Rewards;
			public List<bool> RowRewardClaimed;
			public List<bool> ColumnRewardClaimed;
			public bool GridRewardClaimed;

			public List<bool> RowRewardDisplayed;
			public List<bool> ColumnRewardDisplayed;
			public bool GridRewardDisplayed;

			/// <summary>
			/// Leaves every list null. Tasks must be set before RowCount, ColumnCount or
			/// SetDisplayed are used.
			/// </summary>
			public BingoEventDataState() {}

			/// <summary>
			/// Builds the task grid from GenerateRows, then one claimed and one displayed flag per
			/// row and per column, all false. Flag lists are sized from RowCount and ColumnCount,
			/// so the grid must be filled first.
			/// </summary>
			public BingoEventDataState(string id, BingoEventData data, DateTime startDate, DateTime endDate) {
				StartDate = startDate;
				EndDate = endDate;

				Id = id;
				Title = data.Title;
				Tasks = new List<List<Task>>();
				foreach (var row in data.GenerateRows()) {
					var rowTaskList = new List<Task>();
					foreach (var column in row) {
						rowTaskList.Add(new Task { TaskId = column });
					}
					Tasks.Add(rowTaskList);
				}
				Rewards = new List<List<BingoEventRewardState>>();
				for (int i = 0; i < RowCount; i++) {
					var rowRewardList = new List<BingoEventRewardState>();
					for (int j = 0; j < Tasks[i].Count; j++) {
						BingoEventData.BingoTask task = data.Tasks[i][j];
						Tasks[i][j].Target = (uint)task.Amount;
						rowRewardList.Add(new BingoEventRewardState { Rewards = (task.TaskRewards ?? new List<Ixtarex.OnlinePlatform.Reward>()).ConvertAll(reward => (LevelRewardData)new CurrencyReward(reward.Item, reward.Quantity, default(TrackingSource), true)) });
					}
					Rewards.Add(rowRewardList);
				}
				RowRewardClaimed = new List<bool>();
				ColumnRewardClaimed = new List<bool>();
				RowRewardDisplayed = new List<bool>();
				ColumnRewardDisplayed = new List<bool>();

				for (int i = 0; i < RowCount; i++) {
					RowRewardClaimed.Add(false);
				}
				for (int i = 0; i < ColumnCount; i++) {
					ColumnRewardClaimed.Add(false);
				}
				for (int i = 0; i < RowCount; i++) {
					RowRewardDisplayed.Add(false);
				}
				for (int i = 0; i < ColumnCount; i++) {
					ColumnRewardDisplayed.Add(false);
				}
				GridRewardClaimed = false;
				GridRewardDisplayed = false;
			}

			/// <summary>
			/// Marks every task and every row, column and grid reward as displayed. Claimed and
			/// Completed flags are not touched.
			/// </summary>
			public void SetDisplayed()
			{
				foreach (var row in Tasks)
				{
					foreach (var task in row)
					{
						task.Displayed = true;
					}
				}
				for (int i = 0; i < RowRewardDisplayed.Count; i++)
				{
					RowRewardDisplayed[i] = true;
				}
				for (int i = 0; i < ColumnRewardDisplayed.Count; i++)
				{
					ColumnRewardDisplayed[i] = true;
				}
				GridRewardDisplayed = true;
			}
		}
		
		public class BingoEventRewardState
		{
			public List<LevelRewardData> Rewards;
			public bool Completed;
			public bool Claimed;
			/// <summary>
			/// Null until the cell's rewards are given: true when they went to the inbox, false
			/// when given straight.
			/// </summary>
			public bool? RewardMailed;
		}
		#endregion
		#region Tracking of Re-Roll Stats Ability

		public class ClientTrackingReRollStatcAcceptedArgs : EventArgs
		{
			private string fedId;
			private bool accepted;

			public string FedID
			{
				set { this.fedId = value; }
			}

			public bool Accepted
			{
				get { return accepted; }
				set { accepted = value; }
			}
		}
		
		#endregion
		#region Hero Voting

		public class VoteResult : UserInterfaceRequestResponse
		{
			private string heroId;
			private HeroVote heroVote;

			public string HeroId
			{
				get { return heroId; }
				set { heroId=value; }
			}

			public HeroVote HeroVote
			{
				get { return heroVote; }
				set { heroVote=value; }
			}

			/// <summary>
			/// The hero's vote counts after this vote.
			/// </summary>
			public int updatedUpvotes;
			public int updatedDownvotes;

			/// <summary>
			/// A new result that tells a taken / a failed vote.
			/// </summary>
			public static VoteResult Success => new VoteResult { Status = RequestStatus.Success };
			public static VoteResult Failure => new VoteResult { Status = RequestStatus.Failure };
		}

		public class RefreshHeroesVoteResult : UserInterfaceRequestResponse
		{
			private Dictionary<string, HeroVotes> heroVotes;

			public Dictionary<string, HeroVotes> HeroVotes
			{
				get { return heroVotes; }
				set { this.heroVotes=value; }
			}

			/// <summary>
			/// A new result that tells a done / a failed refresh.
			/// </summary>
			public static RefreshHeroesVoteResult Success => new RefreshHeroesVoteResult { Status = RequestStatus.Success };
			public static RefreshHeroesVoteResult Failed => new RefreshHeroesVoteResult { Status = RequestStatus.Failure };
		}
		
		#endregion
		#region Lending System

		public class ChampionLendingResponse : UserInterfaceRequestResponse
		{
			private HeroDef championLending;

			public HeroDef ChampionLending
			{
				get { return championLending; }
				set { championLending=value; }
			}
		}
		
		#endregion
		#region MOBA Rewards

		public class MobaRewardEventArgs : EventArgs
		{
			public readonly MOBADataComponent.MobaRewardData RewardData;
			public readonly bool IsWin;
			public readonly int EloModification;
			public readonly bool NoRewards;
			public readonly bool WasInactive;

			public MobaRewardEventArgs(MOBADataComponent.MobaRewardData data, bool isWin, int eloModification, bool noRewards, bool wasInactive)
			{
				RewardData			= data;
				IsWin				= isWin;
				EloModification		= eloModification;
				NoRewards			= noRewards;
				WasInactive			= wasInactive;
			}
		}

		#endregion
		#region MOBA Replays

		public class MultiplayerSetReplayInfoEventArgs : EventArgs
		{
			public readonly string ReplayId;
			public readonly GameMode Mode;
			public readonly Difficulty ReplayDifficulty;

			public MultiplayerSetReplayInfoEventArgs(string replayId, GameMode mode, Difficulty difficulty)
			{
				ReplayId = replayId;
				Mode = mode;
				ReplayDifficulty = difficulty;
			}
		}

		#endregion
		#region Cascade/in-app-purchase sales

		public class CascadeItem
		{
			public DateTime EndDate;
			public int Index;
		}
		#endregion
		#region Send/receive gifts between friends

		public class FriendGift
		{
			public string credential;
			public DateTime dateTime;

			public FriendGift() {}
			public FriendGift(Credential _credential, DateTime _dateTime)
			{
				credential = _credential.ToString();
				dateTime = _dateTime;
			}
		}

		public class ShopBuyResponse
		{
			public ShopItem.BuyResult Result;
			public List<LevelRewardData> Rewards;
		}
		#endregion
		#region Deferred Recruit Achievements
		public class DeferredRecruitAchievement
		{
			public string Achievment;
			public bool Sent;
			public Dictionary<string, string> ExtraData;
		}
		#endregion
		#region Gacha system

		public class GachaResult
		{
			private GachaStatus status;
			private List<LevelRewardData> rewards;
			
			public GachaStatus Status
			{
				get { return status; }
				set { status=value; }
			}

			/// <summary>
			/// Returns the first reward, or null when the list is empty. Rewards must have been
			/// assigned before this is read.
			/// </summary>
			public LevelRewardData Reward
			{
				get
				{
					if (rewards.Count > 0)
					{
						return rewards[0];
					}

					return null;
				}
			}

			public List<LevelRewardData> Rewards
			{
				get { return rewards; }
				set { rewards=value; }
			}
		}

		private class GachaLastResults
		{
			private DateTime expiration;
			private List<String> lastResults;
			private Dictionary<string, int> resultCount;

			[TemplateIgnore(false)]
			internal DateTime Expiration
			{
				set { expiration = value; }
			}

			[TemplateIgnore(false)]
			internal List<String> LastResults
			{
				set { lastResults = value; }
			}

			[TemplateIgnore(false)]
			internal Dictionary<String, int> LastResultCounts
			{
				set { resultCount = value; }
			}

			/// <summary>
			/// The server's x and y of these results, handed on with them to the gacha.
			/// </summary>
			internal int x;
			internal int y;
			
			/// <summary>
			/// Keeps a rolling window of the last 5 ids, with a per-id tally in resultCount.
			/// LastResults and LastResultCounts must both be assigned first. With [a,b,c,d,e] in
			/// the window, adding f lowers a's tally by one, drops a, then appends f.
			/// </summary>
			internal void Add(string id)
			{
				if (lastResults.Count == 5)
				{
					// The oldest entry is evicted before the append, so the window never exceeds
					// 5. A tally can fall to zero, and its key stays in the dictionary.
					resultCount[lastResults[0]] = resultCount[lastResults[0]] - 1;
					lastResults.RemoveAt(0);
				}

				// A repeated id increments its existing tally. Ids appearing several times in the
				// window are counted once per occurrence.
				if (resultCount.ContainsKey(id))
					resultCount[id] = resultCount[id] + 1;
				else
					resultCount.Add(id, 1);

				lastResults.Add(id);
			}
		}
		#endregion
	}
}
