/*
 * Keeps the player's profile state beyond what the base profile handles, and moves that state to
 * storage and to the game servers. Most synced properties have setters that only store into
 * fields: the sync layer writes values in, and the methods read the fields. An online save goes
 * through SaveOnline. It starts from the randomised auto-save timer, from a profile change once
 * enough transactions have built up, or from editor verbs, and SerializationDepth stops a change
 * from starting another save while one is running. PrepareStandard builds the JSON the CRM matches
 * on, then saves or prepares the arena or moba, guild-war, chat and server sections in a fixed
 * order. PrepareSnapshot applies server snapshots only when they are not older than the section's
 * updatedAt, and the nested helpers cover storage, datacenter choice and the local file.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using Time = System.DateTime;

namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
		/// <summary>
		/// Debug command that passes SetPropertiesToAllNonNull(true) through the subscription
		/// helper's Apply on the current instance. Instance is read without a null check, so a
		/// profile must exist when it runs.
		/// </summary>
		[DebugAttribute("Multiplayer")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static void DebugGiveAllMobaChampionsSubscription()
		{
			var profileComponent = PlayerProfileComponent.Instance;
			profileComponent.SubscriptionHelper.Apply(s => s.SetPropertiesToAllNonNull(true));
		}

		/// <summary>
		/// Setting this debug value does not touch the profile directly. It sends the
		/// editor.subscription.change debug command with the value as text, "True" or "False",
		/// under the Subscription.AllMobaChampions key.
		/// </summary>
		[DebugAttribute("Multiplayer")]
		public static bool AllMobaChampionsSubscription
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				var parameters = new Dictionary<string, string>();
				parameters["Subscription.AllMobaChampions"] = value.ToString();
				DebugUtils.HandleDebugCommand("editor.subscription.change", parameters);
			}
		}

        /// <summary>
        /// Runs the same Apply call as DebugGiveAllMobaChampionsSubscription, under the Multiplayer
        /// debug group.
        /// </summary>
        [DebugAttribute("Multiplayer")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void DebugSubscription()
        {
            var profileComponent = PlayerProfileComponent.Instance;
            profileComponent.SubscriptionHelper.Apply(s => s.SetPropertiesToAllNonNull(true));
        }

		/// <summary>
		/// Empties the boosts of the player's stats. When there is no profile instance or no stats,
		/// it does nothing.
		/// </summary>
		[DebugAttribute("Gameplay")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static void DebugRemoveAllBoosts()
		{
			var playerProfile = PlayerProfileComponent.Instance;
			if (playerProfile != null)
			{
				playerProfile.PlayerStats?.boosts.Clear();
			}
		}

		/// <summary>
		/// Made once with the component and never replaced. IsSubscriptionBought and
		/// IsSubscriptionPopUpShowed write into it, so the synced subscription values land in this
		/// one object.
		/// </summary>
		readonly SubscriptionHelper subscriptionHelper = new SubscriptionHelper();

		/// <summary>
		/// The player's subscription: its properties, whether it was bought and whether its pop-up was shown.
		/// </summary>
		[TemplateIgnore(true)]
		public SubscriptionHelper SubscriptionHelper
		{
			get { return subscriptionHelper; }
		}

		/// <summary>
		/// Synced reliably, but the value is not kept on the component: the setter forwards it to
		/// the helper's IsBought.
		/// </summary>
		[Ixtarex.Engine.SyncReliable]
		[TemplateIgnore(false)]
		public bool IsSubscriptionBought
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				subscriptionHelper.IsBought = value;
			}
		}

		[Ixtarex.Engine.SyncReliable]
		[TemplateIgnore(false)]
		public bool IsSubscriptionPopUpShowed
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				subscriptionHelper.IsPopUpShowed = value;
			}
		}

		/// <summary>
		/// Reports the pop-up closing to the subscription helper as a popup_closed trigger, with an
		/// empty first argument and a value of 0.01.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetSubscriptionPopUpShowed(bool isShowed)
		{
			subscriptionHelper.Trigger("", "popup_closed",0.01f);
		}

		int mobaUnlockScenario;
		[Ixtarex.Engine.SyncReliable]
		[TemplateIgnore(false)]
		public int MobaUnlockScenario
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				mobaUnlockScenario = value;
			}
		}

		[Ixtarex.Engine.SyncReliable]
		[TemplateIgnore(false)]
		public int MobaUnlockMission
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				mobaUnlockMission = value;
			}
		}

		/// <summary>
		/// Profile event handler that ignores every event name except stage_avoid_genocide. Each
		/// such event moves the moba unlock mission on by one, capped at 3. For example, a value of
		/// 2 becomes 3, and later events leave it at 3.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void UnlockMobaTask(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
		{
			if (e.name == "stage_avoid_genocide" && mobaUnlockMission < 3)
			{
				++mobaUnlockMission;
			}
		}

		/// <summary>
		/// Debug: adds a value, which may be negative, to the arena score and clamps the result at
		/// 0. For example, a score of 5 with a value of -10 ends at 0, not -5.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        [DebugAttribute("Multiplayer")]
        public static void FakeAddMobaScore([DebugMethodParamAttribute("Arena_Score_Values")] int value)
        {
			PlayerProfileComponent profileComponent = PlayerProfileComponent.Instance;

            profileComponent.arenaScore += value;
            if (profileComponent.arenaScore < 0)
                profileComponent.arenaScore = 0;
        }

		/// <summary>
		/// Writing true or false picks one of two fixed values for debugArenaScoreValue. There is
		/// no getter, so the current choice can only be read from the field.
		/// </summary>
		[DebugAttribute("Multiplayer")]
		[TemplateIgnore(true)]
		public static bool DebugDisableEloScore
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				var profileComponent = PlayerProfileComponent.Instance;
				if (value)
				{
					profileComponent.debugArenaScoreValue = -1; // Set to score to invalid multiplier to disable elo score algorithms
				}
				else
				{
					profileComponent.debugArenaScoreValue = 1; // Set to a multiplier to use eloScore instead of +10/-10 per arena mission
				}
			}
		}

		/// <summary>
		/// Passing true marks the player as not playing the moba by setting the score count to -1,
		/// which IsMobaPlayer reads. While the HeroMatchers subscription buy event is active, the
		/// same call zeroes both the score count and the unlock mission instead, so the player
		/// stays a moba player. Passing false only turns a -1 count back into 0, so an existing
		/// score survives the call.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static void IgnoreMobaScore(bool disable)
        {
			PlayerProfileComponent profileComponent = PlayerProfileComponent.Instance;
            if (disable)
			{
				profileComponent.mobaScoreCount = -1;  //Set to invalid score
				if (HeroMatchersSubscriptionBuyEvent.IsActive())
				{ 
					profileComponent.mobaScoreCount = 0;
					profileComponent.mobaUnlockMission = 0;
				}
			}
			else if (profileComponent.mobaScoreCount == -1)
                profileComponent.mobaScoreCount = 0; // Set moba score to 0 to start points for them   
        }

		//Server To Client (Snapshots)
		#region Server calls Client Section
		List<RequestResult> requestResults;
		[TemplateIgnore(false)]
		private List<RequestResult> RequestResults
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				requestResults = value;
			}
		}

		List<uint> pendingResults;
		/// <summary>
		/// Server &lt;-&gt; Client transactions
		/// </summary>
		private List<uint> PendingResults
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				pendingResults = value;
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IRequestResponseHandler.AddRequestResult(RemoteSource source, RequestResult requestResult)
		{
		}

        #endregion

        /// <summary>
        /// Gates auto-save: ShouldSave stays false until this is true. Until then, neither the
        /// timer nor a profile change saves the player online.
        /// </summary>
        bool finishedTutorial;
        [SyncReliable]
        public bool FinishedTutorial
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                finishedTutorial = value;
            }
        }

        /// <summary>
        /// Raised by NotifyFinishedTutorial with null event arguments.
        /// </summary>
        public event EventHandler TutorialFinishedEvent;

		int highestApplicationVersion;
		[SyncReliable]
		public int HighestApplicationVersion
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				highestApplicationVersion = value;
			}
		}

		/// <summary>
		/// OnProfileLoaded treats a value of -1 as a profile that gets the demon hero when it owns
		/// none.
		/// </summary>
		int creationVersion;
		[SyncReliable]
		public int CreationVersion
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				creationVersion = value;
			}
		}

        MatchersSection matchersSection;
        [TemplateIgnore(true)]
        public MatchersSection MatchersProfileSection
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				matchersSection = value;
			}
        }

		ServerSection serverSection;
		[TemplateIgnore(true)]
		public ServerSection ServerSection
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				serverSection = value;
			}
		}

        [SyncReliable]
        [TemplateIgnore(true)]
        public MobaInfo MobaSection
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				mobaInfo = value;
			}
        }

		/// <summary>
		/// Adding never creates a second entry for a fed id that is already present, and removing
		/// an absent id does nothing. A null list is replaced with an empty one and logged as an
		/// error before the lookup. savedChatSection itself must be set.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void UpdatePrivateChatsList(string fedID, bool addItem)
		{
			if (savedChatSection.chatHistories == null)
			{
				savedChatSection.chatHistories = new List<ChatHistoryInfo>();
				DebugLogger.LogError("SavedChatSection.chatHistories was null");
			}

			// Matches on playerFedId equality and takes the first hit, so a remove drops one
			// matching entry per call.
			ChatHistoryInfo chatHistoryInfo = savedChatSection.chatHistories.FirstOrDefault(c => c.playerFedId == fedID);
			if(addItem && chatHistoryInfo == null)
				savedChatSection.chatHistories.Add(new ChatHistoryInfo(fedID));
			else if(!addItem && chatHistoryInfo != null)
				savedChatSection.chatHistories.Remove(chatHistoryInfo);
		}

		SavedChatsInfo savedChatSection;
		[SyncReliable]
		[TemplateIgnore(true)]
		public SavedChatsInfo SavedChatSection
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				savedChatSection = value;
			}
		}

        /// <summary>
        /// Unlike most synced properties here, it also has a getter, and every write raises a
        /// change notification for the whole section.
        /// </summary>
        [SyncReliable]
        public LeaderboardProfile LeaderboardSection
        {
			get { return leaderboardSection; }
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				leaderboardSection = value;
				OnPropertyChanged(nameof(LeaderboardSection));
			}
        }

		/// <summary>
		/// Changes one entry inside the section in place. The notification names the whole
		/// LeaderboardSection because the section object itself is not replaced.
		/// </summary>
		public void SetLeaderboardValue(string key, int value, bool force)
		{
			leaderboardSection.SetValue(key, value, force);
			OnPropertyChanged(nameof(LeaderboardSection));
		}

		/// <summary>
		/// Adds to one entry and raises the same section-wide notification as SetLeaderboardValue.
		/// </summary>
		public void AddLeaderboardValue(string key, int value)
		{
			leaderboardSection.AddValue(key, value);
			OnPropertyChanged(nameof(LeaderboardSection));
		}

        GameProfileSection gameProfileSection;
		[TemplateIgnore(true)]
        public GameProfileSection GameProfileSection
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				gameProfileSection = value;
			}
        }

        /// <summary>
        /// Raised after a successful online save. The reset and loot-table verbs also raise it
        /// without saving online.
        /// </summary>
        public event EventHandler ProfileSaved;
        /// <summary>
        /// Carries the new datacenter name, or null when none was given. DispatchProfileReset posts
        /// it to the world's context.
        /// </summary>
        public event EventHandler<string> ProfileResetEvent;

        /// <summary>
        /// Holds the datacenter the client is to move to. SetDatacenter, DispatchProfileReset,
        /// CheckNewServerDay and OnProfileLoaded read it and clear it.
        /// </summary>
        [SyncReliable]
        [TemplateIgnore(true)]
        public string ChangeDatacenter
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				changeDatacenter = value;
			}
        }

		[SyncReliable]
        [TemplateIgnore(false)]
        public string AutoReplayUnlockBoard
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				autoReplayUnlockBoard = value;
			}
        }

		/// <summary>
		/// Returns at once when the same datacenter is already pending. Otherwise it records the
		/// name and resolves it, and a null or empty name falls back to the online platform's
		/// datacenter. When the resolved name is where the profile saves online now, it force-saves
		/// a copy of the properties and dispatches a reset. Otherwise it stops the main loop if
		/// killApp is true, and if not, it leaves the name pending. Example: with the platform at
		/// "A", SetDatacenter("A") saves and resets, while SetDatacenter("B") only records "B".
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetDatacenter(string datacenter, bool killApp = false)
		{
			if (changeDatacenter == datacenter)
			{
				return;
			}

			changeDatacenter = datacenter;

			var newDatacenter = profileStorageHelper.FindBestDatacenter(datacenter);

			if (saveHelper.OnlineSystemName == profileStorageHelper.systemName && saveHelper.OnlineStorageName == newDatacenter) //if we save online we will change the saveHelper
			{
				// PrepareForSave deep-clones the properties, so later changes do not alter what is
				// written. Passing true as the second argument sends the save even while profile
				// saving is off.
				SavedProfileData savedProfileData = saveHelper.PrepareForSave();
				saveHelper.Save(savedProfileData, true);//save change datacenter

				DispatchProfileReset(datacenter);
			}
			else if (killApp)
				MainLoop.Stop();
		}

		/// <summary>
		/// Clears the pending datacenter when the profile is not stored at the pending (or else the
		/// given) datacenter, when there is no session, or when a given datacenter differs from the
		/// current storage. In that case, if a session exists, it also tells the server to cancel
		/// its change. The reset event is then posted to the world's context, so listeners run
		/// later rather than inside this call. Example: when called from SetDatacenter with "A" and
		/// the platform at "A", Exists("A") is true and the names match, so "A" stays pending.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void DispatchProfileReset(string newDatacenter = null)
		{
			//remove server change request if the profile doesn't have a change datacenter or if the saveHelper data center doesn't match with the profile
			if (saveHelper.Exists(changeDatacenter ?? newDatacenter) == false || Session == null || (newDatacenter != null && saveHelper.OnlineStorageName != newDatacenter))
			{
				if (Session != null)
					CommandManager.SendCancelServerChange(Session.Name, GameApplication.Instance.DeviceId, SaveHelper.Type.Server);
				this.changeDatacenter = null;
			}
			World.Context.Post(_ =>
			{
				if (ProfileResetEvent != null)
					ProfileResetEvent(this, newDatacenter);
			}, null);
		}

		/// <summary>
		/// Writing it also marks the time zone as set, on the first write and whatever the value,
		/// including TimeSpan.Zero.
		/// </summary>
		TimeSpan localDeltaTime;
		[TemplateIgnore(true)]
		public TimeSpan LocalDeltaTime
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				localDeltaTime = value;
				isTimeZoneSet = true;
			}
		}

		bool isTimeZoneSet;
		public bool IsTimeZoneSet
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return isTimeZoneSet;
			}
		}

		/// <summary>
		/// Turning auto-save on restarts the timer from now, so the first automatic save waits a
		/// full randomised interval. Turning it off leaves the timer as it is.
		/// </summary>
		[TemplateIgnore(true)]
		public bool AutoSave
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
            {
                autoSave = value;
                if (value)
                    ResetAutoSaveTimer();
            }
        }


        DateTime autoSaveNextTime;

        /// <summary>
        /// Uses local time (DateTime.Now), the same clock that ShouldSave compares against.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ResetAutoSaveTimer()
        {
            autoSaveNextTime = DateTime.Now;
            
            // If NextFloat yields a value in [0, 1), the interval is scaled by 1.0 to 1.5. For
            // example, an AutoSaveIntervalMinutes of 5 puts the next save 5 to 7.5 minutes
            // from now, so clients do not all save in step.
            autoSaveNextTime += new TimeSpan((long)(TimeSpan.FromMinutes(AutoSaveIntervalMinutes).Ticks * (GameRandom.NonDeterministic.NextFloat / 2.0f + 1.0f)));

			if (Debugging.showsAutoSaveDebugInfo)
            {
                Log.Info("Next save online on timestamp " + autoSaveNextTime.ToString());
            }
        }

        /// <summary>
        /// Per-update check. SaveOnline resets the timer before it awaits anything, so a save that
        /// is still running is not started again on the next update.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void OnUpdateOnline()
        {
            if (autoSave && ShouldSave)
                SaveOnline();
        }

		/// <summary>
		/// True only when auto-save is on, the tutorial is finished and the randomised next-save
		/// time has come. A local clock moved forward makes the save come earlier.
		/// </summary>
		public bool ShouldSave
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return autoSave && finishedTutorial && autoSaveNextTime <= DateTime.Now;
			}
		}

		/// <summary>
		/// Saves without regard to the timer or the tutorial, unlike ShouldSave, as long as
		/// auto-save is on.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SafetySaveProfile()
        {
            if (autoSave)
            {
                SaveOnline();//save when opening or closing app
            }
        }

		/// <summary>
		/// Saves on a change only when all three hold: at least SaveOnlineTransactionThreshold
		/// transactions have built up since the last save, ShouldSave is true, and no online save
		/// is running. SaveOnline then sets the count back to 0.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void OnProfileChanged()
        {
            if (transactionCountSinceLastSave >= SaveOnlineTransactionThreshold && ShouldSave && SerializationDepth == 0)
                SaveOnline();
        }

		/// <summary>
		/// How many transactions since the last save a profile change needs before it saves online (set by the template).
		/// </summary>
		public int SaveOnlineTransactionThreshold { get; set; }

		/// <summary>
		/// How many online saves of the profile are running now (0: none).
		/// </summary>
		int SerializationDepth { get; set; }

		/// <summary>
		/// Drops entries older than 24 hours from the front and stops at the first newer one, so
		/// the list must be in time order; an old entry behind a newer one stays. Null and empty
		/// lists are left alone.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void RemoveOlderEntries(List<Time> list)
        {
            var timeThreshold = Time.Now - new TimeSpan(24, 0, 0);
            while (list != null && list.Count > 0 && list[0].CompareTo(timeThreshold) < 0)
                list.RemoveAt(0);
        }


		/// <summary>
		/// Saves the profile online now (its section, through the profile's own SaveAsync), counts
		/// the transactions since anew, sets the next auto-save time and reports ProfileSaved.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private async void SaveOnline()
		{
			// The count and the timer are reset before the await, so a change or an update during
			// the save does not start a second save in the same interval.
			TransactionCountSinceLastSave = 0;
			ResetAutoSaveTimer();
			// Raised before the await and lowered in finally, so OnProfileChanged sees a save in
			// flight even when it fails.
			SerializationDepth++;
			try
			{
				// SaveOnline is async void: callers get no task, so a failure only shows up in the
				// log below.
				await SaveAsync(CancellationToken.None);
				ProfileSaved?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				Log.Error("The profile could not be saved online: " + ex.Message);
			}
			finally
			{
				SerializationDepth--;
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Save Online")]
        public void _SaveOnline()
        {
            SaveOnline();
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Load Default Profile")]
		public void _LoadDefaultProfile()
        {
            CreateLocalProfileFromTemplate();
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Save Default Profile")]
		public void _SaveDefaultProfile()
        {
            SaveDefaultProfile();
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Reset Profile")]
		public void _ResetProfile()
        {
            ResetProfile();
            // Raised after the reset even though no online save happened.
            ProfileSaved?.Invoke(this, EventArgs.Empty);
        }

		/// <summary>
		/// The profile as it is now, written as its default template: the file CreateLocalProfileFromTemplate
		/// makes a profile from, in the data folder that holds it (else the first data folder).
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void SaveDefaultProfile()
		{
			// The template name is ProfileTemplate when set. Otherwise it is built from the
			// runtime type: for a PlayerProfileComponent instance that gives
			// Resources.PlayerProfileComponent_Default.txt.
			string templateName = ProfileTemplate ?? "Resources." + GetType().Name + "_Default.txt";
			// An existing data file of that name is overwritten. If there is none, the file goes
			// to the first data path, and First throws when the application has no data paths.
			string path = GameApplication.FindDataFile(templateName) ?? System.IO.Path.Combine(GameApplication.Instance.DataPaths.First(), templateName);
			TemplateManager.Default.SaveTemplate((TObject)TObject.From(this), path);
		}

		/// <summary>
		/// The local profile deleted and made anew from the default template.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void ResetProfile()
		{
			ResetLocalSave();
			CreateLocalProfileFromTemplate();
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Reset LootTableCurrentIndexes")]
		public void _ResetLootTableCurrentIndexes()
		{
			// Stores a new empty dictionary under the loot-table key rather than clearing the old
			// one, then raises ProfileSaved without saving online.
			Set(GachaLootTableIndexesKey, new Dictionary<string, int>());
			ProfileSaved?.Invoke(this, EventArgs.Empty);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Delete Profile")]
        public void _DeleteProfile()
        {
            // Removes only the local file. The in-memory profile and the online copy stay as they
            // are.
            localSaveHelper.Delete();
        }

		/// <summary>
		/// Not synced. PrepareStandard sets and clears it from the CRM state, and the two
		/// starter-pack verbs force it.
		/// </summary>
		bool starterPackPurchased;

		List<BundlePurchaseInfo> purchasedBundles = new List<BundlePurchaseInfo>();
		/// <summary>
		/// The CRM bundles the player bought (the starter pack among them).
		/// </summary>
		[SyncReliable]
		[TemplateIgnore(true)]
		public List<BundlePurchaseInfo> PurchasedBundles
		{
			get { return purchasedBundles; }
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { purchasedBundles = value ?? new List<BundlePurchaseInfo>(); }
		}

		/// <summary>
		/// A player who has bought with real money (a CRM bundle): the shop gives such players
		/// their own costs.
		/// </summary>
		public bool IsRichPlayer()
		{
			return purchasedBundles.Count > 0;
		}

		/// <summary>
		/// The CRM's global states the profile reads (whether the starter pack is on offer), kept by the CRM component.
		/// </summary>
		CrmGlobalStates crmGlobalStatesSection
		{
			get { return CRMComponent.Instance.GetCRMData<CrmGlobalStates>(); }
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Set StarterPack Purchased")]
        public void _SetStarterPackPurchased()
        {
            starterPackPurchased = true;
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Clear StarterPack Purchased")]
        public void _ClearStarterPackPurchased()
        {
            starterPackPurchased = false;
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Clear Shop Limitations")]
        public void _ClearShopLimitations()
        {
            boughtItemsWithLimitations.Clear();
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Clear Inbox")]
        public void _ClearInbox()
        {
            inboxMessages?.Clear();
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Expire All Inbox Messages")]
        public void _ExpireAllInboxMessages()
        {
            // Sets every expiry one second in the past, so each message is past its expiry date at
            // the next check. A null inbox is treated as empty.
            foreach (var item in inboxMessages ?? new List<InboxMessage>())
            {
                item.ExpirationDate = DateTime.Now.AddSeconds(-1);
            }
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Force Refresh CrmConfig")]
        public void _ForceRefreshCrmConfig()
        {
            CRMComponent.Instance.LoadCrmConfig();
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb("Skip Day")]
        public void _SkipDayForDailyReward()
        {
            // Moves the stored daily-reward ignore time 24 hours earlier, then posts a local inbox
            // notification that carries the new time as text under the same key.
            var ignoreDateTimeValue = Get<DateTime>("dailyReward.ignoreDateTime").AddDays(-1);
            Set("dailyReward.ignoreDateTime", ignoreDateTimeValue);

            LocalInboxEventNotification notification = new LocalInboxEventNotification();
            notification.TagsLocalizationDictionary["dailyReward.ignoreDateTime"] = ignoreDateTimeValue.ToString();
            GameComponent.Instance.ExecuteAction(notification);
        }

		/// <summary>
		/// Writes every currency as an {id, count} object under "currencies", replacing any value
		/// already there. Unlike PrepareCurrencies, it keeps all currencies and writes no recharge
		/// fields.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void SaveCurrencies(JObject jobject)
        {
            JArray currencyArray = new JArray();
            foreach (var currency in currencies)
            {
                JObject currencyJO = new JObject();
                currencyJO["id"] = currency.Key;
                currencyJO["count"] = currency.Value;
                currencyArray.Add(currencyJO);
            }
            jobject["currencies"] = currencyArray;
        }

		/// <summary>
		/// Goes through the FinishedTutorial setter, then raises TutorialFinishedEvent. The
		/// tutorial's own sender and arguments are not passed on.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void NotifyFinishedTutorial(object sender, TutorialEventArgs e)
        {
            FinishedTutorial = true;
            if (TutorialFinishedEvent != null)
                TutorialFinishedEvent(this, null); // notify event listeners
        }

		/// <summary>
		/// Kept only in local temp data. OnProfileLoaded reads it to decide whether to record the
		/// tutorial offline transaction.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void NotifyStartedTutorial(object sender, TutorialEventArgs e)
        {
            localTempData.started_tutorial = true;
        }

		#region Standard Profile Functions
		/// <summary>
		/// Fills the standard profile JSON after the base class has. It handles the matchers first,
		/// which also removes the m_ entries from the array, then the starter-pack bookkeeping,
		/// currencies, the starter-pack flag, missions and heroes. It then prepares the
		/// server-facing sections in order: the server section save, champion lending, arena (or
		/// moba, depending on IsMobaPlayer), guild war and chat. The server section load comes
		/// last.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected override void PrepareStandard(StandardProfile profile)
        {
            base.PrepareStandard(profile);

            JObject playerMatchers = profile.JsonProfile;

            PreparePlayerMatchers(playerMatchers);

			CRMComponent crm = CRMComponent.Instance;
			BundleInfo currentPack = crm.GetCRMData<BundleContainer>().CurrentPack;
			// When a starter pack is on offer and not yet recorded, the current pack is added to
			// the purchased bundles and the flag is set, so the next call skips this branch.
			// Because the flag is set just before the call, the CRM item name ends in _purchased.
			// currentPack is used unchecked here, so it must exist whenever a starter pack is
			// active.
			if (crmGlobalStatesSection.isStarterPackActive && starterPackPurchased == false)
            {
				BundlePurchaseInfo buyBundle = new BundlePurchaseInfo
				{
					CrmScheduleId = currentPack.ScheduleId,
					BundleId = currentPack.bundleId,
					Cost = currentPack.cost,
					CostRegionMapId = currentPack.costRegionMapId,
				};
                purchasedBundles.Add(buyBundle);

                starterPackPurchased = true;
                crm.ItemAcquired(crm.GetBundleSectionName(currentPack) + "_" + (starterPackPurchased ? "purchased" : "claimed"));
            }
			else if (currentPack == null || currentPack.active == false)
			{
				starterPackPurchased = false;
			}

            PrepareCurrencies(playerMatchers);

			PrepareStarterPacks(playerMatchers);

            PrepareMissionMatchers(playerMatchers);

            PrepareHeroMatchers(playerMatchers);

			//Save Server Section
			lock (serverSection)
			{
				SaveServerSection(serverSection, "arena", ChatType.ServerType.ArenaRoom.ToString(), GameApplication.Instance.DeviceId, cancelTokenSource.Token);
			}

			//Save Champion Lending Section
			PrepareChampionLending(championLendingSection);

            //Ignore Arena defense for moba players
			if (!IsMobaPlayer)
			{
				//Prepare Arena Defense Loadout
				PrepareArenaDefenseLoadout(arenaDefenseLoadoutSection);

				//Prepare Arena Defense Section (if player has not set Defense yet)
				PrepareArenaDefenseSection(arenaDefenseSection);
			}
            else // if player is a moba member
            {
				// Moba players skip both arena defense steps and save their moba section instead.
				PrepareMobaSection(mobaSection);
            }


			//Prepare Guildwar Defense Loadout Section
			lock (guildwarDefenseLoadoutSection)
			{
				PrepareGuildwarDefenseLoadout(guildwarDefenseLoadoutSection);
			}

            //Prepare Guildwar Defense Section (if player has not set Defense yet)
			lock (guildwarDefenseSection)
			{
				PrepareGuildwarDefenseSection(guildwarDefenseSection);
			}

			// Prepare the chat section
			PrepareChatSection(chatSection);

			//Load Server Section
			lock (serverSection)
			{
				LoadServerSection(serverSection, cancelTokenSource.Token);
			}
        }

        /// <summary>
        /// Applies a server snapshot to the section that its name selects. For the guild,
        /// guild-loadout and moba snapshots, a cm_remove stamp not newer than the section's
        /// updatedAt resets the section. Otherwise, a snapshot older than updatedAt is dropped, and
        /// an equal or newer one is applied and its time is stored. The next-play snapshot only
        /// restamps the heroes' arena defense hashes. A section with no data is ignored.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void PrepareSnapshot(SnapshotSection snapshotSection)
        {
            if (snapshotSection.GetData() == null)
                return;
            JObject jobject = snapshotSection.data as JObject;

			if (snapshotSection.sectionName == "wms-nextplay-snapshot")
			{
				// When the snapshot's cm_recalculate_hash_code is at or below the recalculate
				// version, each hero's arena defense hash is set to that version. Example: a
				// snapshot value of 3 with version 4 restamps every hero with 4.
				if ((int)jobject["cm_recalculate_hash_code"] <= ArenaManager.ArenaDefenseRecalculateVersion)
				{
					foreach (var heroProfile in HeroCollection.Values)
					{
						heroProfile.arenaDefenseHashCode = (uint)ArenaManager.ArenaDefenseRecalculateVersion;
					}
				}
			}

            if (snapshotSection.sectionName == "guild-snapshot")
            {
                //Marked for removal
                if (jobject["cm_remove"] != null && (long)jobject["cm_remove"] <= guildwarDefenseSection.updatedAt)
                {
                    guildwarDefenseSection = new GuildwarDefenseSection(guildwarDefenseSection.Profile, guildwarDefenseSection.Selector);
                }
                else
                {
                    long updatedAt = (long)jobject.SelectToken("cm_updated_at_long");
                    if (updatedAt < guildwarDefenseSection.updatedAt)
                    {
                        // don't set obj in guildwarDefenseSection if snapshot obj is older than current obj
                        // someone/something waited too long between downloading this snapshot and applying it
                        return;
                    }
                    guildwarDefenseSection.updatedAt = updatedAt;

                    foreach (var heroProfile in HeroCollection.Values)
                    {
                        heroProfile.guildwarDefenseHashCode = (uint)GuildwarManager.GuildwarDefenseHashCode;
                    }

                    // Rebuilds one hero slot. The index and owner come from the snapshot, and the
                    // hero data is copied from the owner's definition. The gem levels are replaced
                    // by the semicolon-separated ids in cm_hero_gems, each at level 1. For
                    // example, "a;b;;" gives a and b.
                    int index = jobject["cm_hero_index"].ToObject<int>();
                    string hostOwnerId = jobject["cm_hero_owner"].ToString();
                    
                    var heroProfileComponent = GetHeroDefById(hostOwnerId);
                    guildwarDefenseSection.heroes[index] = new GuildwarDefenseHero(hostOwnerId, jobject["cm_hero_exp"].ToObject<int>());
                    guildwarDefenseSection.heroes[index].CopyFrom(heroProfileComponent);

                    if (guildwarDefenseSection.heroes[index].gemLevelCollected != null)
                    {
                        guildwarDefenseSection.heroes[index].gemLevelCollected.Clear(); 
                    }
                    else
                    {
                        guildwarDefenseSection.heroes[index].gemLevelCollected = new Dictionary<string, int>();
                    }
                    var gemsIdentifier = jobject["cm_hero_gems"].ToString();
                    foreach (var gemLevel in gemsIdentifier.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        guildwarDefenseSection.heroes[index].gemLevelCollected[gemLevel] = 1;
                    }
                }
            }
            else if (snapshotSection.sectionName == "guild-loadout-snapshot")
            {
                //Marked for removal
                if (jobject["cm_remove"] != null && (long)jobject["cm_remove"] <= guildwarDefenseLoadoutSection.updatedAt)
                {
                    guildwarDefenseLoadoutSection = new GuildwarDefenseLoadoutSection(guildwarDefenseLoadoutSection.Profile, guildwarDefenseLoadoutSection.Selector);
                }
                else // not marked for removal, set snapshot info
                {
                    long updatedAt = (long)jobject.SelectToken("cm_updated_at_long");
                    if (updatedAt < guildwarDefenseLoadoutSection.updatedAt)
                    {
                        // don't set obj in guildwarDefenseLoadoutSection if snapshot obj is older than current obj
                        // someone/something waited too long between downloading this snapshot and applying it
                        return;
                    }
                    guildwarDefenseLoadoutSection.updatedAt = updatedAt;

                    // changed starts true when the saved hero id is not among the snapshot's
                    // cm_hero_id.$ctr values. It also turns true for any equipped slot that is
                    // null, names a skill the loadout hero lacks, or maps to a value not in that
                    // list; slots with empty ids are skipped. Example: hero "h1" with ctr
                    // ["h1","s2"] and a skill mapped to "s3" counts as changed.
                    var ctr = jobject.SelectToken("cm_hero_id.$ctr");
                    bool changed = !ctr.Any(t => t.Value<string>() == guildwarDefenseLoadoutSection.heroId);
                    
                    GuildwarDefenseLoadoutHero tempGuildwarDefenseLoadoutHero = null;
                    if(!string.IsNullOrEmpty(guildwarDefenseLoadoutSection.heroId) && GuildwarDefenseLoadoutHeroes.TryGetValue(guildwarDefenseLoadoutSection.heroId, out tempGuildwarDefenseLoadoutHero))
                    {
                        if(tempGuildwarDefenseLoadoutHero != null && guildwarDefenseLoadoutSection.equippedSkills != null)
                        {
                            for (int i = 0; i < guildwarDefenseLoadoutSection.equippedSkills.Count; i++)
                            {
                                if(guildwarDefenseLoadoutSection.equippedSkills[i] != null)
                                {
                                    if(!string.IsNullOrEmpty(guildwarDefenseLoadoutSection.equippedSkills[i].id))
                                    {
                                        if(tempGuildwarDefenseLoadoutHero.skills.ContainsKey(guildwarDefenseLoadoutSection.equippedSkills[i].id))
                                        {
                                            if (!ctr.Any(t => t.Value<string>() == tempGuildwarDefenseLoadoutHero.skills[guildwarDefenseLoadoutSection.equippedSkills[i].id]))
                                            {
                                                changed = true;
                                            }
                                        }
                                        else
                                        {
                                            changed = true;
                                        }
                                    }
                                }
                                else
                                {
                                    changed = true;
                                }
                            }
                        }
                    }

                    // A change replaces the loadout with a new empty section, but keeps the
                    // snapshot's time, so an older snapshot arriving later is still dropped.
                    if (changed)
                        guildwarDefenseLoadoutSection = new GuildwarDefenseLoadoutSection(guildwarDefenseLoadoutSection.Profile, guildwarDefenseLoadoutSection.Selector) { updatedAt = updatedAt };
                }
            }
			else if(snapshotSection.sectionName == "moba-snapshot")
			{
				if(jobject["cm_remove"] != null && (long)jobject["cm_remove"] <= mobaSection.updatedAt)
				{
					mobaSection = new MobaSection(mobaSection.Profile, mobaSection.Selector);
				}
                else
                {
                    long updatedAt = (long)jobject.SelectToken("cm_updated_at_long");
                    if (updatedAt < mobaSection.updatedAt)
                    {
                        // don't set obj in mobaSection if snapshot obj is older than current
                        // someone/something waited too long between downloading this snapshot and applying it
                        return;
                    }
                    // The snapshot's hero ids are appended to the existing draft, while the host
                    // hero and the strategy are overwritten.
                    mobaSection.updatedAt = updatedAt;

                    JArray array = jobject["cm_hero_ids"] as JArray;
                    mobaSection.heroId = jobject["cm_hero_host"].Value<string>();

                    List<string> newValues = array.Select(jv => jv.Value<string>()).ToList();
                    mobaSection.draft.AddRange(newValues);
                    mobaSection.strategy = jobject["cm_strategy"].Value<int>();
                }
			}
		}

		/// <summary>
		/// Moves each matcher whose name starts with m_ out of the "matchers" array into a new
		/// "filtered_matchers" object, keyed by the name the matchers manager returns and holding
		/// the value it holds. An m_ matcher the manager has no value for stays in the array. The
		/// method then brings the level star missions up to date from the scenario data. The
		/// "matchers" array must exist.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PreparePlayerMatchers(JObject jobject)
        {
            JObject filteredMatchers = new JObject();
            int i = 0;
            // The loop walks a copy of the array (ToList) while removing entries from the real
            // one, so i tracks the position in the shrinking array and only advances when an entry
            // stays. Example: [m_a, x, m_b] removes m_a at 0, keeps x so i becomes 1, then removes
            // m_b at 1.
            foreach (var token in (jobject["matchers"] as JArray).ToList())
            {
                if (token["name"].ToString().StartsWith("m_"))
                {
                    CrmMatchersManager.MatchersToSave value = CrmMatchersManager.Self.GetValue(token["name"].ToString());
                    if (value == null)
                    {
                        i++;
                        continue;
                    }

					switch (token["name"].ToString())
					{
						case "m_currency_PlayerFedId":
							// The fed id gets the _RT_org suffix only once. A value that already
							// contains it is stored as it is, so repeated saves do not stack
							// suffixes.
							if (value.NewValue.ToString().Contains("_RT_org") == false)
							{
								filteredMatchers.Add(value.Name, value.NewValue.ToString() + "_RT_org");
							}
							else
							{
								filteredMatchers.Add(value.Name, value.NewValue.ToString());
							}
							break;
						case "m_guildwar_arenapass_selected_bundle":
						case "m_arenapass_selected_bundle":
							// The stored bundle is cast to a string and parsed as an int, then
							// replaced by what ArenaPassManager gives for saving. int.Parse throws
							// FormatException for non-numeric text.
							int bundleSelected = ArenaPassManager.GetBundleToSave(int.Parse((string)value.NewValue));
							filteredMatchers.Add(value.Name,bundleSelected.ToString());
							break;
						case "m_guildwar_arenapass_vip_purchased":
						case "m_arenapass_vip_purchased":
							int VIPPurchased = ArenaPassManager.IsVIPPurchased(value.NewValue);
							filteredMatchers.Add(value.Name, VIPPurchased.ToString());
							break;
						default:
							filteredMatchers.Add(value.Name, value.NewValue.ToString());
							break;
					}
                    (jobject["matchers"] as JArray).RemoveAt(i);
                    continue;
                }
                i++;
            }

            jobject.Add("filtered_matchers", filteredMatchers);

            #region Navigation Loot
            {
                int starsCount = 0;
                // Walks level ids from 11001 up to the latest major level unlocked; missions keys
                // them by offset, so 11001 is key 0. Each level that has a collection gets its
                // level_stars and level_stars_win missions set from the scenario data. The loop
                // stops once the counted stars reach 24, checked before each level, so the level
                // that crosses 24 is still updated. Example: levels with 20, 3 and 2 stars reach
                // 25, and the next level is skipped.
                for (int level = 11001; level <= CrmMatchersManager.LatestMajorLevelUnlocked; ++level)
                {
                    if (starsCount >= 24)
                        break;

                    LevelMatchers lm = GetLevelMatchers(level);
                    int key = level - 11001;
                    if (ContainsKey(missions, key))
                    {
                        missions[key].SetMission("level_stars", lm.level_max_stars).SetMission("level_stars_win", lm.level_max_stars_win);
                        starsCount += missions[key].levelStars;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Whether the dictionary is there and holds the key.
        /// </summary>
        private static bool ContainsKey<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary != null && key != null && dictionary.ContainsKey(key);
        }

        /// <summary>
        /// The player's currencies, as a spend goes through them (CurrencySpending.Spend); a currency of
        /// the player is the main profile's Currency.
        /// </summary>
        public new Currency Currency
        {
            // Returns a new Currency on each read, carrying only the link to this profile. It
            // hides the base class member of the same name.
            get { return new Currency { Profile = this }; }
        }

        /// <summary>
        /// The player's currencies, each with its definition's name (its id when the game defines none).
        /// </summary>
        IEnumerable<Currency> CurrencyStates
        {
            get
            {
                // Each enumeration reads currencies again, and a null dictionary yields nothing.
                // The name falls back to the id when there is no meta component, no definition, or
                // no LocId.
                if (currencies == null)
                    yield break;
                foreach (KeyValuePair<string, int> pair in currencies)
                {
                    Game.Currency definition = metaComponent == null ? null : metaComponent.GetCurrency(pair.Key);
                    yield return new Currency { id = pair.Key, name = definition == null || definition.LocId == null ? pair.Key : definition.LocId, count = pair.Value };
                }
            }
        }

        /// <summary>
        /// The game's guild currency (an empty one when the game defines none).
        /// </summary>
        Currency guildCurrency
        {
            get
            {
                // Looks only at the currencies the player holds and takes the first, in dictionary
                // order, whose definition is a guild currency. With none, both the id and the name
                // are null.
                Game.Currency definition = null;
                if (metaComponent != null && currencies != null)
                    definition = currencies.Keys.Select(metaComponent.GetCurrency).FirstOrDefault(c => c != null && c.Category == Game.Currency.Type.GuildCurrency);
                return new Currency { id = definition == null ? null : definition.Id, name = definition == null ? null : definition.LocId };
            }
        }

        /// <summary>
        /// The progress of a group of the player's missions (a level's missions, keyed by the level's
        /// offset from the first level).
        /// </summary>
        public class MissionCollection
        {
            public Dictionary<string, Mission> missions = new Dictionary<string, Mission>();

            /// <summary>
            /// The stars won on the level: the progress of its "level_stars" mission.
            /// </summary>
            public int levelStars
            {
                get
                {
                    Mission mission;
                    // A collection without a level_stars mission counts 0 stars, so it does not
                    // stop the star loop in PreparePlayerMatchers.
                    return missions.TryGetValue("level_stars", out mission) ? mission.currentProgress : 0;
                }
            }

            /// <summary>
            /// Sets the progress of the mission of that name (made when missing); returns the collection.
            /// </summary>
            public MissionCollection SetMission(string name, int progress)
            {
                Mission mission;
                if (!missions.TryGetValue(name, out mission))
                    missions[name] = mission = new Mission { name = name };
                mission.currentProgress = progress;
                // A mission is Completed only when it has a positive maximum and has reached it.
                // Example: level_stars set to 3 with maxProgress 0 stays InProgress, while 5 of 5
                // becomes Completed.
                mission.status = mission.maxProgress > 0 && progress >= mission.maxProgress ? Mission.Status.Completed : Mission.Status.InProgress;
                return this;
            }
        }

        /// <summary>
        /// One mission of the player: its name, status and progress out of its maximum.
        /// </summary>
        public class Mission
        {
            public enum Status
            {
                InProgress,
                Completed
            }

            public string name;
            public Status status;
            public int maxProgress;
            public int currentProgress;
        }

        Dictionary<int, MissionCollection> missions = new Dictionary<int, MissionCollection>();
        /// <summary>
        /// The progress of the player's missions, by level offset.
        /// </summary>
        [SyncReliable]
        [TemplateIgnore(true)]
        public Dictionary<int, MissionCollection> Missions
        {
            get { return missions; }
            // A null from sync becomes an empty dictionary, so the mission loops here need no null
            // check.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { missions = value ?? new Dictionary<int, MissionCollection>(); }
        }

        /// <summary>
        /// The player's stars on the mission of that level id in its scenarios: the most of any run, and
        /// of a won run (one that won stars).
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private LevelMatchers GetLevelMatchers(int level)
        {
            LevelMatchers levelMatchers = new LevelMatchers();
            // Mission ids are compared as the invariant-culture text of the level, so level 11005
            // matches MissionID "11005". A level that was never played gives 0 and 0.
            string missionId = level.ToString(System.Globalization.CultureInfo.InvariantCulture);
            foreach (AllScenarios allScenarios in scenarios.Values)
            {
                foreach (AllScenarios.Scenario scenario in allScenarios.Scenarios ?? new List<AllScenarios.Scenario>())
                {
                    foreach (AllScenarios.Scenario.MissionData mission in scenario.Missions.Where(m => m.MissionID == missionId))
                    {
                        levelMatchers.level_max_stars = System.Math.Max(levelMatchers.level_max_stars, mission.StarsCount);
                        // a run that won stars is a won run
                        if (mission.StarsCount > 0)
                            levelMatchers.level_max_stars_win = System.Math.Max(levelMatchers.level_max_stars_win, mission.StarsCount);
                    }
                }
            }
            return levelMatchers;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void PrepareCurrencies(JObject jobject)
        {
            JArray jcurrencies = new JArray();
            foreach (PlayerProfileComponent.Currency currency in CurrencyStates)
            {
                // Keeps only the "Cash", "Coins", "Lightning Currency Name" and roll-in-the-dark
                // currencies, by name, and the guild currency, by id; every other currency is
                // skipped. guildCurrency is rebuilt for each currency checked. When the game has
                // no guild currency its id is null, and no currency matches it.
                if (currency.name != "Cash" && currency.name != "Coins" && currency.name != "Lightning Currency Name" &&
					currency.id.Equals(guildCurrency.id) == false &&
					currency.name.Equals(Currency.ROLL_IN_THE_DARK_COINS) == false)
                {
                    continue;
                }

				// The recharge value is written as invariant-culture text, so the decimal
				// separator does not depend on the device's locale.
				var jcurrency = new JObject
				{
					["id"] = currency.id,
					["count"] = currency.count,
					["rd"] = currency.livesRemainder,
					["ri"] = currency.livesRechargeInterval,
					["rn"] = currency.livesRecharge.ToString(System.Globalization.CultureInfo.InvariantCulture)
				};
				jcurrencies.Add(jcurrency);
            }
            jobject["currencies"] = jcurrencies;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void PrepareStarterPacks(JObject jobject)
        {
			// Writes the flag as 1 or 0, but only when it is set or a starter pack is on offer.
			// Otherwise the key stays absent from the profile JSON.
			if(starterPackPurchased || crmGlobalStatesSection.isStarterPackActive)
			{
				jobject["starterPackPurchased"] = starterPackPurchased ? 1 : 0;
			}
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void PrepareMissionMatchers(JObject jobject)
        {
            JArray jmissions = new JArray();
            foreach (PlayerProfileComponent.MissionCollection collection in missions.Values)
            {
                foreach (PlayerProfileComponent.Mission mission in collection.missions.Values)
                {
                    // Lists only missions still in progress with a positive maximum and some
                    // progress. Example: 2 of 5 is listed, but 0 of 5, a completed 5 of 5, and any
                    // mission with maximum 0 are not. Star missions created by
                    // PreparePlayerMatchers start with a maximum of 0, so they are left out.
                    if (mission.status != Mission.Status.InProgress || mission.maxProgress <= 0 || mission.currentProgress <= 0)
                        continue;

                    jmissions.Add(JObject.FromObject(mission));
                }
            }
            jobject["incompleteMissions"] = jmissions;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void PrepareHeroMatchers(JObject jobject)
        {
            JObject jHeroes = new JObject();
            foreach (HeroCollectionInfo collection in HeroCollection.Values)
            {
                // For each collection, only the first instance with at least one star is written,
                // under the collection's id, and the loop breaks there. Collections with no
                // starred instance do not appear.
                foreach (HeroInstanceInfo championProfile in collection.HeroInstanceInfos)
                {
                    if (championProfile.HeroStarLevel < 1)
                        continue;

                    jHeroes[collection.Id] = JObject.FromObject(championProfile);
                    break;
                }
            }
            jobject["heroProgress"] = jHeroes;
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		async private void SaveServerSection(ServerSection section, string serverType, string roomId, string deviceId, CancellationToken ct)
		{
			// Stamps the save date on every call, but only a modified section records its type,
			// room and device and goes on to be sent.
			section.dateToSave = DateTime.UtcNow;
			if (section.IsModified)
			{
				Log.Info(string.Join(" ", "Saved Server Section", serverType, roomId, deviceId));

				section.serverType = serverType;
				section.roomId = roomId;
				section.deviceId = deviceId;

				//Save to Server
				await Task.Delay(1);
				if (ct.IsCancellationRequested == false)
				{
					Log.Info("begin save");
					var json = JsonConvert.SerializeObject(section);
					CommandManager.SendSaveServerSection(Session.Name, json);
					EnableProfileSave();
				}
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		async private void LoadServerSection(ServerSection section, CancellationToken ct)
		{
            section.dateToSave = DateTime.UtcNow;

            bool serverSectionLoadSent = false;
			// Asks the server for the section. When a type is set, it uses the type, room and
			// device stored on the section. Otherwise it sends one request per current chat config
			// that matches an arena room. If no request was made, it falls back to the default
			// arena room.
			if (section.serverType != null)
			{
				serverSectionLoadSent = true;
				CommandManager.SendLoadServerSection(Session.Name, section.serverType, section.roomId, section.deviceId);
			}
			else
			{
				List<ChatConfig> chatConfigs = ChatSession.GetCurrentChatConfigs();

				foreach (ChatConfig chatConfig in chatConfigs)
				{
					if (chatConfig.id.Equals(ChatType.ServerType.ArenaRoom))
					{
						serverSectionLoadSent = true;
						CommandManager.SendLoadServerSection(Session.Name, "arena", chatConfig.name, section.deviceId);
					}
				}
			}

			if (serverSectionLoadSent == false)
			{
				CommandManager.SendLoadServerSection(Session.Name, "arena", ChatType.ServerType.ArenaRoom.ToString(), section.deviceId);
			}
		}

		/// <summary>
		/// The values the CRM matches every player on, by matcher name.
		/// </summary>
		readonly Dictionary<string, object> globalMatchers = new Dictionary<string, object>();

		/// <summary>
		/// The setter turns a null into an empty dictionary, so the lookups in
		/// PrepareGuildwarDefenseLoadout and PrepareSnapshot can use it directly.
		/// </summary>
		Dictionary<string, GuildwarDefenseLoadoutHero> guildwarDefenseLoadoutHeroes = new Dictionary<string, GuildwarDefenseLoadoutHero>();
		/// <summary>
		/// The heroes the guild-war defense loadout may hold, by hero id.
		/// </summary>
		[SyncReliable]
		[TemplateIgnore(true)]
		public Dictionary<string, GuildwarDefenseLoadoutHero> GuildwarDefenseLoadoutHeroes
		{
			get { return guildwarDefenseLoadoutHeroes; }
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { guildwarDefenseLoadoutHeroes = value ?? new Dictionary<string, GuildwarDefenseLoadoutHero>(); }
		}

		/// <summary>
		/// Whether the player plays the moba: its moba score is not marked invalid (-1, IgnoreMobaScore).
		/// </summary>
		bool IsMobaPlayer
		{
			get { return mobaScoreCount != -1; }
		}

		/// <summary>
		/// The arena defense made current: stamped with the arena's current defense hash.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void FillArenaLoadout(ArenaDefenseSection section)
		{
			section.hashCode = (uint)ArenaManager.ArenaDefenseHashCode;
		}

		/// <summary>
		/// The guild-war defense made current: stamped with the guild war's current defense hash.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void FillGuildwarLoadout(GuildwarDefenseSection section)
		{
			section.hashCode = (uint)GuildwarManager.GuildwarDefenseHashCode;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PrepareChampionLending(ChampionLendingSection section)
		{
			// The section goes to the CRM matchers only when it is unchanged and its request is
			// more than 12 hours old (UTC). Otherwise the matcher gets an empty JArray. Example: a
			// request made 13 hours ago gives the section, one made 11 hours ago gives the empty
			// array.
			if (section.IsModified == false && section.requestTime < (System.DateTime.UtcNow - TimeSpan.FromHours(12)))
			{
				globalMatchers["m_championLending"] = section;
			}
			else
			{
				globalMatchers["m_championLending"] = new JArray();
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PrepareArenaDefenseLoadout(ArenaDefenseLoadoutSection section)
		{
			// Runs only for a modified loadout, and only once the arena defense section has a hash
			// (0 means none yet). Each hero collection then takes the arenaDefenseLoadoutSection
			// field's hash, saving is enabled, and the server is asked to save the arena defense.
			if (section.IsModified
				&& arenaDefenseSection.hashCode != 0)
			{
				Log.Info("Attempt Save Arena Defense Loadout");

				//Initialize Defense Hashcodes for each collection
				foreach(var heroProfile in HeroCollection.Values)
				{
					heroProfile.arenaDefenseHashCode = arenaDefenseLoadoutSection.hashCode;
                }


				//Begin Client Update
				EnableProfileSave();
				CommandManager.SendSaveArenaDefense(Session.Name);
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PrepareArenaDefenseSection(ArenaDefenseSection section)
		{
			// Runs once per change of the arena's hash, and a hash of 0 also differs from any
			// current hash. FillArenaLoadout only copies the current hash, and enabling the save
			// lets the new stamp be written.
			if (section.hashCode != ArenaManager.ArenaDefenseHashCode)
			{
				//We have no defense set OR we are using an older hashing method

				Log.Info("Attempt Save Arena Defense Section");

				FillArenaLoadout(section);
				EnableProfileSave();
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PrepareGuildwarDefenseLoadout(GuildwarDefenseLoadoutSection section)
		{
			var info = section.GetInfo();
			// All of these must hold: the loadout is modified and hashed, its hero id is not empty
			// and is among the loadout heroes, and a loadout hero Exists for the info. A null hero
			// id passes the "" test but fails ContainsKey.
			if (section.IsModified && section.hashCode != 0 && info.heroId != "" &&
				ContainsKey(GuildwarDefenseLoadoutHeroes, info.heroId) &&
				GuildwarDefenseLoadoutHero.Exists(info))
			{
				Log.Info("Attempt Save Guildwar Defense Loadout");
				EnableProfileSave();
				CommandManager.SendSaveGuildwarDefense(Session.Name);
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PrepareGuildwarDefenseSection(GuildwarDefenseSection section)
		{
			// Works the same way as PrepareArenaDefenseSection, for the guild war's hash.
			if(section.hashCode != GuildwarManager.GuildwarDefenseHashCode)
			{
				//We have no defense set OR we are using an older hashing method
				Log.Info("Attempt Save Guildwar Defense Section");
				FillGuildwarLoadout(section);
				EnableProfileSave();
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PrepareMobaSection(MobaSection section)
		{
            // For a modified section, stamps the best champion of the section's hero collection
            // with the section's hash, when that collection exists. Saving is enabled and the moba
            // save is sent even when no champion is found.
            if (section.IsModified)
            {
                Log.Info("Attempt Save Moba Profile");
                HeroInstanceInfo selectedChampion = null;
                if (HeroCollection.TryGetValue(section.heroId, out HeroCollectionInfo collection))
                {
                    selectedChampion = collection.GetBestChampion();
                }

                if (selectedChampion != null)
                    selectedChampion.mobaDefenseHashCode = section.hashCode;
                EnableProfileSave();
                CommandManager.SendSaveMoba(Session.Name);
            }
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void PrepareChatSection(ChatSection section)
		{
			// Copies the muted players' names into the muter info only when it exists, and only
			// that case enables saving. The saved-chats request goes out for any modified section.
			if (section.IsModified)
			{
				if (section.muterInfo != null)
				{
					section.muterInfo.SetNames(ChatSession.PlayersMuted);
					EnableProfileSave();
				}

                CommandManager.SendPrepareSavedChats(Session.Name);// update SavedChats in case anybody is added/removed
			}
		}

		bool needToRefreshCRM;
		[SyncReliable]
		[TemplateIgnore(true)]
		public bool NeedToRefreshCRM
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				needToRefreshCRM = value;
			}
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void CheckNewServerDay(System.Object info)
        {
			// The pending name is cleared before SetDatacenter runs, so its same-name early return
			// does not fire and the move is carried out.
			if (changeDatacenter != null)
			{
				string pendingDatacenter = changeDatacenter;
				changeDatacenter = null;
				SetDatacenter(pendingDatacenter);//do server change if sv has ordered us to
			}


            // When the server's date differs from the local date, the local time is sent to the
            // server as invariant-culture text. On the same date, nothing is sent.
            if (GameApplication.Instance.ServerTime.Date == Time.Now.Date)
                return;

			CommandManager.SendClientDateTimeToServer(Session.Name, DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
		#endregion

		#region TimeOut Popup Variables
		/// <summary>
		/// OnProfileChanged reads it against the save threshold. SaveOnline sets it back to 0
		/// through the logging setter.
		/// </summary>
		int transactionCountSinceLastSave;
		private int TransactionCountSinceLastSave
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				// Logs only real changes, so setting 0 when it is already 0 writes nothing to the
				// log.
				if (value != transactionCountSinceLastSave)
				{
					Log.Info("Transaction Count Changed:" + transactionCountSinceLastSave + "->" + value);
					transactionCountSinceLastSave = value;
				}
			}
		}
		#endregion

		#region LOCK PROFILE SAVE
		string profileOwnerRoomId;
		public string ProfileOwnerRoomId
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				//If roomID has been set, the profile has been loaded and can be saved
				if (string.IsNullOrEmpty(profileOwnerRoomId) && string.IsNullOrEmpty(value) == false)
				{
					EnableProfileSave();
				}

				profileOwnerRoomId = value;
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void EnableProfileSave()
		{
			// Called by each section step that queues a server save, and when a room id first
			// arrives.
			canSave = true;
		}
		#endregion

		/// <summary>
		/// Carries out a pending datacenter move when the profile is not stored at that datacenter.
		/// It then builds an empty profile from the template, stamps the login time, re-equips
		/// heroes' gear and hands over to the base class. After that it adds the demon hero to
		/// profiles whose creation version is -1, records the tutorial offline transaction once,
		/// resets the season arena scores and rewires the language handler. Finally it checks auto
		/// login and marks all data loaded.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected override void OnProfileLoaded()
        {
            // additional code not handled by the default code here
			if ((changeDatacenter != null) && (saveHelper.OnlineSystemName != profileStorageHelper.systemName || saveHelper.OnlineStorageName != changeDatacenter)) //if we save online we will change the saveHelper
            {
                // The pending name is cleared before the call, so SetDatacenter's same-name check
                // does not return early.
                string pendingDatacenter = changeDatacenter;
                changeDatacenter = null;
                SetDatacenter(pendingDatacenter);//do server change if sv has ordered us to
                // Cleared again because SetDatacenter records the name it is given, so no move
                // stays pending after a load.
                changeDatacenter = null;
            }

			// A new player (nothing saved yet) starts from the profile's default template.
			if (Properties.Count == 0)
				CreateLocalProfileFromTemplate();

			// This login is the last one the calendars count from at the next start.
			Set(nameof(LastLoginForCalendar), DateTime.Now);

			// Each hero takes back the gear its saved slots name.
			ForAllHeroesOwned(hero => { if (hero.GearUIDs != null) hero.SetGearList(GetEquippedHeroGear(hero.UniqueID).ToList()); });

			base.OnProfileLoaded();

            if (creationVersion == -1)
			{
                var cm = GameDatabase.Heroes.FirstOrDefault(hero => hero.Name == "demon");
                if (cm != null && !Heroes.Any(hero => hero.HeroID == cm.Name))
                    AddHeroById(cm.Name);//Add Servant to prevent versus crash if player has not been assigned an enemy yet
            }

			// A player who finished the tutorial with auto-save on, but never started it on this
			// device, gets a tutorial entry of "1.0" in the offline transaction holder, saved at
			// once. The key check keeps it to a single entry.
			if (autoSave && finishedTutorial && !CrmOfflineTransactionHolder.GetCorrectedCrmOfflineTransactionHolder().Data.ContainsKey("tutorial"))
			{
				if (localTempData.started_tutorial == false)
				{
					var holder = CrmOfflineTransactionHolder.GetCorrectedCrmOfflineTransactionHolder();
					holder.Data["tutorial"] = CrmOfflineTransactionHolder.GetValueToAddString("1.0", false);
					holder.Save();
				}
			}

            if (MatchersProfile.CurrentSeasonSaveData != null && MatchersProfile.NewSeasonSaveData != null)
            {
                // Both the current and the new season take the matchers manager's arena score, but
                // only when both season records exist.
                MatchersProfile.CurrentSeasonSaveData.ArenaScore = CrmMatchersManager.ARENA_SCORE;
                MatchersProfile.NewSeasonSaveData.ArenaScore = CrmMatchersManager.ARENA_SCORE;
            }
			


			// Removing before adding keeps exactly one subscription of this handler, however often
			// the profile loads.
			EventReward.OnLanguageChanged -= EventRewardOnLanguageChanged;
			EventReward.OnLanguageChanged += EventRewardOnLanguageChanged;

			CheckTriggerAutoLogin();

            TicketsManager.Instance.LocalFedID = Session.FedId;

			// OnLoaded fires before allDataLoaded is set and OnDataLoaded after it, so only
			// OnDataLoaded handlers see the flag as true.
			OnLoaded?.Invoke();
			allDataLoaded = true;
			OnDataLoaded?.Invoke();
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void EventRewardOnLanguageChanged(object sender, System.EventArgs e)
		{
			// Refreshes the first IAP store component found among all components. When there is
			// none, nothing happens.
			IapStoreComponent currencyIAP = GameObject.AllComponents.OfType<IapStoreComponent>().FirstOrDefault();
			if(currencyIAP != null)
				currencyIAP.Refresh();
		}

		/// <summary>
		/// With a session, no external-link remote data, and a last storage that differs from the
		/// current one but matches by system or by region, there are two outcomes. If the system or
		/// the platform datacenter matches, it asks the server to trigger auto login and returns;
		/// otherwise it forgets the last storage and system. Without a session, a remembered
		/// storage that differs from the current one links a second session instead.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void CheckTriggerAutoLogin()
		{
			OnlinePlatformComponent opc = World.OnlinePlatform;
			IOnlinePlatformCommunicator communicator = OnlinePlatformCommunicator.Instance;
			bool hasSecondSession = communicator.HasAutoLoginSession();
			// The remote data is read only when an auto-login session exists, and is null
			// otherwise.
			AbstractRemoteSessionData remoteData = hasSecondSession == false ? null : communicator.GetData();
			//below I will kick off Transfer if we do transfer
			string lastStorage = localTempData.localLastStorage;

			if (Session != null && (remoteData == null || remoteData.IsExternalLink == false) && lastStorage != saveHelper.OnlineStorageName && (localTempData.localLastSystem == saveHelper.OnlineSystemName || localTempData.localLastStorage == Region))
			{
				if(localTempData.localLastSystem == saveHelper.OnlineSystemName || opc.Datacenter == Region)
				{
					Log.Warning("Already External Session - Transfering ");
					communicator.FirstStage("isFirstLogin");
					OnTriggerAutoLogin(null);
					return;
				}//using twitter no need to do another login since we are already logged in 
				localTempData.localLastSystem = localTempData.localLastStorage = null;
			}

			if (string.IsNullOrEmpty(lastStorage) || (lastStorage == saveHelper.OnlineStorageName) || Session != null)
				return;
			communicator.LinkSecondSession();
		}

		/// <summary>
		/// Tells the server to check auto login, passing whether the social component is connected;
		/// with no social component, it passes false.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void OnTriggerAutoLogin(LegalProfile legalProfile)
		{
			SocialComponent social = GameObject.GetComponent<SocialComponent>();
			CommandManager.SendCheckTriggerAutoLogin(Session.Name, social != null && social.IsConnected);
		}

		/// <summary>
		/// Marked as a remote call. It only sets the local autoLoginTriggered flag.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		private void OnTriggerAutoLoginRemote()
		{
			localTempData.autoLoginTriggered = true;
		}

		/// <summary>
		/// allDataLoaded is cleared and the editor helper hidden before the base unload runs.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected override void OnProfileUnloaded()
        {
            // additional code not handled by the default code here
            allDataLoaded = false;
            EditorUIHelper.Instance.Hide();
            base.OnProfileUnloaded();
        }

		/// <summary>
		/// Set only through the synced setter. The cascade methods use it without a null check.
		/// </summary>
		Dictionary<string, CascadeItem> cascadeInfo;
		[Ixtarex.Engine.SyncReliable]
		public Dictionary<string, CascadeItem> CascadeItems
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				cascadeInfo = value;
			}
		}


		/// <summary>
		/// Only ever extends an existing item's end date, and keeps its index. Example: an item
		/// ending on day 5 stays at day 5 when day 3 is added, and moves to day 7 when day 7 is
		/// added. A new id starts at index 0.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void AddCascadeItem(string cascadeId, DateTime endDate)
        {
            CascadeItem currentCascadeItem;
            if(cascadeInfo.TryGetValue(cascadeId, out  currentCascadeItem))
            {
                if (currentCascadeItem.EndDate < endDate)
                {
                    currentCascadeItem.EndDate = endDate;
                }
            }
            else
            {
                cascadeInfo[cascadeId] = new CascadeItem()
                {
                    EndDate = endDate,
                    Index = 0
                };
            }
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetCurrentCascadeItem(string cascadeId, int cascadeIndex)
        {
            CascadeItem currentCascadeItem;
            // Unknown ids are ignored rather than added.
            if (cascadeInfo.TryGetValue(cascadeId, out currentCascadeItem))
            {
                currentCascadeItem.Index = cascadeIndex;
            }
        }

		/// <summary>
		/// Collects the expired keys first and removes them after the loop, because removing from a
		/// dictionary while enumerating it throws. An item that ends exactly at now is kept.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void RefreshCascadeItems(DateTime now)
        {
            List<string> removeEntries = new List<string>();

            foreach (var cascadeItem in cascadeInfo)
            {
                if(cascadeItem.Value.EndDate < now)
                {
                    removeEntries.Add(cascadeItem.Key);
                }
            }

            foreach(var cascadeIdToRemove in removeEntries)
            {
                cascadeInfo.Remove(cascadeIdToRemove);
            }
        }

		/// <summary>
		/// Maps an item id to the dates its buys count against. For per-days items, the dates lie
		/// limitationDays ahead.
		/// </summary>
		Dictionary<string, List<DateTime>> boughtItemsWithLimitations;
        [SyncReliable]
		public Dictionary<string, List<DateTime>> BoughtItemsWithLimitations
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				boughtItemsWithLimitations = value;
			}
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void UpdateItemsWithLimitations(string itemId)
        {
            // Only the infinite daily and weekly boost keys are recorded, each as one buy with
            // today's date; any other id is only logged. The two cases differ only in the
            // limitation passed on.
            switch (itemId)
            {
            case string key when key == ConstValues.BOOST_KEY_INFINITE_DAILY:
                UpdateItemsWithLimitations(itemId, BuyLimitation.PerDay, 1);
                break;

            case string key when key == ConstValues.BOOST_KEY_INFINITE_WEEKLY:
                UpdateItemsWithLimitations(itemId, BuyLimitation.PerWeek, 1);
                break;
            default:
                Log.Info("Item with id " + itemId + " is not handled in " + Time.Today);
                break;
            }
        }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void UpdateItemsWithLimitations(string itemId, BuyLimitation limitation, int limitationCount, int limitationDays = 0)
        {
            // Adds limitationCount entries: today for per-day and per-week items, or today plus
            // limitationDays for per-days items. Example: per-days with 7 days and a count of 2
            // adds two entries dated a week ahead. Stale entries are pruned afterwards.
            switch (limitation)
            {
                case BuyLimitation.PerDay:
                case BuyLimitation.PerWeek:
                    if (!boughtItemsWithLimitations.ContainsKey(itemId))
                        boughtItemsWithLimitations[itemId] = new List<DateTime>();

                    for (int i = 0; i < limitationCount; i++)
                        boughtItemsWithLimitations[itemId].Add(Time.Today);
                    
                    break;
                case BuyLimitation.PerDays:
                    if (!boughtItemsWithLimitations.ContainsKey(itemId))
                        boughtItemsWithLimitations[itemId] = new List<DateTime>();

                    for (int i = 0; i < limitationCount; i++)
                        boughtItemsWithLimitations[itemId].Add(Time.Today.AddDays((double)limitationDays));

                    break;
                default:
                    Log.Info("Item with id " + itemId + " is not handled in " + Time.Today);
                    break;
            }

            ResetItemsIfNeeded();
            RefreshItemsWithLimitations(Time.Now);
        }

		/// <summary>
		/// The record of the bought items with limitations made anew when there is none.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void ResetItemsIfNeeded()
		{
			if (boughtItemsWithLimitations == null)
				boughtItemsWithLimitations = new Dictionary<string, List<DateTime>>();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void RefreshItemsWithLimitations(Time now)
        {
            List<string> itemsToRemove = new List<string>();
            // Items under a shop date limitation are kept until their end date plus the CRM grace
            // period, in milliseconds, has passed, and are then removed whole. Other items lose
            // every date before now and are removed once empty.
            foreach (KeyValuePair<string, List< Time>> kvp in boughtItemsWithLimitations)
            {
                if (ShopManager.Instance.CheckForAppliedDateLimitation(kvp.Key))
                {
                    Time endDate = ShopManager.Instance.GetEndDate(kvp.Key);

                    if (now < endDate.AddMilliseconds(ConstValues.CRM_GRACE_PERIOD))
                        continue;

                    itemsToRemove.Add(kvp.Key);
                }
                else
                {
                    // Walks backwards so each RemoveAt does not shift the entries still to be
                    // checked. Dictionary removals wait until after the loop.
                    for (int i = kvp.Value.Count - 1; i >= 0; i--)
                    {
                        if (kvp.Value[i] >= now)
                            continue;

                        kvp.Value.RemoveAt(i);
                    }
                    if (kvp.Value.Count == 0)
                        itemsToRemove.Add(kvp.Key);
                }
            }

            foreach (string itemToRemove in itemsToRemove)
                boughtItemsWithLimitations.Remove(itemToRemove);
        }

        List<FriendGift> friendGiftSent;
        [SyncReliable]
        public List<FriendGift> FriendGiftSent
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				friendGiftSent = value;
			}
        }

		[SyncReliable]
		[TemplateIgnore(false)]
		public bool HasNewItemsInInboxAfterRestartingApp
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				hasNewItemsInInboxAfterRestartingApp = value;
			}
		}

        //ADS SYSTEM
		[SyncReliable]
		[TemplateIgnore(false)]
        public Dictionary<string, int> AdItems
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				adItems = value;
			}
        }

		[SyncReliable]
		[TemplateIgnore(false)]
		public Dictionary<string, int> ArenaListClearedReward
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				arenaListClearedReward = value;
			}
		}

		[SyncReliable]
		[TemplateIgnore(false)]
		public int AdRefreshBlackMarket
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				adRefreshBlackMarket = value;
			}
        }

		[SyncReliable]
		[TemplateIgnore(false)]
		public int AdSkipChallenger
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				adSkipChallenger = value;
			}
        }

		[SyncReliable]
		[TemplateIgnore(false)]
		public int AdDoubleReward
        {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				adDoubleReward = value;
			}
        }

		public event AdsRewardReceivedDelegate AdsRewardReceived;
		public event AdsRewardReceivedDelegate ArenaListClearedRewardReceived;
		public event AdRefreshBlackMarketDelegate AdRefreshBlackMarketReceived;
        public event AdSkipChallengerReceivedDelegate AdSkipChallengerReceived;

		/// <summary>
		/// What the profile keeps on this device only, outside its saved section: whether a tutorial
		/// was started, the storage and system of the last session, whether auto login was triggered.
		/// </summary>
		public class LocalTempData
		{
			public bool started_tutorial;
			public bool autoLoginTriggered;
			public string localLastStorage;
			public string localLastSystem;
		}

		/// <summary>
		/// One instance for the component's whole life; none of its fields are synced.
		/// </summary>
		readonly LocalTempData localTempData = new LocalTempData();

		/// <summary>
		/// The profile's section as it is written to its storage, with the datacenter it goes to.
		/// </summary>
		public class SavedProfileData
		{
			public string Datacenter;
			public JObject Properties;
		}

		/// <summary>
		/// Saves the profile through its own storage: the player's game section on the storage
		/// service of the online platform's datacenter.
		/// </summary>
		public class SaveHelper
		{
			/// <summary>
			/// Where a save goes: the server's storage.
			/// </summary>
			public enum Type
			{
				Server
			}

			readonly PlayerProfileComponent profile;

			public SaveHelper(PlayerProfileComponent profile)
			{
				this.profile = profile;
			}

			/// <summary>
			/// The same text as ProfileStorageHelper.systemName, so the system comparisons in
			/// SetDatacenter and OnProfileLoaded match whenever both sides come from these helpers.
			/// </summary>
			public string OnlineSystemName
			{
				get { return nameof(StorageService); }
			}

			public string OnlineStorageName
			{
				// Null when the world has no online platform, and then Exists is false for every
				// datacenter.
				get { return profile.World.OnlinePlatform == null ? null : profile.World.OnlinePlatform.Datacenter; }
			}

			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			public SavedProfileData PrepareForSave()
			{
				// Deep-clones the properties, so the saved data is a snapshot from this moment.
				// With no properties, Save later returns without writing.
				return new SavedProfileData { Datacenter = OnlineStorageName, Properties = profile.Properties == null ? null : (JObject)profile.Properties.DeepClone() };
			}

			/// <summary>
			/// Writes the data to the storage; a forced save goes even while the profile's saving is off.
			/// </summary>
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			public async void Save(SavedProfileData data, bool force)
			{
				// Returns quietly when there is no data or no session, or when saving is off and
				// the save is not forced. The caller is not told that the save was skipped.
				if (data == null || data.Properties == null || profile.Session == null || (!force && !profile.EnableSave))
					return;
				try
				{
					// Writes the properties as compact JSON to the game section entry. Save is
					// async void, so the caller continues at once and errors only reach the log.
					await profile.Session.GetService<StorageService>().setPlistEntry(Profile.GameSectionName, data.Properties.ToString(Formatting.None), null, profile.Session.Credential, CancellationToken.None);
				}
				catch (Exception ex)
				{
					profile.Log.Error("The profile could not be saved: " + ex.Message, exception: ex);
				}
			}

			/// <summary>
			/// Whether the profile is stored at that datacenter: the one the online platform uses.
			/// </summary>
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			public bool Exists(string datacenter)
			{
				return datacenter != null && datacenter == OnlineStorageName;
			}
		}

		SaveHelper saveHelper
		{
			// A new helper on every read. It keeps no state beyond the profile link, so SaveHelper
			// results always reflect the current platform.
			get { return new SaveHelper(this); }
		}

		/// <summary>
		/// Where the profile can be stored: the storage service, at the requested datacenter or else
		/// the one the online platform uses.
		/// </summary>
		public class ProfileStorageHelper
		{
			readonly PlayerProfileComponent profile;

			public ProfileStorageHelper(PlayerProfileComponent profile)
			{
				this.profile = profile;
			}

			public string systemName
			{
				get { return nameof(StorageService); }
			}

			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			public string FindBestDatacenter(string datacenter)
			{
				// Example: "A" returns "A", while null or "" returns the platform's datacenter, or
				// null when there is no platform.
				if (!string.IsNullOrEmpty(datacenter))
					return datacenter;
				return profile.World.OnlinePlatform == null ? null : profile.World.OnlinePlatform.Datacenter;
			}
		}

		ProfileStorageHelper profileStorageHelper
		{
			// A new helper on every read, holding only the profile link.
			get { return new ProfileStorageHelper(this); }
		}

		/// <summary>
		/// The profile's local copy: the profile file on this device.
		/// </summary>
		public class LocalSaveHelper
		{
			readonly PlayerProfileComponent profile;

			public LocalSaveHelper(PlayerProfileComponent profile)
			{
				this.profile = profile;
			}

			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			public void Delete()
			{
				// Does nothing when the profile has no file name or the file is absent, so a
				// second delete has no effect.
				if (!string.IsNullOrEmpty(profile.Filename) && System.IO.File.Exists(profile.Filename))
					System.IO.File.Delete(profile.Filename);
			}
		}

		LocalSaveHelper localSaveHelper
		{
			// A new helper on every read, holding only the profile link.
			get { return new LocalSaveHelper(this); }
		}
    }
}
