/*
 * Extends the player profile with spending and bingo event upkeep, daily caps on event currencies,
 * hero collection and voting, outfits, the legal profile, champion lending, local profile files
 * and the end of a MOBA match. Hero state is spread over three maps: AcquireHero and UnsummonHero
 * edit HeroCollection and HeroVotes and call Unvote, and UpdateHeroOption and SetHeroProperties
 * derive the representative and lending instances from them. A match ends through EndMobaMatch,
 * which picks the reward with GetReward, caps it with CheckForMOBACurrencyLimit and hands it to
 * ApplyMobaMatchResult. ApplyMobaMatchResult then clears the pending reward on the server, grants
 * the loot, refreshes spending milestones, updates the win streak and moves the Elo score. The
 * local profile must first be loaded or created, since SaveLocalProfile writes nothing until
 * LocalProfileInitialized is set.
 */
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using System.Linq;
using System.Text;
using System.Reflection;
using SpendingCurrency = Game.TimeLimitedEventCurrencyEvent.EventCurrency;
using Mathf = Ixtarex.Engine.Math;

namespace Game{
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess {	
		/// <summary>
		/// Records that one display step of a spending event was shown. The checks run in order. A
		/// missing event only logs. An event outside its time window, or an index that does not
		/// match, logs and marks the event displayed. The final reward index marks it displayed. A
		/// recurring event otherwise moves on to its next interval. A non-final step of a
		/// non-recurring event changes nothing.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Self, RemoteAttribute.Permission.Server)]
		public void SetSpendingEventDisplayedServer (string id, int index, bool isRecurring) {
			ClaimableEvent ev = SpendingEventInfo.GetClaimableEvent(id);
			// Server time is used so that the window check follows the server's clock and not the
			// device's.
			System.DateTime now = GameApplication.Instance.ServerTime;

			if (ev == null) {
				Log.Error("Spending event doesn't exist anymore");
				// error id does not exist anymore
				return;
			}

			// Both bounds are inclusive: a time equal to StartTime or EndTime still counts as
			// inside the window.
			if (now < ev.StartTime || now > ev.EndTime) {
				// error - event not available anymore
				// log the error & still display
				Log.Error($"Event {ev.Id} is not available anymore");
				ev.Displayed = true;
				return;
			}
			// The index must equal the number of displays so far. For example, after two displays
			// only index 2 is accepted.
			if (index != ev.Displayed.Count) {
				// error - different display level to increase wrt actual display level
				// log the error & still display
				Log.Error("index != ev.Displayed.Count()");
				ev.Displayed = true;
				return;
			}

			// The last step is Rewards.Count - 1. With 4 rewards, index 3 ends the event for good.
			if (index == ev.Rewards.Count - 1) {
				// event is ending, mark it as displayed for the final time
				ev.Displayed = true;
			} else if (isRecurring){
				ev.MarkDisplayedForNextInterval();
			}
		}

		/// <summary>
		/// Logs the currency and amount of each spending event state. A null state list is treated
		/// as empty, so nothing is logged.
		/// </summary>
		[Debug("SpendingEvent")]
		public static void DebugGetAllSpendingEventScores(){
			List<SpendingEventDataState> generatedItems = PlayerProfileComponent.Instance.SpendingEventStates ?? new List<SpendingEventDataState>();

			foreach(var item in generatedItems){
				Ixtarex.Log.Info($"Excess Currency : {item.CurrencyId} : {item.Amount}");
			}
		}

		[Debug("SpendingEvent")]
		public static void DebugGetSpendingEventInfo(){
			SpendingEventInfo.Instance.DebugLog();;
		}

		/// <summary>
		/// Sets the display trigger as though the player had spent that quantity of the given
		/// currency.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Self, RemoteAttribute.Permission.Server)]
		public void DebugReachNextMilestoneRequest(string currency, int quantity) {
			SpendingEventInfo.SetDisplayTrigger(SpendingEventTrigger.SpendExcessCurrencies(currency, quantity));
		}

		/// <summary>
		/// Lists the currencies by position, asks for a position and a quantity (defaulting to 0
		/// and 1), then sends the request. A non-numeric entry makes int.Parse throw. A position
		/// past the list makes the array index throw.
		/// </summary>
		[Debug("SpendingEvent")]
		public static void DebugSpendingEventReachNextMilestone(){
			Ixtarex.Collections.TypedObjectView<SpendingCurrency> currencyInfo = SpendingEventInfo.Instance.CurrenciesById;

			// The array is sized to the view's count, so each position logged below is the
			// position the chosen index reads at the end.
			string[] currencyNames = new string[currencyInfo.Count()];

			int index = 0;
			foreach(var c in currencyInfo){
				Ixtarex.Log.Info($"{index} - {c.Id}");

				currencyNames[index] = c.Id;
				index++;
			}

			Wait.WaitWrapper wait = Wait.Input ("Choose The Quantity", ("Currency","0"), ("Quantity","1")
				);
			wait.YieldUntilDone();

			// A failed or dismissed input returns without sending any request.
			if (!wait.Success) {
				//	ERROR
				return;
			}

			PlayerProfileComponent playerProfileComponent = PlayerProfileComponent.Instance;
			// The typed number is a position in currencyNames, not a currency id. For example, "0"
			// picks the first currency listed.
			playerProfileComponent.DebugReachNextMilestoneRequest (currencyNames[int.Parse(wait.Data["Currency"])], int.Parse(wait.Data["Quantity"]));
		}

		/// <summary>
		/// Clears the spending event's display trigger, which undoes the milestone debug above.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Self, RemoteAttribute.Permission.Server)]
		public void DebugSpendingEventResetRequest(){
			PlayerProfileComponent.Instance.SpendingEventInfo.ResetTrigger ();
		}

		[Debug("SpendingEvent")]
		public static void DebugSpendingEventReset() {
			PlayerProfileComponent playerProfileComponent = PlayerProfileComponent.Instance;
			playerProfileComponent.DebugSpendingEventResetRequest ();
		}

		/// <summary>
		/// Offers one button for each reward of the last active spending event, then claims the one
		/// picked. A null event, or an event with no rewards at all, logs and returns before any
		/// prompt.
		/// </summary>
		[Debug("SpendingEvent")]
		public static void DebugClaimSpendingEventMilestoneRewards(){
			PlayerProfileComponent playerProfileComponent = PlayerProfileComponent.Instance;
			ClaimableType claimableType =  ClaimableType.None;
			string eventId;
			int rewardIndex;
			string rewardKey;

			//	Choose The Reward Type
			{
				SpendingEventInfo.EventData eventData = playerProfileComponent.SpendingEventInfo.LastActiveSpendingEvent;
				if (eventData == null){
					Ixtarex.Log.Error("No Active Events");
					return;
				}
				eventId = eventData.Id;

				List<string> buttonList = new List<string>();
				// The milestone button appears only for a non-empty reward list. An empty list
				// adds nothing.
				if (eventData.RewardDataList != null && eventData.RewardDataList.Count != 0){
					buttonList.Add (ClaimableType.Milestone.ToString ());
				}

				if (eventData.GridRewardData != null){
					buttonList.Add (ClaimableType.Grid.ToString ());
				}

				// Row and column buttons carry their index in parentheses, for example "Row(2)".
				// The parsing below relies on that format.
				if (eventData.RowRewardData != null) {
					for (int i = 0; i < eventData.RowRewardData.Rewards.Count; ++i) {
						buttonList.Add ($"{ClaimableType.Row}({i})");
					}
				}


				if (eventData.ColumnRewardData != null) {
					for (int i = 0; i < eventData.ColumnRewardData.Rewards.Count; ++i) {
						buttonList.Add ($"{ClaimableType.Column}({i})");
					}
				}

				// Task buttons carry a row and a column, for example "Task(1,0)". A 2 by 3 task
				// grid adds 6 buttons.
				if (eventData.TaskRewardData != null) {
					for (int i = 0; i < eventData.TaskRewardData.TaskRowCount; i++) {
						for (int j = 0; j < eventData.TaskRewardData.TaskColumnCount; j++) {
							buttonList.Add ($"{ClaimableType.Task}({i},{j})");
						}
					}
				}

				if (buttonList.Count == 0) {
					Ixtarex.Log.Error("Player's at max level");
					return;
				}

				Wait.WaitWrapper wait = Wait.Input ("Choose a Reward Type",
					buttonList.ToArray()
				);
				wait.YieldUntilDone();

				if (!wait.Success) {
					//	ERROR
					return;
				}

				string choice = wait.StringResult;

				// The name before '(' is parsed as the reward type. For "Row(2)": splitIndex is 3,
				// the name is "Row", and the key is Substring(4, 6 - 5) = "2". For "Task(1,0)" the
				// key is "1,0". For "Milestone" the key is "".
				var splitIndex = choice.IndexOf ('(');

				// A name that does not parse leaves claimableType as None, and the switch below
				// then claims nothing.
				if (Enum.TryParse(splitIndex == -1 ? choice : choice.Substring(0, splitIndex), out ClaimableType data)) {
					claimableType = data;
				}

				rewardKey = splitIndex != -1 ? choice.Substring (splitIndex + 1, choice.Length-(2 + splitIndex)) : "";
				// Task keys hold a comma, so they are not parsed as a number: rewardIndex stays 0
				// and the key goes to the task claim whole.
				rewardIndex = splitIndex != -1 && claimableType != ClaimableType.Task ? int.Parse(rewardKey) : 0;
			}

			//	Do Something With That Rewards Type
			{
				switch (claimableType){
				case ClaimableType.Milestone:
					SpendingEventInfo.Instance.ClaimMilestoneRewards (eventId, null);
					break;
				case ClaimableType.Row:
					SpendingEventInfo.Instance.ClaimBingoRowReward (eventId, rewardIndex);
					break;
				case ClaimableType.Column:
					SpendingEventInfo.Instance.ClaimBingoColumnReward (eventId, rewardIndex);
					break;
				case ClaimableType.Grid:
					SpendingEventInfo.Instance.ClaimBingoGridReward (eventId);
					break;
				case ClaimableType.Task:
					SpendingEventInfo.Instance.ClaimBingoTaskReward (eventId, rewardKey);
					break;
				}
			}
		}

		#region BingoEvent
		/// <summary>
		/// Adds the bingo event's state through the spending event info, which holds all event
		/// states.
		/// </summary>
		public void AddBingoEventDataState(string id, BingoEventData data, DateTime startDate, DateTime endDate) {
			SpendingEventInfo.AddBingoEventDataState(id, data, startDate, endDate);
		}

		/// <summary>
		/// The player's bingo event at that place of BingoEventStates; null past its end.
		/// </summary>
		public BingoEventDataState BingoEventatIndex(int index) {
			// Returns null when the list is null, when the index is negative or when the index is
			// past the end, so callers never index out of range here.
			return BingoEventStates != null && index >= 0 && index < BingoEventStates.Count ? BingoEventStates[index] : null;
		}

		/// <summary>
		/// The cell's rewards of the bingo event at that round are claimed, sent to the inbox.
		/// </summary>
		public void ClaimBingoEventReward(int iteration, int row, int column) {
			// Matches on the iteration only, so the first state of that round is used whatever its
			// id. With no match the call does nothing.
			BingoEventDataState state = BingoEventStates?.FirstOrDefault(s => s.Iteration == iteration);
			if (state == null)
				return;
			// Row and column must lie inside the state's grid, since they index the reward and
			// task grids directly.
			BingoEventRewardState reward = state.Rewards[row][column];
			// The reward is marked claimed and mailed, and the task in the same cell is marked
			// claimed, all in one step.
			reward.Claimed = true;
			reward.RewardMailed = true;
			state.Tasks[row][column].Claimed = true;
		}

		/// <summary>
		/// The player has seen the bingo event of that id at that round: all of it shows as displayed.
		/// </summary>
		public void SetBingoEventSeen(int id, int iteration) {
			// The id is compared as text, so 12 matches a state whose Id is "12". No match leaves
			// every state unchanged.
			BingoEventStates?.FirstOrDefault(s => s.Id == id.ToString() && s.Iteration == iteration)?.SetDisplayed();
		}

		/// <summary>
		/// The task of the bingo event at that round has made that progress: it is completed once the
		/// progress reaches its target.
		/// </summary>
		public void SetBingoEventTaskProgress(string eventId, int iteration, string taskId, uint progress) {
			// The task is searched across every row of the matching state, and the first one with
			// that taskId is used. Completed is recomputed on each call. With a target of 5,
			// progress 5 sets it true and a later progress of 4 sets it false again.
			BingoEventDataState state = BingoEventStates?.FirstOrDefault(s => s.Id == eventId && s.Iteration == iteration);
			BingoEventDataState.Task task = state?.Tasks.SelectMany(row => row).FirstOrDefault(t => t.TaskId == taskId);
			if (task != null)
				task.Completed = progress >= task.Target;
		}
		#endregion

		/// <summary>
		/// These four calls pass straight to the spending event info, which owns the claim logic.
		/// The callback is optional and defaults to null.
		/// </summary>
		public void ClaimBingoEventRowReward(string eventId, int row, Action<ClaimedSpendingEventMilestoneRewards> callback = null) {
			SpendingEventInfo.ClaimBingoRowReward(eventId, row, callback);
		}

		public void ClaimBingoEventColumnReward(string eventId, int column, Action<ClaimedSpendingEventMilestoneRewards> callback = null) {
			SpendingEventInfo.ClaimBingoColumnReward(eventId, column, callback);
		}

		public void ClaimBingoEventGridReward(string eventId, Action<ClaimedSpendingEventMilestoneRewards> callback = null) {
			SpendingEventInfo.ClaimBingoGridReward(eventId, callback);
		}

		public void ClaimBingoEventTaskReward(string eventId, string taskId, Action<ClaimedSpendingEventMilestoneRewards> callback = null) {
			SpendingEventInfo.ClaimBingoTaskReward(eventId, taskId, callback);
		}

		/// <summary>
		/// Event currency upkeep is delegated to the spending event info, which keeps the event
		/// currencies.
		/// </summary>
		public void ClearEventCurrencies(string id) {
			SpendingEventInfo.ClearEventCurrencies(id);
		}

		public void InitEventCurrency(string id) {
			SpendingEventInfo.InitEventCurrency(id);
		}

		public void ClearEventCurrency(string id) {
			SpendingEventInfo.ClearEventCurrency(id);
		}
		//  Spending Event End

		[Debug("SpendingEvent")]
		public static void DebugGetAllActiveEventCurrencies() {
			// Lists each event currency that renews and the player's amount of it, using 0 for a
			// currency the player does not hold.
			Dictionary<string, int> generatedItems = PlayerProfileComponent.Instance.currencies ?? new Dictionary<string, int>();
			IEnumerable<string> keys = SpendingEventInfo.EventCurrenciesWithRenewalTime.Keys;

			foreach (var key in keys) {
				Ixtarex.Log.Info($"{key}: {(generatedItems.ContainsKey(key)?generatedItems[key] : 0)}");
			}

		}

		/// <summary>
		/// Clamps quantity through ref so that the day's total stays within the currency's
		/// DailyCap. For example, with a cap of 100 and 80 already earned, 30 becomes 20. With 100
		/// earned, any quantity becomes 0. Currencies that do not renew are left alone.
		/// </summary>
		public void CheckEventCurrencyDailyCap(string id, ref int quantity, bool debug = false) {
			if (!SpendingEventInfo.EventCurrenciesWithRenewalTime.Contains(id))
				return;
			else {
				int dailyCap = SpendingEventInfo.Instance.CurrenciesById[id].DailyCap;
				// The day's total comes from the currency's sequence when one is mapped, else 0.
				// CurrenciesById must hold the id.
				int currentTotal = DailyEventCurrency.SequenceId.Contains(id) ? SequenceList[DailyEventCurrency.SequenceId[id]].CurrentValue : 0;

				// Debug mode treats the day's total as 0 for this check only, and logs the real
				// value. The sequence's own value is not changed here.
				if (debug) {
					currentTotal = 0;
					Log.Error($"Event Currency States Changed From [{id}: {SequenceList[DailyEventCurrency.SequenceId[id]].CurrentValue} to 0]");
				}

				if (currentTotal >= dailyCap) {
					quantity = 0;
				}
				else if ((currentTotal + quantity) > dailyCap) {
					Log.Error($"Daily cap for {id} has been reached. {quantity} will be reduced to {dailyCap - currentTotal}");
					quantity = dailyCap - currentTotal;
				}
			}
		}

		/// <summary>
		/// Runs the cap check in debug mode with a quantity of 0. The clamped value is thrown away,
		/// so the log line is the only output.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Self, RemoteAttribute.Permission.Server)]
		public void DebugEventCurrencyDailyCapServer() {
			int tempQuantity = 0;
			CheckEventCurrencyDailyCap("1217_DIA", ref tempQuantity, debug: true);
		}

		[Debug("EventCurrency")]
		public static void DebugEventCurrencyDailyCap() {
			PlayerProfileComponent playerProfileComponent = PlayerProfileComponent.Instance;
			playerProfileComponent.DebugEventCurrencyDailyCapServer();
		}

		[Remote(RemoteAttribute.Permission.Self, RemoteAttribute.Permission.Server)]
		public void DebugClearEventCurrencyDailyCapServer() {
			// Skips the renewal of the sequence mapped to that currency. The id must have a
			// sequence mapping, or the lookup throws.
			SpendingEventInfo.SkipEventCurrencyRenewal(SequenceList[DailyEventCurrency.SequenceId["1217_DIA"]]);
		}

		[Debug("EventCurrency")]
		public static void DebugClearEventCurrencyDailyCap() {
			PlayerProfileComponent playerProfileComponent = PlayerProfileComponent.Instance;
			playerProfileComponent.DebugClearEventCurrencyDailyCapServer();
		}

		[Debug("RitualEvent")]
		public static void DebugGetRitualEndDate() {
			// Uses the first ritual event found, and logs when there is none.
			var ev = PlayerProfileComponent.Instance.SpendingEventInfo.EventsWithType(SpendingEventInfo.EventData.EventType.Ritual).FirstOrDefault();
			Ixtarex.Log.Error((ev == null) ? "There is no event of the correct type" : $"{ev.EndTime}");
		}

		#region Sync Properties
		[TemplateIgnore(false), SyncReliable()]
		public GearSubStats RerollGearSubStats {
			set {}
		}

		public event EventHandler<ClientTrackingReRollStatcAcceptedArgs> ClientTrackingReRollStatcAccepted;
		#endregion
		#region Sync Properties
		[SyncReliable(), TemplateIgnore(false)]
		public System.Collections.Generic.Dictionary<string, HeroVoteCollectionInfo> LastVoteCollection
		{
			set {}
		}
		#endregion
		#region Sync Properties
		[SyncReliable(), TemplateIgnore(true)]
		public System.Collections.Generic.List<string> NewHeroCollection
		{
			get { return newHeroCollection; }
			set { newHeroCollection = value; }
		}

		public event AcquireNewHeroDelegate OnAcquireNewHero;

		/// <summary>
		/// Raises OnAcquireNewHero once for each non-empty id in NewHeroCollection. Empty ids are
		/// skipped. With no listener the method returns before reading the list.
		/// </summary>
		void ReadNewHero ()
		{
			if (OnAcquireNewHero == null)
			{
				return;
			}
			foreach (var a in NewHeroCollection)
			{
				if (string.IsNullOrEmpty (a))
				{
					continue;
				}

				OnAcquireNewHero (this, a);
			}
		}

		void WriteNewHero ()
		{
			// Replaces the list with a fresh empty one rather than clearing it, so any other
			// holder of the old list keeps its entries.
			NewHeroCollection = new List<string> ();
		}

		public void ViewNewHero (string heroId)
		{
			// Removes only the first occurrence of the id. Duplicates stay, and a missing id is
			// ignored.
			NewHeroCollection.Remove (heroId);
		}
		#endregion
		#region Sync Properties
		/// <summary>
		/// Starts as an empty list, so AddChampionStory can append without a null check.
		/// </summary>
		List<string> mChampionStory = new List<string>();

		public System.Collections.Generic.List<string> ChampionStory
		{
			get { return mChampionStory; }
			set { mChampionStory = value; }
		}

		/// <summary>
		/// Stores each entry as the hero id and the reason joined by a comma, for example
		/// "42,summon". A null hero throws.
		/// </summary>
		public void AddChampionStory (HeroDef hero, string story_reason)
		{
			if (hero == null)
			{
				throw new Exception ("Pref is null");
			}
			mChampionStory.Add (hero.HeroID.ToString () + "," + story_reason);
		}
		#endregion
		#region Sync Properties
		[SyncReliable()]
		public System.Collections.Generic.Dictionary<string, HeroCollectionInfo> HeroCollection
		{
			get { return heroCollection; }
			set { heroCollection = value; }
		}
		#endregion
		#region Sync Properties
		/// <summary>
		/// Keyed by vote category (element): AcquireHero adds one entry per element and Unvote
		/// looks entries up by category.
		/// </summary>
		System.Collections.Generic.Dictionary<string, HeroVotes> heroVotes;
		[TemplateIgnore(true)]
		public System.Collections.Generic.Dictionary<string, HeroVotes> HeroVotes
		{
			get { return heroVotes; }
			set { heroVotes = value; }
		}
		#endregion
		#region Sync Properties
		/// <summary>
		/// The number of hero votes the player has cast and not taken back.
		/// </summary>
		[SyncReliable()]
		public int CastedHeroVote { get; set; }
		#endregion
		#region Sync Properties
		public System.DateTime LastHeroVoteReset
		{
			set {}
		}
		#endregion
		#region Sync Properties
		[SyncReliable()]
		public int RepHeroInstance
		{
			get { return _repHeroInstance; }
			set { _repHeroInstance = value; }
		}
		public event EventHandler RepHeroChangedEvent;
		bool isRepHeroManuallySet;
		[SyncReliable()]
		public bool IsRepHeroManuallySet
		{
			get { return isRepHeroManuallySet; }
			set { isRepHeroManuallySet = value; }
		}

		public string RepHeroId {
			get;
			private set;
		}

		#endregion

		#region HeroCollection

		/// <summary>
		/// Chooses the representative hero. When it was not set by hand, collections are walked in
		/// order and the last usable one is taken, but two usable collections of different elements
		/// reset the choice to "0" and stop the walk. When it was set by hand, the collection
		/// holding instance value RepHeroInstance - 1 is looked up. RepHeroChangedEvent is raised
		/// in both cases; a null HeroCollection returns first.
		/// </summary>
		public void UpdateHeroOption ()
		{
			if (HeroCollection == null)
				return;

			RepHeroId = "0";
			if (!IsRepHeroManuallySet)
			{
				foreach (var heroCollection in HeroCollection.Values)
				{
					int instance = 0;
					// A first slot of 0 gives -1, and that collection is skipped. A collection
					// with no instances keeps 0 and is not skipped.
					if (heroCollection.HeroInstances.Count > 0)
					{
						instance = heroCollection.HeroInstances [0] - 1;
					}

					if (instance < 0)
					{
						continue;
					}

					// A mismatch is checked only once a real representative exists, so the first
					// usable collection is always taken.
					if (!string.IsNullOrEmpty (RepHeroId) && RepHeroId != "0" && !AreHeroesSameElement (RepHeroId, heroCollection.Id))
					{
						RepHeroId = "0";
						break;
					}

					RepHeroId = heroCollection.Id;
					RepHeroInstance = instance;
				}
			}
			else
			{
				// For example, a RepHeroInstance of 4 looks for a collection holding the value 3.
				// With no such collection, the choice falls back to "0" and 0.
				RepHeroId = HeroCollection.Values.Where (hero => hero.HeroInstances.Any (i => i == RepHeroInstance - 1)).FirstOrDefault ()?.Id;
				if (string.IsNullOrEmpty (RepHeroId))
				{
					RepHeroId = "0";
					RepHeroInstance = 0;
				}
			}

			RepHeroChangedEvent?.Invoke (this, EventArgs.Empty);
		}
		#endregion

		#region HeroVote

		void ClearMyVotes()
		{
			HeroVotes?.Clear ();
		}

		/// <summary>
		/// A null list changes nothing. An empty list clears every vote. Otherwise only the listed
		/// categories are removed. CastedHeroVote is not adjusted in any case.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Self)]
		private void OnResetHeroVote(Dictionary<string,HeroVote> resetVoteList)
		{

			if (resetVoteList != null)
			{
				if (resetVoteList.Count > 0)
				{
					foreach (KeyValuePair<string,HeroVote> resetVote in resetVoteList)
					{
						string heroId = resetVote.Key;
						HeroVotes?.Remove (heroId);
					}
				}
				else
				{
					ClearMyVotes ();
				}
			}
		}

		public void Vote(string heroId, HeroVote vote)
		{
			if (HeroVotes != null)
			{
				// The key must already be in HeroVotes, or the indexer throws.
				HeroVotes [heroId].Vote = vote;
			}
		}

		/// <summary>
		/// Takes back the vote of the unawakened hero's category. A Forced vote with the default
		/// argument resets to None but keeps the entry. A vote equal to forcedUnvoteValue removes
		/// the entry. Both of these lower CastedHeroVote by one. Any other pairing, or a missing
		/// category, is only logged.
		/// </summary>
		void Unvote(string unawakenedHeroId, HeroVote forcedUnvoteValue = HeroVote.None)
		{
			if (string.IsNullOrEmpty (unawakenedHeroId))
			{
				Log.Info("Unable to unvote : invalid unawakenHeroId");
				return;
			}

			var element = GetHeroDefById (unawakenedHeroId)?.Element;
			string heroId = GlobalVoting.ConvertToVoteCategory (element);
			if (HeroVotes!=null && HeroVotes.ContainsKey (heroId))
			{
				HeroVote currentVote = HeroVotes [heroId].Vote;

				// unforce vote
				if (currentVote == HeroVote.Forced && forcedUnvoteValue == HeroVote.None)
				{
					HeroVotes [heroId].Vote = HeroVote.None;
					CastedHeroVote--;
					return;
				}

				if (currentVote == forcedUnvoteValue)
				{
					HeroVotes.Remove (heroId);
					CastedHeroVote--;
				}
				else
					Log.Error("Unable to unvote: No vote has been found for hero " + unawakenedHeroId + " + voteType: (" + currentVote + "," + forcedUnvoteValue + ")");
			}
			else
				Log.Error("Unable to unvote: Voted hero " + heroId + " not found (unawakenedHeroId =" + unawakenedHeroId + ")");
		}
		#endregion

		#region HeroCollection

		/// <summary>
		/// The id and HeroData overloads both end in the HeroDef overload, which rejects a null
		/// hero.
		/// </summary>
		public void AcquireHero(string heroId, DateTime obtained)
		{
			AcquireHero (GetHeroDefById (heroId), obtained);
		}

		public void AcquireHero(HeroData heroData, DateTime obtained)
		{
			AcquireHero (heroData.HeroDef, obtained);
		}

		/// <summary>
		/// Files a newly obtained hero into its element's collection. It takes back the vote of its
		/// unawakened form, updates the copy count for its star level, inserts its star into the
		/// instance list, makes sure a vote entry exists, and then raises AddHeroCallback.
		/// </summary>
		public void AcquireHero(HeroDef heroDef, DateTime obtained)
		{
			if (heroDef == null)
			{
				Log.Info("[PlayerProfileComponent] AcquireHero called with invalid hero");
				return;
			}

			HeroCollectionInfo currentHeroCollection = null;
			var heroElement = heroDef.Element;
			// When the voting category differs from the element and that category's collection has
			// another champion, the hero is filed under the voting category. heroDef.Element
			// itself is rewritten to match.
			if (heroDef.VotingCategory != heroElement && HeroCollection.TryGetValue (heroDef.VotingCategory, out currentHeroCollection) == true && currentHeroCollection.ChampionHeroId != heroDef.HeroID.ToString ())
			{
				heroElement = heroDef.VotingCategory;
				heroDef.Element = heroElement;
			}

			// Heroes without an unawakened form pass "", which Unvote logs and ignores.
			Unvote (heroDef.UnawakenedHeroDef != null ? heroDef.UnawakenedHeroDef.HeroID.ToString () : "");
			Dictionary<string, HeroCollectionInfo> collection = HeroCollection;
			if (collection != null)
			{
				if (!collection.ContainsKey (heroElement))
				{
					// A new collection starts with no instances and remembers the voting category
					// it was made for.
					collection [heroElement] = new HeroCollectionInfo ();
					currentHeroCollection = collection [heroElement];
					currentHeroCollection.HeroInstances.Clear ();
					currentHeroCollection.VotingCategory = heroDef.VotingCategory;
				}
				else
				{
					currentHeroCollection = collection [heroElement];
				}

				if (currentHeroCollection != null)
				{
					// Update last obtained date
					HeroInstanceInfo existingInstanceInfo = currentHeroCollection.HeroInstanceInfos.Find (x => x.HeroStarLevel == heroDef.Star);
					if (existingInstanceInfo == null)
					{
						currentHeroCollection.HeroInstanceInfos.Add (new HeroInstanceInfo (heroDef.Star, obtained, 1));
						currentHeroCollection.HeroInstanceInfos.Sort ((x, y) => y.HeroStarLevel.CompareTo (x.HeroStarLevel));
					}
					else
					{
						existingInstanceInfo.LastObtained = obtained;
						++existingInstanceInfo.HeroCopiesCount;
					}

					// An awakened hero (one with an unawakened form) becomes the collection's
					// champion and reserves slot 0, so its stars are kept from index 1 on.
					int startingIndex = 0;
					if (heroDef.UnawakenedHeroDef != null)
					{
						currentHeroCollection.ChampionHeroId = heroDef.HeroID.ToString ();
						startingIndex = 1;
					}

					// A list too short for the reserved slot is padded with 0 and then the star is
					// appended. For example, an awakened hero entering an empty list gives [0,
					// star].
					if (currentHeroCollection.HeroInstances.Count <= startingIndex)
					{
						while (currentHeroCollection.HeroInstances.Count < startingIndex)
						{
							currentHeroCollection.HeroInstances.Add (0);
						}

						currentHeroCollection.HeroInstances.Add (heroDef.Star);
					}
					else
					{
						// Otherwise the star goes in before the first value not above it, which
						// keeps the list descending. For example, [0,5,3] with star 4 becomes
						// [0,5,4,3], and a star below every value is appended.
						for (var i = startingIndex; i < currentHeroCollection.HeroInstances.Count; ++i)
						{
							if (currentHeroCollection.HeroInstances [i] <= heroDef.Star)
							{
								currentHeroCollection.HeroInstances.Insert (i, heroDef.Star);
								break;
							}

							if (i == currentHeroCollection.HeroInstances.Count - 1)
							{
								currentHeroCollection.HeroInstances.Add (heroDef.Star);
								break;
							}
						}
					}
				}
			}

			// Makes sure the element has a vote entry, starting at None. An existing vote is left
			// as it is.
			Dictionary<string, HeroVotes> renewVotes = HeroVotes;
			if (renewVotes != null && renewVotes.ContainsKey (heroElement) == false)
			{
				renewVotes [heroElement] = new HeroVotes ();
				renewVotes [heroElement].Vote = HeroVote.None;
			}

			AddHeroCallback?.Invoke (this, heroDef);
		}
		#endregion

		#region HeroVote

		/// <summary>
		/// Resolves the vote category and the unawakened id, then posts asynchronously. An id that
		/// is not among the player's heroes throws here, before any request is made.
		/// </summary>
		public void PostHeroVote(string heroId, HeroVote vote, Action<VoteResult> callback = null)
		{
			var element = GetHeroDefById (heroId)?.Element;
			string category = GlobalVoting.ConvertToVoteCategory (element);
			var unawakenedHero = GetHeroDefById (heroId).UnawakenedHeroDef;
			string unawakenedHeroId = unawakenedHero != null ? unawakenedHero.HeroID.ToString () : "";
			PostHeroVoteAsync (heroId, vote, category, unawakenedHeroId, callback);
		}

		/// <summary>
		/// The vote goes to the player service as the profile's vote request (TryVote, over the
		/// user's federation session; another platform's signed vote post stood here). Once the
		/// server has it, the player's own vote is applied: a vote of None takes the current (or
		/// forced) vote back.
		/// </summary>
		async void PostHeroVoteAsync (string heroId, HeroVote vote, string category, string unawakenedHeroId, Action<VoteResult> callback)
		{
			// The callback gets Failure when the request throws or returns null. Otherwise the
			// local vote is applied and the callback gets Success, even when taking a vote back
			// only logs an error.
			VoteResult response;
			try
			{
				response = await TryVote (category, heroId, vote, System.Threading.CancellationToken.None);
			}
			catch (Exception ex)
			{
				Log.Error("Error Server: " + ex.Message);
				callback?.Invoke (VoteResult.Failure);
				return;
			}
			if (response == null)
			{
				Log.Error("Error Missing Response");
				callback?.Invoke (VoteResult.Failure);
				return;
			}

			// A None vote takes back a current None or Forced vote. Any other current vote is
			// logged and left unchanged. The category must be in HeroVotes.
			if (vote == HeroVote.None)
			{
				HeroVote currentVote = HeroVotes [category].Vote;
				switch (currentVote)
				{
				case HeroVote.None:
				case HeroVote.Forced:
					Unvote (unawakenedHeroId);
					break;
				default:
					Log.Error("[PlayerProfileComponent] Unable to unvote, invalid current HeroVote value: " + currentVote);
					break;
				}
			}
			else
				Vote (heroId, vote);

			callback?.Invoke (VoteResult.Success);
		}

		/// <summary>
		/// Starts the fetch and returns at once. The result arrives only through the callback.
		/// </summary>
		public void RefreshHeroesVote(Action<RefreshHeroesVoteResult> callback = null)
		{
			RefreshHeroesVoteAsync (callback);
		}

		/// <summary>
		/// The heroes' votes are fetched from the player service (TryFetchHeroesPagesVotes, over the
		/// user's federation session; another platform's signed vote query stood here).
		/// </summary>
		async void RefreshHeroesVoteAsync (Action<RefreshHeroesVoteResult> callback)
		{
			try
			{
				RefreshHeroesVoteResult result = await TryFetchHeroesPagesVotes (System.Threading.CancellationToken.None);
				// Any non-null result counts as Success. A null result or an exception gives
				// Failed.
				callback?.Invoke (result != null ? RefreshHeroesVoteResult.Success : RefreshHeroesVoteResult.Failed);
			}
			catch (Exception ex)
			{
				Log.Error("Error Server: " + ex.Message);
				callback?.Invoke (RefreshHeroesVoteResult.Failed);
			}
		}
		#endregion

		#region Sync Properties
		/// <summary>
		/// The hero id must belong to the player. For a representative set by hand, the value
		/// stored is the star's position plus one, or 0 for an awakened hero: for example,
		/// instances [5,4,3] and star 4 give 2. Lending uses the voting-category collection: it
		/// stores 1 when the category equals the element, else the star's position. The callback
		/// always reports Success.
		/// </summary>
		public void SetHeroProperties(int heroId, bool isLocked, bool setHeroRep = false, bool setHeroLending = false, Action<SetHeroPropertiesResponse> callback = null) {
			var heroDef = GetHeroDefById (heroId.ToString());
			if (setHeroRep) {
				IsRepHeroManuallySet = true;
				RepHeroInstance = 0;

				HeroCollection.TryGetValue(heroDef.Element, out HeroCollectionInfo heroCollection);
				if (heroCollection != null && heroCollection.HeroInstances.Contains(heroDef.Star)) {
					if (heroDef.UnawakenedHeroDef != null)
						RepHeroInstance = 0;
					else
						RepHeroInstance = heroCollection.HeroInstances.IndexOf(heroDef.Star) + 1;
				}
			}

			if (setHeroLending) {
				IsLendingHeroManuallySet = true;
				HeroLendingInstance = 0;

				HeroCollection.TryGetValue (heroDef.VotingCategory, out HeroCollectionInfo heroCollection);
				if (heroCollection != null && heroCollection.HeroInstances.Contains (heroDef.Star)) {
					if (heroDef.VotingCategory == heroDef.Element)
						HeroLendingInstance = 1;
					else
						HeroLendingInstance = heroCollection.HeroInstances.IndexOf (heroDef.Star);
				}
			}

			callback?.Invoke(new SetHeroPropertiesResponse { Status = UserInterfaceRequestResponse.RequestStatus.Success });
		}

		/// <summary>
		/// Removes one instance of the hero's star from its element's collection, lowers that
		/// star's copy count and drops the collection once it is empty. The vote is taken back only
		/// when no remaining instance has a higher value. For example, removing 4 from [5,4,3]
		/// keeps the vote, while removing 5 takes it back.
		/// </summary>
		public void UnsummonHero(int heroId, Action<UnsummonRequestResponse> callback = null) {
			HeroDef heroDef = null;
			try {
				heroDef = GetHeroDefById(heroId.ToString());
			}
			catch {
				Log.Error("Hero doesn't exist");
				callback?.Invoke(UnsummonRequestResponse.Failed);
				return;
			}

			Dictionary<string, HeroCollectionInfo> heroCollection = HeroCollection;
			if (!heroCollection.ContainsKey(heroDef.Element)) {
				Log.Error("Hero collection doesn't contain this hero");
				callback?.Invoke(UnsummonRequestResponse.Failed);
				return;
			}

			HeroCollectionInfo info = heroCollection[heroDef.Element];
			int index = info.HeroInstances.IndexOf(heroDef.Star);
			int instanceValue = 0;
			if (index >= 0) {
				instanceValue = info.HeroInstances[index];
				info.HeroInstances.RemoveAt(index);
				HeroInstanceInfo instanceInfo = info.HeroInstanceInfos.Find(x => x.HeroStarLevel == heroDef.Star);
				if (instanceInfo != null) {
					if (instanceInfo.HeroCopiesCount <= 1)
						info.HeroInstanceInfos.Remove(instanceInfo);
					else
						--instanceInfo.HeroCopiesCount;
				}
				// The emptied collection leaves the dictionary, but info still refers to it. The
				// check below then finds no instances and goes on to Unvote.
				if (info.HeroInstances.Count <= 0)
					heroCollection.Remove(heroDef.Element);
			}
			else {
				callback?.Invoke(UnsummonRequestResponse.Failed);
				return;
			}

			if (info != null && info.HeroInstances.Count > 0) {
				foreach (int instance in info.HeroInstances) {
					if (instance > instanceValue) {
						callback?.Invoke(UnsummonRequestResponse.Success);
						return;
					}
				}
			}
			// unvote ONLY if previous code considered that it was the last one.
			Unvote(heroDef.UnawakenedHeroDef != null ? heroDef.UnawakenedHeroDef.HeroID.ToString() : "");
			callback?.Invoke(UnsummonRequestResponse.Success);
		}

		#endregion

		#region Outfits
		public void AddOutfit (string outfitID, Element element) {
			UnlockElementOutfit (outfitID, element);
		}

		/// <summary>
		/// Puts the player's outfit of that id on the player's hero of that unique id (saved with the hero);
		/// InvalidHero when the hero is not the player's, InvalidOutfit when the outfit tables hold no such
		/// outfit, LockedOutfit when the player has not unlocked it.
		/// </summary>
		public void EquipOutfit (int heroUID, string outfitID, Action<EquipOutfitResponse> callback = null) {
			// The checks run in order: the hero must be the player's, the outfit must exist in the
			// outfit tables, and the player must own it. The first failing check sets SubStatus.
			// Status is Success only when SubStatus is still Success afterwards. On success the
			// hero is marked dirty through AddDirtyObject.
			EquipOutfitResponse response = new EquipOutfitResponse ();
			HeroDef hero = _FindHeroByUID (heroUID);
			OutfitDataComponent outfitData = GameDatabase.OutfitDatabase;
			OutfitDef outfit = Outfits == null ? null : Outfits.Find (o => o.OutfitID == outfitID);
			if (hero == null)
				response.SubStatus = EquipOutfitResponse.EquipOutfitStatus.InvalidHero;
			else if (outfitID == null || outfitData == null || outfitData.OutfitData == null || !outfitData.OutfitData.ContainsKey (outfitID))
				response.SubStatus = EquipOutfitResponse.EquipOutfitStatus.InvalidOutfit;
			else if (outfit == null)
				response.SubStatus = EquipOutfitResponse.EquipOutfitStatus.LockedOutfit;
			else {
				hero.EquippedOutfit = outfitID;
				hero.Outfit = outfit;
				AddDirtyObject (hero);
			}
			response.Status = response.SubStatus == EquipOutfitResponse.EquipOutfitStatus.Success ? UserInterfaceRequestResponse.RequestStatus.Success : UserInterfaceRequestResponse.RequestStatus.Failure;
			callback?.Invoke (response);
		}

		[Debug ("Meta Prototype")]
		public static void AddNatureGolemJewelOutfit () {
		}

		[Debug ("Meta Prototype")]
		public static void UpgradeNatureGolemJewelOutfit () {
		}

		[Debug ("Meta Prototype")]
		public static void ToggleNatureGolemJewelOutfitEquip () {
		}

		[Debug ("Meta Prototype")]
		public static void OutfitUnequipAllChampions () {
		}

		/// <summary>
		/// Unlocks the outfit for heroes of that element: the player owns the outfit (added when
		/// new) at level 0 for the element.
		/// </summary>
		void UnlockElementOutfit (string outfitID, Element element) {
			// Outfits must not be null. The element's level is set to 0 even on an outfit the
			// player already owns.
			OutfitDef outfit = Outfits.Find (o => o.OutfitID == outfitID);
			if (outfit == null)
				Outfits.Add (outfit = new OutfitDef { OutfitID = outfitID });
			outfit.SetLevel (element, 0);
		}
		#endregion Outfits

		#region User Details

		#region Sync Properties
		LegalProfile myLegalProfile;
		/// <summary>
		/// current user details related to legals. These are set server side, on creation of the profile and any time they get updated
		/// </summary>
		[TemplateIgnore(false), SyncReliable()]
		public LegalProfile MyLegalProfile
		{
			get { return myLegalProfile; }
			set { myLegalProfile = value; }
		}
		#endregion User Details

		/// <summary>
		/// used to check if a player is under any legal restrictions
		/// </summary>
		public bool IsUnderLegalRestrictions => (MyLegalProfile?.IsNotIABCompliant ?? false) || (MyLegalProfile?.IsNotMoBaCompliant ?? false);

		public event LegalProfileChangedDelegate OnLegalProfileChanged;
		/// <summary>
		/// applies the legal profile of the given user details and notifies the listeners.
		/// </summary>
		/// <param name="myUserDetails">my user details.</param>
		public void OnUserDetailsChangedHandler(UserDetails myUserDetails)
		{
			// CanPurchase follows IsIABCompliant and keeps its previous value when no legal
			// profile came. HasLegalProfileChanged is set to whether any listener is registered,
			// before the listeners are called.
			UserProfile crmUserProfile = GameApplication.Instance.GameDefinition.GetComponent<CRMComponent>(true).GetCRMData<UserProfile>();
			LegalProfile legalProfile = myUserDetails?.Legal;
			if (crmUserProfile != null)
			{
				crmUserProfile.CanPurchase = legalProfile?.IsIABCompliant ?? crmUserProfile.CanPurchase;
			}

			MyLegalProfile = legalProfile;
			HasLegalProfileChanged = OnLegalProfileChanged != null;
			OnLegalProfileChanged?.Invoke(MyLegalProfile);
		}

		[TemplateIgnore(true)]
		public bool? HasLegalProfileChanged
		{
			set { }
		}

		[TemplateIgnore(true), SyncReliable()]
		public bool BroadcastLegalProfileChanged
		{
			set { }
		}

		public void SetCurrentLegalProfile()
		{
			// Unlike the change handler, a missing legal profile here sets CanPurchase to false
			// rather than keeping it.
			UserProfile crmUserProfile = GameApplication.Instance.GameDefinition.GetComponent<CRMComponent>(true).GetCRMData<UserProfile>();
			UserDetails myUserDetails = MyUserDetails;
			if (crmUserProfile != null)
			{
				crmUserProfile.CanPurchase = myUserDetails?.Legal?.IsIABCompliant ?? false;
			}

			MyLegalProfile = myUserDetails?.Legal;
		}
		#endregion

		#region HeroLending

		#region Sync Properties
		[TemplateIgnore(false), SyncReliable()]
		public int HeroLendingInstance
		{
			set {}
		}
		#endregion
		#region Sync Properties
		bool isLendingHeroManuallySet;
		[TemplateIgnore(false), SyncReliable()]
		public bool IsLendingHeroManuallySet
		{
			get { return isLendingHeroManuallySet; }
			set { isLendingHeroManuallySet = value; }
		}
		#endregion
		#region Sync Properties
		List<string> championLendedUsed;
		/// <summary>
		/// List of champions that the player used.
		/// </summary>
		[TemplateIgnore(false), SyncReliable()]
		public List<string> ChampionLendedUsed
		{
			get { return championLendedUsed; }
			set { championLendedUsed = value; }
		}
		#endregion
		#region Sync Properties
		[TemplateIgnore(true)]
		public HeroDef SelectedHeroLending
		{
			set {}
		}
		#endregion
		#region Sync Properties
		DateTime lastResetChampionLending;
		[TemplateIgnore(false), SyncReliable()]
		private DateTime LastResetChampionLending
		{
			get { return lastResetChampionLending; }
			set { lastResetChampionLending = value; }
		}
		#endregion

		/// <summary>
		/// A stored time that is after now, or before this time tomorrow, stores now and empties
		/// the list of friends already used. For example, a reset stored yesterday passes the
		/// second test.
		/// </summary>
		public void CheckResetChampionLending()
		{
			DateTime tomorrowTime = GameApplication.Instance.ServerTime.AddDays(1);
			DateTime todayTime = GameApplication.Instance.ServerTime;
			if (LastResetChampionLending.CompareTo(todayTime) > 0 || LastResetChampionLending.CompareTo(tomorrowTime) < 0)
			{
				LastResetChampionLending = todayTime;
				ResetChampionLendingUsed();
			}
		}

		/// <summary>
		/// The id of the player's own hero lent by default: the hero marked as the lending hero.
		/// </summary>
		string HeroId
		{
			// The first of the player's heroes that is flagged as lending, or null when none is
			// flagged or the hero list is null.
			get { return Heroes?.Find (hero => hero.IsLendingHero)?.HeroID; }
		}

		/// <summary>
		/// A hero a friend lends: the hero and the friend's federation id.
		/// </summary>
		public class HeroCollectionData
		{
			public HeroDef HeroDef;
			public string FederationFriendID;
		}

		/// <summary>
		/// The heroes the player's friends lend, as the server last sent them.
		/// </summary>
		[TemplateIgnore(true), SyncReliable()]
		public List<HeroCollectionData> FriendBorrowableHeroes { get; set; }

		/// <summary>
		/// The hero lent by the friend of that federation id, or null.
		/// </summary>
		HeroCollectionData GetFriendBorrowableHero(string friendFedId)
		{
			return FriendBorrowableHeroes?.Find (hero => hero.FederationFriendID == friendFedId);
		}

		/// <summary>
		/// An empty friend id, or a friend with no lendable hero, falls back to the player's own
		/// lending hero.
		/// </summary>
		void SelectLendedChampion(string friendFedId)
		{
			if (string.IsNullOrEmpty(friendFedId))
			{
				Log.Info("[PlayerProfileComponent] Unable to select lended hero: default");
				SelectedHeroLending = GetHeroDefById(HeroId);
			}
			else
			{
				HeroCollectionData heroData = GetFriendBorrowableHero(friendFedId);
				if (heroData == null)
				{
					Log.Error("[PlayerProfileComponent] Unable to find hero borrowed from friend");
					SelectedHeroLending = GetHeroDefById(HeroId);
				}
				else
				{
					Log.Debug($"[PlayerProfileComponent] setting borrowed hero {heroData.HeroDef.HeroID} from friend {heroData.FederationFriendID} for battle");
					SelectedHeroLending = heroData.HeroDef;
				}
			}
		}

		/// <summary>
		/// Whether both heroes (or collections, by their element key) are of the same element.
		/// </summary>
		bool AreHeroesSameElement (string heroId, string otherHeroId)
		{
			// An id that is not a hero is compared as the element key itself, so a collection's
			// key can be checked against a hero's element.
			return (GetHeroDefById (heroId)?.Element ?? heroId) == (GetHeroDefById (otherHeroId)?.Element ?? otherHeroId);
		}

		/// <summary>
		/// The local player's hero of that id, or null.
		/// </summary>
		static HeroDef GetHeroDefById(string heroId)
		{
			// Static, so it reads the shared Instance. It returns null when there is no instance,
			// no hero list or no match.
			return Instance?.Heroes?.Find (hero => hero.HeroID == heroId);
		}

		void ResetChampionLendingUsed()
		{
			ChampionLendedUsed = new List<string>();
		}

		/// <summary>
		/// Only a lending hero set by hand records the friend as used and selects that friend's
		/// hero. Otherwise the default hero is selected. ChampionLendedUsed must be non-null when a
		/// friend id is given.
		/// </summary>
		public void SetChampionLending(string friendFedId, HeroDef championLending)
		{
			if (IsLendingHeroManuallySet)
			{
				if (!string.IsNullOrEmpty(friendFedId))
				{
					ChampionLendedUsed.Add(friendFedId);
				}
				SelectLendedChampion(friendFedId);
			}
			else
			{
				SelectLendedChampion(null);
			}
		}

		#region Debug

		[Debug("ChampionLending")]
		public static void DebugResetChampionUsed()
		{
			PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
			profile.ResetChampionLendingUsed();
		}

		[Debug("ChampionLending")]
		public static void DebugSetChampionLending()
		{
			Wait.WaitWrapper input = Wait.Input("Set Hero Lending", ("Friend ID", ""), ("Hero ID", ""));
			input.YieldUntilDone();
			if (!input.Success)
				return;
			string friendID = input.Data["Friend ID"];
			string heroID = input.Data["Hero ID"];
			// Sets the lending from the typed friend and hero ids. An empty hero id passes null,
			// and an unknown one resolves to null.
			PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
			if (string.IsNullOrEmpty(heroID))
			{
				profile.SetChampionLending(friendID, null);
			}
			else
			{
				HeroDef heroDef = GetHeroDefById(heroID);
				profile.SetChampionLending(friendID, heroDef);
			}
		}
		#endregion
		#endregion

		#region LocalProfileSave

		/// <summary>
		/// The local profile's file: the one picked in the editor, else the profile's own in the engine's save folder.
		/// </summary>
		[FileName("Profile", "*.profile", MustExist = false), TemplateIgnore(true)]
		public string Filename
            {
			// GetType().Name is used, so each profile class gets its own file, for example
			// PlayerProfileComponent.profile in the save folder.
			get { return filename ?? System.IO.Path.Combine(TalrolinStream.SavePath, GetType().Name + ".profile"); }
			set { filename = value; }
		}

		string profileTemplate;
		[FileName ("All", "*.tx"), TemplateIgnore (true)]
		public string ProfileTemplate
		{
			get { return profileTemplate; }
			set { profileTemplate = value; }
		}

		/// <summary>
		/// LocalProfileInitialized is set only when loading and both version parses succeed. Any
		/// failure is logged and leaves the flag as it was, so SaveLocalProfile will not overwrite
		/// the file.
		/// </summary>
		public void LoadLocalProfile()
		{
			try
			{
				Load ();
				ProfileVersion = int.Parse (VersionString);
				ProfileMinigeniusVersion = int.Parse (minigeniusVersionString);
				LocalProfileInitialized = true;
			}
			catch (System.Exception ex)
			{
				Log.Error("ERROR in LoadLocalProfile:" + ex.Message);
			}
		}

		protected void Load()
		{
			string profileUsed;
			try
			{
				profileUsed = Filename;
			}
			catch(Exception e)
			{
				profileUsed = "NotFound";
			}
			Log.Error("Load: ===> Profile " + profileUsed + " Template:" + ProfileTemplate);
			// A missing file reads as "", the same as an empty one, and both throw so that the
			// caller logs the failure.
			string profileContent = FileLoadAllText(Filename);
			if (profileContent == "")
			{
				// No profile, use default template
				throw new Exception("Could not find local profile");
			}
			// Fills this instance's members from the saved JSON. Members absent from the file keep
			// their current values.
			JsonConvert.PopulateObject(profileContent, this);

			// The check is a plain substring search over the whole text, so any key or value
			// containing "Version" counts. Otherwise the version defaults to "2".
			VersionString = profileContent.Contains("Version")? VersionString : "2";
			// Load Minigenius profile version
			JObject mgProfile = JObject.Parse (profileContent);
			if (mgProfile != null)
			{
				// A file without this key yields null, which makes the later int.Parse in
				// LoadLocalProfile throw, so the load is logged as failed.
				minigeniusVersionString = (string)mgProfile ["MinigeniusVersionString"];
			}
			ArenaProfileVersion = int.Parse (ArenaProfileVersionString);

		}

		/// <summary>
		/// The text of the local file, or "" when there is none.
		/// </summary>
		static string FileLoadAllText(string path)
		{
			return System.IO.File.Exists (path) ? System.IO.File.ReadAllText (path) : "";
		}

			[Verb]
		public void SaveLocalProfile()
		{
			if (!LocalProfileInitialized)
			{
				return;
			}

			try
			{
				InnerSaveLocalProfile ();
			}
			catch (System.Exception ex)
			{
				Log.Error("ERROR in SaveLocalProfile:" + ex.Message);
			}
		}

		void InnerSaveLocalProfile()
		{
			// Type names are written for every object, default values are left out, and reference
			// loops are skipped. The file is truncated before the text is written.
			var profileSerializerSettings = new JsonSerializerSettings();
			profileSerializerSettings.Formatting = Formatting.Indented;
			profileSerializerSettings.TypeNameHandling = TypeNameHandling.All;
			profileSerializerSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
			profileSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
			profileSerializerSettings.ContractResolver = new TemplateContractResolver ();
			string serializedProfile = JsonConvert.SerializeObject (this, profileSerializerSettings);

			System.IO.File.Create (Filename).Close ();
			System.IO.File.WriteAllText (Filename, serializedProfile);
		}

		[Verb]
		public void ResetLocalSave()
		{
			Log.Error("ResetLocalSave:" + Filename);
			// Deletes the profile file. Deleting a file that does not exist does not throw.
			System.IO.File.Delete (Filename);
		}

		/// <summary>
		/// What the profile is in this session: New once CreateLocalProfileFromTemplate has built a new player's
		/// profile from the default template (the new-user calendars start then); None for a profile loaded as saved.
		/// Not saved with the profile.
		/// </summary>
		public enum StateType { None, New }

		[TemplateIgnore(true)]
		public StateType State { get; private set; }


		/// <summary>
		/// Builds a new profile from a template, by default "Resources." plus the type name plus
		/// "_Default.txt". It marks the state as New, empties DailyLogin and writes the file. A
		/// template that cannot be opened throws to the caller. Only a failed write is caught. This
		/// write includes default values and no type names, unlike SaveLocalProfile.
		/// </summary>
		public void CreateLocalProfileFromTemplate(string templateToUse =  null)
		{

			Log.Error("CreateLocalProfileFromTemplate:" + Filename);
			ProfileTemplate = templateToUse == null ? "Resources." + GetType().Name + "_Default.txt": templateToUse;
			using (System.IO.Stream templateStream = System.IO.File.OpenRead (GameApplication.FindDataFile (ProfileTemplate)))
				this.ApplyTo (World.ReadTemplate (templateStream, ProfileTemplate));
			State = StateType.New;
			// A new player's calendars start empty: the new-user calendar starts from the CRM's.
			DailyLogin = new Dictionary<string, DailyLoginInfos>();
			try
			{
				var profileSerializerSettings = new JsonSerializerSettings();
				profileSerializerSettings.DefaultValueHandling = DefaultValueHandling.Include;
				profileSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
				profileSerializerSettings.ContractResolver = new TemplateContractResolver ();

				string serializedProfile = JsonConvert.SerializeObject (this, profileSerializerSettings);
				System.IO.File.Create(Filename).Close ();
				System.IO.File.WriteAllText(Filename, serializedProfile);
				LocalProfileInitialized = true;
			}
			catch (System.Exception ex)
			{
				Log.Error(ex.StackTrace + ex.Message);

			}
		}
		#endregion
		#region Sync Properties
		public event EndMobaDelegate OnEndMoba;

		public event EventHandler<MobaRewardEventArgs> MobaRewardEarnedEvent;

		public event EventHandler<MultiplayerSetReplayInfoEventArgs> MultiplayerSetReplayTeamInfoEvent;

		#endregion
		#region MOBA


		/// <summary>
		/// Does nothing but log unless arena mode is on and an end-of-match handler is registered.
		/// </summary>
		public void MOBAGameFinished(bool isWin)
		{
			if (!ConfigurationModifiers.Instance.UseArenaMode) {
				Log.Error("Calling MOBA EndGame with MOBA mode disabled");
				return;
			}
			if (OnEndMoba == null) {
				Log.Error("[PlayerProfileComponent] - No end moba implementation registered ");
				return;
			}
			Log.Info("[PlayerProfileComponent] - Handle Moba end game ");
			OnEndMoba (this, isWin);
		}

		public MatchmakingScoreRange EloScoreRange {
			get;
			private set;
		}

		public string CurrentRoomId {
			set;
			get;
		}

		public string CurrentServerType {
			set;
			get;
		}

		public string CurrentRoomUser {
			set;
			get;
		}

		public string CurrentGameMode {
			set;
			get;
		}

		public string CurrentFaction {
			set;
			get;
		}


		/// <summary>
		/// An empty room id also resets the group join state, which ResetCurrentRoom does not do.
		/// </summary>
		public void SetCurrentRoom(string serverType, string roomId, string roomUser, string factionName, string mode) {
			if (string.IsNullOrEmpty (roomId)) {
				ArenaDataComponent arenaDataComponent = GameApplication.Instance.GameDefinition.GetComponent<ArenaDataComponent>(true);
				arenaDataComponent.SetGroupJoinState (false, 0);
				Log.Info("[PlayerProfileComponent] - Reset Group Queue Timeout.");
			}
			CurrentServerType = serverType;
			CurrentRoomId = roomId;
			CurrentRoomUser = roomUser;
			CurrentFaction = factionName;
			CurrentGameMode = mode;	
		}

		public void ResetCurrentRoom() {
			// Clears to empty strings, not null.
			CurrentServerType = "";
			CurrentRoomId = "";
			CurrentRoomUser = "";	
			CurrentFaction = "";
			CurrentGameMode = "";
		}

		#region Sync Properties
		public bool IsInMobaGroup
		{
			set {}
		}
		#endregion
		#region Sync Properties
		[SyncReliable()]
		public bool IsMobaScoreSet
		{
			set {}
		}
		#endregion
		#region Gameplay Events

		/// <summary>
		/// The outcome of a server logic: the reply's text, or the failure's message.
		/// </summary>
		public class ServerLogicResult
		{
			public string mResultData;
			public string mErrorCode;
		}

		/// <summary>
		/// Runs a logic of one of the player's server services: its parameter lists are posted to
		/// the player service at /player/&lt;service&gt;/&lt;logic&gt;; the reply's text goes to
		/// onSuccess, a failure's message to onFailure.
		/// </summary>
		public async void CallServerLogic (Action<ServerLogicResult> onSuccess, Action<ServerLogicResult> onFailure, string logicName, string serviceName, params List<string>[] parameters) {
			// Posts to "/player/" + serviceName + "/" + logicName, for example
			// /player/UserProfileGetArenaRankService/GetArenaRank, with the parameter lists as
			// JSON. onSuccess is called inside the try, so an exception it throws also makes
			// onFailure run.
			try {
				Ixtarex.OnlinePlatform.FedRequestMessage message = new Ixtarex.OnlinePlatform.FedRequestMessage (System.Net.Http.HttpMethod.Post, "/player/" + serviceName + "/" + logicName);
				message.AddJson (parameters);
				Ixtarex.OnlinePlatform.JsonResponse response = await Session.Federation.SendAsync (Session, message, System.Threading.CancellationToken.None);
				onSuccess?.Invoke (new ServerLogicResult { mResultData = response.Token == null ? null : response.Token.ToString (Formatting.None) });
			}
			catch (Exception ex) {
				onFailure?.Invoke (new ServerLogicResult { mErrorCode = ex.Message });
			}
		}

		void LogArenaRank (string message) {
			Log.Info ("[ArenaRank] " + message);
		}

		void LogArenaRankError (string message) {
			Log.Error ("[ArenaRank] " + message);
		}

		/// <summary>
		/// A reply is deserialized into an ArenaRankResult. A null reply makes the deserializer
		/// throw, which turns into the failure path. On failure the callback gets a fresh result
		/// with Rank 0.
		/// </summary>
		public void GetMobaRank (Action<ArenaRankResult> callback = null) {
			// calling last arena rank.
			Component component = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
			PlayerProfileComponent profile = (PlayerProfileComponent)component;
			profile.CallServerLogic ((successHandler) => {
				LogArenaRank ("RequestLastArenaRank Success. OutputData:  " + successHandler.mResultData);
				ArenaRankResult result = new ArenaRankResult ();
				string resultData = successHandler.mResultData;
				result = JsonConvert.DeserializeObject<ArenaRankResult> (resultData);
				callback?.Invoke(result);
			}, (failedHandler) => {
				LogArenaRankError ("RequestLastArenaRank Failed. ErrorCode: " + failedHandler.mErrorCode + " .ErrorMessage: " + failedHandler.mErrorCode);
				callback?.Invoke(new ArenaRankResult());
			}, 
				"GetArenaRank", "UserProfileGetArenaRankService");
		}



		/// <summary>
		/// Posts three empty parameter lists. Success and failure are only logged.
		/// </summary>
		public void SetPendingReward(MOBADataComponent.MobaRewardData rewardToGive, string roomId) {
			// setting pending rewards
			Component component = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
			PlayerProfileComponent profile = (PlayerProfileComponent)component;
			profile.CallServerLogic ((successHandler) => {
				LogArenaRank ("SetPendingReward Success. ");
			}, (failedHandler) => {
				LogArenaRankError ("SetPendingReward Failed. ErrorCode: " + failedHandler.mErrorCode + " .ErrorMessage: " + failedHandler.mErrorCode);
			}, 
				"SetPendingReward", "UserProfileSetPendingRewardsService", new List<string>(), new List<string>(), new List<string>());
		}

		/// <summary>
		/// Raises MobaRewardEarnedEvent first, then adds only positive coins, medals and
		/// experience, so a zero or negative amount grants nothing. The HUD's result screen closes
		/// the sequence.
		/// </summary>
		void GiveMobaReward(MOBADataComponent.MobaRewardData rewardsToGive, bool isWin, int eloModification, int uniqueID, bool isInMaintenance) {
			Log.Info($"Giving moba reward : isWin {isWin}");

			MobaRewardEventArgs eventArg = new MobaRewardEventArgs (rewardsToGive, isWin, eloModification, isInMaintenance, false);
			MobaRewardEarnedEvent?.Invoke (this, eventArg);

			//Give rewards
			// The match's loot is the profile's own MOBA currencies and experience (the currency ids
			// CheckForMOBACurrencyLimit caps); the dialog of another UI framework that showed them,
			// won or lost, is the HUD's result screen; its statistics and analytics have no
			// counterpart here.
			string scoreMessage = string.Format ("Elo Modification was: {0}", eloModification > 0 ? "+" + (eloModification).ToString () : "" + (eloModification).ToString ());
			if (rewardsToGive != null) {
				int mobaCoinsGained = rewardsToGive.RewardMobaCoins > 0 ? rewardsToGive.RewardMobaCoins : 0;
				int medalsGained = rewardsToGive.RewardMedals > 0 ? rewardsToGive.RewardMedals : 0;
				int xpGained = rewardsToGive.RewardExperience > 0 ? rewardsToGive.RewardExperience : 0;
				if (mobaCoinsGained > 0)
					AddCurrency ("MOBA_mobacoin", mobaCoinsGained, Tracking.IncomeSource.Roll);
				if (medalsGained > 0)
					AddCurrency ("MOBA_Medal", medalsGained, Tracking.IncomeSource.Roll);
				if (xpGained > 0)
					AddPlayerXP (xpGained);

				string medalMessage = medalsGained > 0 ? "(Medals get limited each day)" : "";
				if (medalsGained > 0) {
					scoreMessage = medalMessage + "\n" + scoreMessage;
				}
				Log.Info("[PlayerProfileComponent->MOBARewards]:" + "Message: " + scoreMessage);
			} else {
				Log.Info("[PlayerProfileComponent->MOBARewards] - Unable to give MOBA rewards: No data to give.");
				Log.Info("[PlayerProfileComponent->MOBARewards]" + "Message: " + scoreMessage);
			}
			// The running level's HUD (none on a server) shows the match's result.
			HudComponent.Get()?.EndMissionCallback(new MissionResult { StatusCode = isWin ? MissionResult.Status.Success : MissionResult.Status.Failed });
		}

		void ClearPendingReward()
		{
			Component component = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
			PlayerProfileComponent profile = (PlayerProfileComponent)component;
			profile.CallServerLogic ((successHandler) => {
				LogArenaRank ("ClearPendingReward.  success!");
			}, (failedHandler) => {
				LogArenaRankError ("ClearPendingReward Failed. ErrorCode: " + failedHandler.mErrorCode + " .ErrorMessage: " + failedHandler.mErrorCode);
			}, 
				"ClearPendingReward", "UserProfileClearPendingRewardsService");
		}

		/// <summary>
		/// Whether wins in a row are counted by the server (else only locally); set by the template.
		/// </summary>
		public bool IsWinStreakEnabled { get; set; }

		/// <summary>
		/// A win lengthens the player's current run in the local statistics (and the best one when it
		/// passes it); a loss ends it.
		/// </summary>
		void ApplyLocalWinStreak(bool win)
		{
			// For example, a run of 2 with a best of 2 becomes 3 and 3 after a win. A loss sets
			// the run to 0 and leaves the best at 2.
			LocalStatistics localStats = GameApplication.Instance.GameDefinition.GetComponent<MissionStatisticsComponent>(true).LocalStatistics;
			localStats.CurrentStats.WinStreak = win ? localStats.CurrentStats.WinStreak + 1 : 0;
			localStats.TotalStats.WinStreak = Mathf.Max(localStats.TotalStats.WinStreak, localStats.CurrentStats.WinStreak);
		}

		void SetWinStreak(bool win)
		{
			Log.Info($"WinStreak is enabled in Config");

			// The streak was posted to another product's sequence server (signed query through its
			// HTTP commands), which has no counterpart here: the local streak is applied, as that
			// server's success and failure both did.
			ApplyLocalWinStreak(win);
		}
			
		[RemoteAttribute (RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Self)]
		public void ApplyMobaMatchResult (MOBADataComponent.MobaRewardData rewardsToGive, bool isWin, int eloModification, int uniqueID, string replayTeamId = "", bool noRewards = false, bool wasInactive = false) {
			Log.Info($"Moba END Match RESULT :  win '{isWin}' with {eloModification} eloModification max '{ConfigurationModifiers.MaxEloModification}'");

			MOBADataComponent mobaData = GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true);
			// Caps medals and coins in place before anything is granted.
			Instance.CheckForMOBACurrencyLimit (mobaData, ref rewardsToGive);

			// removing pending reward (server side)
			ClearPendingReward ();

			// (Another product's one-time profile-version sync of named players went here.)

			// Set Spending Event Trigger
			SpendingEventInfo.SetDisplayTrigger(SpendingEventTrigger.MatchEnd(isWin, unfinished:noRewards, lowHealth:wasInactive));

			//Show UI
			GiveMobaReward (rewardsToGive, isWin, eloModification, uniqueID, noRewards);

			// Refresh Spending Milestones
			RefreshSpendingMilestones();

			if (IsWinStreakEnabled) {
				SetWinStreak(isWin);
			} else {
				// Applies the same streak rule as ApplyLocalWinStreak: a win lengthens the run and
				// may raise the best, and a loss resets the run.
				LocalStatistics localStats = GameApplication.Instance.GameDefinition.GetComponent<MissionStatisticsComponent>(true).LocalStatistics;
				MissionStatistics currStats = localStats.CurrentStats;
				MissionStatistics totalStats = localStats.TotalStats;

				if (isWin) {
					currStats.WinStreak++;
					totalStats.WinStreak = Mathf.Max(totalStats.WinStreak, currStats.WinStreak);
				}
				else
					currStats.WinStreak = 0;
			}

			// (Another engine's match wrap-up went here: champion levelling, entity queries, arena
			// rank and layout merges, resource stacks, analytics.)

			if (mobaData != null) {
				// The player's MOBA score moves by what the match gave it.
				mobaData.EloScore = (mobaData.EloScore ?? 0) + eloModification;

				ArenaDataComponent component = GameApplication.Instance.GameDefinition.GetComponent<ArenaDataComponent>(true);
				// The Elo change has already been applied when this returns early.
				if (component == null) {
					Log.Error("ERROR - cannot refresh query match making, ArenaDataComponent is null");
					return;
				}

				if (component.IsInMobaMatchmaking)
				{
					component.SetGroupJoinState(false);
				} else {
					Log.Info("[PlayerProfileComponent] - Already In Menu.... No need to query MATCHMAKING");
				}
			}
		}

		/// <summary>
		/// Each running spending event's milestones whose objective the player's amount reaches are
		/// completed.
		/// </summary>
		void RefreshSpendingMilestones()
		{
			// Milestones are paired with states by position, up to the shorter list, and are only
			// ever marked completed, never cleared. For example, an amount of 150 with objectives
			// [100, 200] completes the first one only.
			foreach (TimeLimitedSpendingEvent spendingEvent in RunningGameEvents.OfType<TimeLimitedSpendingEvent>()) {
				SpendingEventDataState state = GetSpendingEvent(spendingEvent.Id);
				List<SpendingEventData.Milestone> milestones = spendingEvent.Data?.Milestones;
				if (state?.Milestones == null || milestones == null)
					continue;
				for (int i = 0; i < milestones.Count && i < state.Milestones.Count; i++) {
					if (state.Amount >= milestones[i].Objective)
						state.Milestones[i].Completed = true;
				}
			}
		}

		public void EndMobaMatch (MissionResult.Status status, bool isMVP) {
			MissionResult.Status matchState = status;
			MOBADataComponent matchData = GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true);
			// An undefined status is treated as abandoned, so a reward is still looked up.
			if (matchState == MissionResult.Status.Undefined) {
				matchState = MissionResult.Status.Abandonned;
				Log.Error("Aborting MOBA without a mission state");
			}

			var rewardsToGive = matchData.GetReward (matchState, isMVP);

			//Just a precaution : If config modifiers are wrongly configured we don't want players to get rewards
			if (!ConfigurationModifiers.Instance.ApplyRewardsWin && (rewardsToGive != null && rewardsToGive.RewardStatus == RewardMatchStatus.Win)) {
				rewardsToGive = matchData.GetReward (matchState, isMVP, true);
				Log.Error("Match give win rewards with config flag to false");
			}

			matchData.AbortLoadingTimer ();
			EloScoreRange = matchData.GetEloScoreRange ();

			ArenaRankBox arenaRank = GameApplication.Instance.GameDefinition.GetComponent<ArenaDataComponent>(true).GetLastLocalArenaRank ();
			// Goes ahead when there is a match reward or the last arena rank carries one.
			if (rewardsToGive != null || arenaRank.ContainsReward ()) {
				int elo = matchData.EloScore == null ? 0 : matchData.EloScore.Value;
				//intentional test here, in offline mode matchList is null but we still want to grant rewards
				if (matchData.IsConnected) {
					MatchmakingResult result = matchData.MatchList.FirstOrDefault ();
					if (result != null) {
						elo = result.oldEloScore;
					} else {
						Log.Error("Trying to give rewards with no reward information");
						return;
					}
				}
				MOBADataComponent mobaData = GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true);
				CheckForMOBACurrencyLimit (mobaData, ref rewardsToGive);

				// Afterwards the stored rewards, Elo change and replay team id are cleared, so the
				// same match cannot be granted twice through this path.
				ApplyMobaMatchResult (rewardsToGive, (matchState == MissionResult.Status.Success), elo,
					matchData.RewardDataUniqueID, matchData.ReplayTeamId, matchData.NoRewards, matchData.wasInactive);
				matchData.ClearRewardsAndEloModification ();
				matchData.ClearReplayTeamId ();
			}
		}

		/// <summary>
		/// Sends the medal and coin amounts to the currency controller, and writes each value it
		/// returns back into the reward. A null reply leaves the reward unchanged, and a null
		/// reward does nothing.
		/// </summary>
		public void CheckForMOBACurrencyLimit (MOBADataComponent mobaData, ref MOBADataComponent.MobaRewardData reward) {
			if (reward != null) {
				List<Tuple<String, int>> currentCurrencyList = new List<Tuple<String, int>> ();
				currentCurrencyList.Add (Tuple.Create ("MOBA_Medal", reward.RewardMedals));
				currentCurrencyList.Add (Tuple.Create ("MOBA_mobacoin", reward.RewardMobaCoins));
				List<Tuple<String, int>> maxCurrentCurrencyList = mobaData.currencyController.CheckCurrencyLimit (currentCurrencyList);
				if (maxCurrentCurrencyList != null) {
					foreach (Tuple<String, int> currencyData in maxCurrentCurrencyList) {
						if (currencyData.Item1 == "MOBA_mobacoin") {
							reward.RewardMobaCoins = currencyData.Item2;
							Log.Info("moba coin is modified " + currencyData.Item2);
						} else if (currencyData.Item1 == "MOBA_Medal") {
							reward.RewardMedals = currencyData.Item2;
							Log.Info("moba medal is modified " + currencyData.Item2);
						}
					}
				} else {
					return;
				}

			}
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// What the profile's match end asks the MOBA data for (in this file because its types --
	/// MissionResult, MatchmakingScoreRange -- live beside the profile).
	/// </summary>
	public static class MOBADataComponentMatchEnd
	{
		/// <summary>
		/// The reward of a match ended with that status: the reward row named as its outcome (MVP first
		/// for a won match's MVP), its amounts chosen for the player's score; null when the table has none.
		/// noWin gives a won match the reward of a lost one.
		/// </summary>
		public static MOBADataComponent.MobaRewardData GetReward(this MOBADataComponent mobaData, MissionResult.Status status, bool isMVP, bool noWin = false)
		{
			// Success maps to Win (or to Lose when noWin is set), Failed maps to Lose, and every
			// other status maps to Abandon. The MVP row is tried first only for a won MVP, then
			// the row named after the outcome, for example "Win". The row is copied so that the
			// table stays unchanged. Elo and PvPCurrency both take the player's score, or 0.
			RewardMatchStatus outcome = status == MissionResult.Status.Success ? (noWin ? RewardMatchStatus.Lose : RewardMatchStatus.Win)
				: status == MissionResult.Status.Failed ? RewardMatchStatus.Lose : RewardMatchStatus.Abandon;
			if (mobaData.MobaRewards == null)
				return null;
			MOBADataComponent.MobaRewardData row;
			if (!(outcome == RewardMatchStatus.Win && isMVP && mobaData.MobaRewards.TryGetValue("MVP", out row)) && !mobaData.MobaRewards.TryGetValue(outcome.ToString(), out row))
				return null;
			MOBADataComponent.MobaRewardData reward = row.Copy();
			reward.RewardStatus = outcome;
			reward.Elo = mobaData.EloScore ?? 0;
			reward.PvPCurrency = mobaData.EloScore ?? 0;
			return reward;
		}

		/// <summary>
		/// The score range the next matchmaking searches in: the player's score alone.
		/// </summary>
		public static MatchmakingScoreRange GetEloScoreRange(this MOBADataComponent mobaData)
		{
			// A range around the player's score alone, with 0 for both other bounds, using 0 as
			// the score when none is set.
			return new MatchmakingScoreRange(mobaData.EloScore ?? 0, 0, 0);
		}
	}
}
