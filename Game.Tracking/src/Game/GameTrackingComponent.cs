/*
 * Turns the player's profile events and the UI's menu focus changes into named analytics events,
 * each sent both to the base TrackingComponent and to the DeltaDNA SDK. OnCreate creates the SDK
 * instance and listens for profile loads and menu stack creation. ProfileLoaded starts the SDK for
 * the player and hooks currency, mission and level-up events. Handlers ending in _Server forward
 * to a [Remote] method through RemoteCallContext when the world has a server, and call it directly
 * otherwise. Typed builders such as TrackCurrencySpent pack their parameters into anonymous
 * objects, and TrackEvent reflects those objects into SDK parameters. The shared state is the
 * static screen properties, missionStartTime (set at mission start, read at mission end) and the
 * BalanceCurrencies map that feeds every balance field.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Ixtarex.DeltaDNA;

using UserInterface;
using UserInterface.Bridges.Tracking;
using Tracking;
using System.Runtime.CompilerServices;
using UserInterface.Managers;
using Newtonsoft.Json.Linq;

namespace Game
{
	public partial class GameTrackingComponent: TrackingComponent
	{
        /// <summary>
        /// Static, so shared by every instance. OnVisitScreen writes it and TrackVisitScreen reads
        /// it; it holds the default Screen until the first menu is focused.
        /// </summary>
        public static Game.Tracking.Screen CurrentScreen { [MethodImpl(MethodImplOptions.NoInlining)] private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// The raw event id of the focused menu. It is kept even when it names no Screen member, so
        /// the visit event still carries the menu when the parsed screen falls back to the default.
        /// </summary>
        public static string CurrentMenu { [MethodImpl(MethodImplOptions.NoInlining)] private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public static int CurrentTab { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        /// <summary>
        /// What CurrentScreen held before the latest visit. On the first visit this is the default
        /// Screen.
        /// </summary>
        public static Game.Tracking.Screen PreviousScreen { [MethodImpl(MethodImplOptions.NoInlining)] private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private DateTime LastMercSwitchTime { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            // The game's analytics SDK: its instance records the events the game's parts send.
            new GameDeltaDNA();
            // Every profile the world reports as loaded reaches ProfileLoaded. The handler is
            // removed again in OnDestroy when the world still exists.
            World.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
            // MenuStackInit is reached through the type, so it is static and outlives this
            // component. OnDestroy must remove the handler, or the event keeps calling into a
            // destroyed component.
            RootManager.MenuStackInit += OnMenuStackInit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DisableTracking() { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnResume() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClickPiedestal(Ixtarex.Util.IRoutedEventNode sender, Game.SocialHUBMenuTriggerComponent.ClickPiedestalEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClickCharacter(Ixtarex.Util.IRoutedEventNode sender, Game.SocialHUBCharacterComponent.ClickCharacterEventArgs e){ }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnPostStart() {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // The world is gone already when it is disposed with its scene components.
            if (World != null)
                World.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
            // Runs whether or not the world is still present, because this subscription does not
            // depend on the world.
            RootManager.MenuStackInit -= OnMenuStackInit;
            // The base teardown runs only after this component's handlers are detached.
            base.OnDestroy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProfileLoaded(object sender, System.EventArgs e)
        {
            // The direct cast throws if the args are not ProfileEventArgs. The "as" turns any
            // profile that is not a PlayerProfileComponent into null, and those profiles are
            // ignored.
            var profile = ((ProfileComponent.ProfileEventArgs)e).Profile as PlayerProfileComponent;
            if (profile == null)
                return;
            // The analytics SDK this tracker made starts for the player.
            DDNA.Instance?.Init(profile.FedId.FormattedCredential);
            // Each handler is removed before it is added. If the same profile is loaded again, it
            // still holds exactly one subscription per handler, and no event is tracked twice.
            // Removing a handler that was never added leaves a C# event unchanged.
            profile.OnCurrencySpent -= Profile_OnCurrencySpent;
            profile.OnCurrencySpent += Profile_OnCurrencySpent;
            profile.OnCurrencyReceived -= Profile_OnCurrencyReceived;
            profile.OnCurrencyReceived += Profile_OnCurrencyReceived;
            profile.OnStartMission -= OnStartMission_Server;
            profile.OnStartMission += OnStartMission_Server;
            // The profile's mission end reaches OnEndtMission_Server, which carries the mission
            // state, rewards and result status on to EndMissionEvent.
            profile.OnEndMission -= OnEndtMission_Server;
            profile.OnEndMission += OnEndtMission_Server;
            // Level-ups go through the same server-or-local split as the mission events, ending in
            // a Progression event.
            profile.OnPlayerLevelUp -= OnProgressionEvent_Server;
            profile.OnPlayerLevelUp += OnProgressionEvent_Server;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TwitchRedeemTracking(string coupon, TwitchRedeemRequestResponse response) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBreakableDestroyed(IRoutedEventNode sender, DestructibleComponent.DestructibleDeathEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnEnemyMurder(object sender, CharacterDeathEventArgs e) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitCrashCheck() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RegisterAgeGateEvent() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UnregisterAgeGateEvent() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void World_LoadingScene(object sender, System.EventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void World_LoadedScene(object sender, System.EventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void mk_lobbyUpdated(object sender, GameMatchmakingComponent.MultiplayerLobbyState e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IncTacticalMode(object sender, EventArgs e) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void gs_SlowMotion(object sender, System.EventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void hc_AutoModeActivated(object sender, bool e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void gp_SwitchChampions(object sender, HudGamepadComponent.SwitchCharacterEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SwpCmp_DestroyRootEvent(object sender, System.EventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SwpCmp_CreateRootEvent(object sender, System.EventArgs e) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void EndMissionFromFLash(object sender, UITrackingMissiondEndEventArgs args) { }

        /// <summary>
        /// Called for each UI root whose menu stack is created. The bridge found here becomes the
        /// one whose focus changes drive OnVisitScreen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnMenuStackInit(RootManager sender, object args)
        {
            // The root's tracking bridge tells the menus visited; the stack's end leaves it.
            trackingBridge = sender.BridgesByType.GetValueOrDefault(typeof(TrackingBridge)) as TrackingBridge;
            // BridgesByType may have no TrackingBridge entry, or one of another type. In that case
            // no menu visits are tracked for this root, but the stack's Destroyed event is still
            // hooked below.
            if (trackingBridge != null)
                trackingBridge.MenuFocused += OnVisitScreen;
            // Destroyed is the point where the bridge subscription is undone, so visits are not
            // tracked from a torn-down UI.
            sender.MenuStack.Destroyed += MenuStack_Destroyed;
        }

        /// <summary>
        /// The tracking bridge of the UI root whose menus are followed.
        /// </summary>
        private TrackingBridge trackingBridge;

        /// <summary>
        /// The sender is the menu stack that was hooked in OnMenuStackInit. The handler detaches
        /// from that stack, then from the bridge, and clears the field so the next OnMenuStackInit
        /// starts from nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuStack_Destroyed(object sender, EventArgs e)
        {
            ((Ixtarex.Engine.UI.Controls.MenuStack)sender).Destroyed -= MenuStack_Destroyed;
            if (trackingBridge != null)
                trackingBridge.MenuFocused -= OnVisitScreen;
            // Cleared even when no bridge was found, so the field never refers to a bridge of a
            // destroyed stack.
            trackingBridge = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnInteractionGear_Server(object sender, InteractionGearEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
        void OnInteractionGear(InteractionGearEventArgs e, string fedId = "") { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCharacterOptions_Server(object sender, CharacterOptionsEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
        void OnCharacterOptions(CharacterOptionsEventArgs e, string fedId = "") { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnInteractionItems_Server(object sender, InteractionItemEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
        void OnInteractionItems(InteractionItemEventArgs e, string fedId = "") { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSetAsyncTeam(object sender, PlayerProfileComponent.SetAsyncTeamEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnAsyncPlayed(object sender, PlayerProfileComponent.AsyncPlayedEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnGuildwarPlayed(object sender, PlayerProfileComponent.GuildwarPlayedEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
		void OnGuildwarPlayedRequest(PlayerProfileComponent.GuildwarPlayedEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackEndAsyncRound() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
		void trackAsyncPlayed(int action, Tracking.Result result, string opponentId, string fedId, bool isCrashSave, int score, bool isRevenge, List<int> team) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void trackAsyncPlayedCrash() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void TeamEquiped(HeroDef[] hero, HeroDef lending, Tracking.T_GameMode gm, Tracking.MissionType mt, Tracking.MissionName mn)
		{
			// Reports up to five slots. Indexes past the end of the array give null, so a short
			// team reports null names and zero levels and stars for the missing slots. For
			// example, with two heroes, slots 0 and 1 are filled and slots 2 to 4 report null and
			// 0. Heroes after the fifth are not reported.
			Func<int, HeroDef> at = i => i < hero.Length ? hero[i] : null;
			// Each slot's name is the tracking name mapped from the hero's HeroID, or null when
			// the slot is empty.
			Func<int, Tracking.ItemName?> name = i => at(i) != null ? Tracking.TrackingNames.GetItemName(at(i).HeroID) : (Tracking.ItemName?)null;
			Func<int, int> level = i => at(i) != null ? at(i).Level : 0;
			Func<int, int> star = i => at(i) != null ? at(i).Star : 0;
			// The five battle ratings are sent as 0. Slot 0's name is not nullable, so an empty
			// team sends the default ItemName there. A missing lent hero likewise gives the
			// default ItemName for champion_lend.
			TrackTeamEquipped(0, 0, 0, 0, 0, lending != null ? Tracking.TrackingNames.GetItemName(lending.HeroID) : default(Tracking.ItemName), level(0), level(1), level(2), level(3), level(4),
				name(0) ?? default(Tracking.ItemName), name(1), name(2), name(3), name(4), star(0), star(1), star(2), star(3), star(4), gm, mn, mt);
		}

        /// <summary>
        /// Runs where the profile raised the level-up. The existing comment covers which side
        /// tracks it; a null FedID is sent as an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnProgressionEvent_Server(object sender, PlayerLevelUpEventArgs e)
        {
            // On a match server the player's client tracks it; played alone, this tracker does.
            if (World.Server != null)
                new RemoteCallContext(this, false, "GameTrackingComponent.OnProgressionEvent").Invoke(e, e.FedID ?? "");
            else
                OnProgressionEvent(e, e.FedID ?? "");
        }
     
        /// <summary>
        /// Marked [Remote] with FromServer and FromClient permissions. This is what lets
        /// OnProgressionEvent_Server reach it through a RemoteCallContext named after this method.
        /// Locally it is called directly with the same arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
        void OnProgressionEvent(PlayerLevelUpEventArgs e, string fedId = "")
        {
            // The level-up's hard currency reward becomes hard_currency_earned, and its new level
            // becomes progress_index.
            TrackProgression(e.HardCurrReward, e.NewLevel);
        }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVisitTab(object sender, UITrackingEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnClickHintsLoot(object sender, UITrackingEventArgs args) { }

        /// <summary>
        /// Subscribed to the tracking bridge's MenuFocused event. It moves the static screen state
        /// forward by one visit, then sends the visit event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void OnVisitScreen(object sender, UITrackingEventArgs args)
		{
			// Must run before CurrentScreen is overwritten, or the previous screen would be lost.
			PreviousScreen = CurrentScreen;
			CurrentMenu = args.EventId;
			Tracking.Screen screen;
			// Case-insensitive, so an id that differs from a Screen member only in case still
			// matches. If parsing fails, screen gets the enum's default value. A numeric id is
			// accepted as that number even if no member has it.
			Enum.TryParse(args.EventId, true, out screen);
			CurrentScreen = screen;
			// Reads the three static values set just above.
			TrackVisitScreen();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChatInteractionHook() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackVisitScreen()
        {
            // The anonymous object's property names (menu, screen, previous_screen) become the
            // event's field names through TrackEvent's reflection.
            TrackEvent(Tracking.TrackingEvents.VisitScreen, new { menu = CurrentMenu, screen = CurrentScreen, previous_screen = PreviousScreen });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void GetMissionInfo(LevelData lvlData, out Tracking.MissionName mName, out Tracking.MissionType mType)
		{
			// Unpacks the level data into the overload below.
			GetMissionInfo(lvlData.DifficultyGroup, lvlData.LevelType, lvlData.Mission, out mName, out mType);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		void GetMissionInfo(string DifficultyGroup, LevelType LvlType, string Mission, out Tracking.MissionName mName, out Tracking.MissionType mType)
		{
			// The tracking names are the game's ids (Tracking.TrackingNames).
			Enum.TryParse(Mission, true, out mName);
			// The mission string above and the level type's enum name are matched by name,
			// ignoring case. A null or unmatched value gives that tracking enum's default, so the
			// event still goes out with a default name or type.
			Enum.TryParse(LvlType.ToString(), true, out mType);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnStartMission_Server(PlayerProfileComponent profile, MissionState state)
        {
            // A null credential becomes an empty string, so fedId is never null when it is passed
            // on.
            string fedId = profile.FedId.FormattedCredential ?? "";
            // With a server, the start is sent through a RemoteCallContext named after
            // StartMissionEvent; without one, StartMissionEvent runs here with the same two
            // arguments.
            if (World.Server != null)
                new RemoteCallContext(this, false, "GameTrackingComponent.StartMissionEvent").Invoke(state, fedId);
            else
                StartMissionEvent(state, fedId);
        }

        /// <summary>
        /// Records the start time that EndMissionEvent uses for time_spent, then sends a
        /// TeamEquipped event for the mission.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
        void StartMissionEvent(MissionState state, string fedId = "")
        {
            // The team the mission is played with, as the player's heroes.
            missionStartTime = DateTime.UtcNow;
            Tracking.MissionName mName;
            Tracking.MissionType mType;
            // No difficulty group is passed; only the level type and mission name are converted.
            GetMissionInfo(null, state.LevelType, state.Mission, out mName, out mType);
            // With no profile instance, every hero lookup below yields null, so the team stays
            // empty and TeamEquiped reports empty slots.
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            List<HeroDef> team = new List<HeroDef>();
            // A null CurrentTeam is treated as an empty team.
            foreach (int id in state.CurrentTeam ?? new List<int>())
            {
                // Ids with no matching UniqueID among the profile's heroes are skipped. The team
                // keeps the order of CurrentTeam but can be shorter than it.
                HeroDef hero = profile?.Heroes.Find(h => h.UniqueID == id);
                if (hero != null)
                    team.Add(hero);
            }
            // No lent hero, and the default game mode.
            TeamEquiped(team.ToArray(), null, default(Tracking.T_GameMode), mType, mName);
        }

        /// <summary>
        /// When the mission the player plays started.
        /// </summary>
        private DateTime missionStartTime;

        /// <summary>
        /// Runs where the profile raised the mission end. The state, rewards and status are
        /// forwarded in the same order EndMissionEvent takes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnEndtMission_Server(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone)
        {
            string fedId = profile.FedId.FormattedCredential ?? "";
            // Server-or-local split, as for the mission start.
            if (World.Server != null)
                new RemoteCallContext(this, false, "GameTrackingComponent.EndMissionEvent").Invoke(state, rewards, status, fedId);
            else
                EndMissionEvent(state, rewards, status, fedId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
		void EndMissionEvent(MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, string fedId = "")
		{
			// Mission name, type, difficulty and result are each matched by enum name, ignoring
			// case. A name with no match in the tracking enum gives that enum's default.
			Tracking.MissionName mName;
			Tracking.MissionType mType;
			GetMissionInfo(null, state.LevelType, state.Mission, out mName, out mType);
			Tracking.MissionDificulty difficulty;
			Enum.TryParse(state.Difficulty.ToString(), true, out difficulty);
			Tracking.Result result;
			Enum.TryParse(status.ToString(), true, out result);
			// No recorded start leaves missionStartTime at its default, and time_spent is then 0.
			// Otherwise it counts whole seconds from the start, truncated. For example, a start at
			// 12:00:00.0 and an end at 12:01:35.8 give 95.
			int timeSpent = missionStartTime == default(DateTime) ? 0 : (int)(DateTime.UtcNow - missionStartTime).TotalSeconds;
			// Death counts, auto, switch, tactical mode and timer display are sent as 0 and the
			// mission source as its default. The state's SEMId becomes tle_event_id.
			TrackSingleMissionPlayed(0, 0, 0, 0, 0, 0, 0, difficulty, mName, default(Tracking.MissionSource), mType, result, 0, timeSpent, 0, state.SEMId);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void FocusFireTargetChanged(object sender, MainCharacterControlsComponent.FocusFireEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckForMatchInterrupted() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void mk_clientMobaInteraction(object sender, GameMatchmakingComponent.ClientMobaInteractionEventArgs e) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void clientMk_clientMobaInteraction(object sender, string arg) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnMobaMatchInteraction(object sender, MultiplayerComponent.ClientMobaInteractionEventArgs e) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnMobaMatchInteractionCrash() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSettingChange() { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterProfileOnServer(ProfileComponent clientProfile) {}

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterProfileOnServer(ProfileComponent clientProfile) {}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnConstantUpdate()
		{
			base.OnConstantUpdate();
		}
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveDataReroll(List<object> dataReroll) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnRerollAccepted(object sender, PlayerProfileComponent.ClientTrackingReRollStatcAcceptedArgs e)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
        void RerollAccepted(object sender, PlayerProfileComponent.ClientTrackingReRollStatcAcceptedArgs e, string fedId)
		{
		}

        private class ChampionTrackingInfo
        {
        }

        /// <summary>
        /// The fields of one spending, as the currency spent event reports them.
        /// </summary>
        public class TrackEventSpentArgs
        {
            /// <summary>
            /// Properties that a caller leaves unset reach the event as their defaults: 0, null, or
            /// the enum's zero value. TrackSpentData fills only the currency, amount, level, second
            /// currency, location and action.
            /// </summary>
            public Tracking.Currency CurrencyID { get; set; }
            public int CurrencyAmount { get; set; }
            public int ItemLevel { get; set; }
            public Tracking.ItemName Item { get; set; }
            public Tracking.ItemName PackName { get; set; }
            public int ItemAmount { get; set; }
            public int ItemAmountDiscount { get; set; }
            public Tracking.ItemName SecondCurrency { get; set; }
            public int QuantitySecondCurrency { get; set; }
            public Tracking.ItemName SnkElixir { get; set; }
            public int QuantitySnkElixir { get; set; }
            public int PriceDiscount { get; set; }
            public Tracking.Screen Location { get; set; }
            public Tracking.SpendAction Action { get; set; }
            public Tracking.MissionName MissionName { get; set; }
            public Tracking.MissionType MissionType { get; set; }
            public string GearID { get; set; }
            public int IsPiedestal { get; set; }
            public string TleID { get; set; }
            public string OutfitID { get; set; }
            public Tracking.YesNo KeepStats { get; set; }
            public int joker { get; set; }
            public string ContentID { get; set; }
            public string DDNAName { get; set; }
        }

        /// <summary>
        /// Sends one CurrencySpent event per entry in data.Spent, in list order; an empty list
        /// sends none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackSpentData(TrackingData data)
        {
            foreach (CurrencySpentArgs spent in data.Spent)
            {
                Tracking.Currency currency;
                int amount;
                // Only the currency id is converted to a tracking currency; the quantity is passed
                // through unchanged.
                GetCurrencyPaid(spent.Id, spent.Quantity, out currency, out amount);
                TrackSpentCurrency(new TrackEventSpentArgs { CurrencyID = currency, CurrencyAmount = amount, ItemLevel = spent.Level, SecondCurrency = spent.SecondCurrency, QuantitySecondCurrency = spent.QuantitySecondCurrency, Location = spent.Location, Action = spent.Action });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackOutfitSpent(List<object> data) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackTrainPromoteSpent(List<object> data) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackGachaSpent(List<object> data) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackSpentCurrency(TrackEventSpentArgs args)
        {
            // Arguments are positional and follow TrackCurrencySpent's parameter order, so some
            // properties land under other names. ItemLevel becomes item_level, SecondCurrency
            // becomes item_spent, QuantitySecondCurrency becomes item_spent_amount, joker becomes
            // joker_shard and Location becomes purchase_location. The balances are read when the
            // event is built. progress_index is the player's level, or 0 without a profile.
            TrackCurrencySpent(Balance("common_disc_balance"), args.CurrencyID, args.CurrencyAmount, args.GearID, Balance("hard_currency_balance"), args.IsPiedestal, args.ItemLevel, args.Item, args.ItemAmount, args.ItemAmountDiscount, args.SecondCurrency, args.QuantitySecondCurrency, args.SnkElixir, args.QuantitySnkElixir, args.joker, args.KeepStats, args.MissionName, args.MissionType, args.OutfitID, args.PackName, args.PriceDiscount, PlayerProfileComponent.Instance != null ? PlayerProfileComponent.Instance.Level : 0,
                args.Location, Balance("rare_disc_balance"), Balance("rare_shard_balance"), Balance("soft_currency1_balance"), Balance("soft_currency2_balance"), Balance("soft_currency3_balance"), Balance("soft_currency4_balance"), Balance("soft_currency5_balance"), Balance("soft_currency6_balance"), Balance("soft_currency7_balance"), Balance("soft_currency8_balance"), Balance("soft_currency9_balance"), args.Action, args.TleID);
        }

        /// <summary>
        /// The currency id of the player's balance that each balance field of the events reports
        /// (e.g. "hard_currency_balance"), set by the template.
        /// </summary>
        public Dictionary<string, string> BalanceCurrencies { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The running player's balance that the field reports; none when the template maps no currency to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int Balance(string field)
        {
            string id;
            // Gives 0 when there is no player profile or the field has no mapped currency.
            // Otherwise it returns the profile's current amount of the mapped currency. The
            // default dictionary matches keys case-sensitively, so the field names must match the
            // template's keys exactly.
            return PlayerProfileComponent.Instance != null && BalanceCurrencies.TryGetValue(field, out id) ? PlayerProfileComponent.Instance.GetCurrencyAmount(id) : 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetCurrencyPaid(string currencyUsed, int amountUsed, out Tracking.Currency currencyName, out int amount)
        {
            // Maps the game's currency id to its tracking currency; amountUsed is returned as it
            // is.
            currencyName = Tracking.TrackingNames.GetAssociatedCurrencyType(currencyUsed);
            amount = amountUsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackOtherSpent(List<object> data, TrackingData trData) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackEarnedData(TrackingData data) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackCurrenciesEarned(List<object> currencies, string transaction, string content, TrackingSource source)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void findMission(TrackingSource source, out Tracking.MissionName mName, out Tracking.MissionType mType, out string mTleID)
		{
			// The mission the player last started, and its event's id.
			MissionState state = PlayerProfileComponent.Instance?.PreMissionState;
			// Without a profile or a pre-mission state, the level type is its default and the
			// mission name is null. Both then convert to the tracking enums' defaults.
			GetMissionInfo(null, state != null ? state.LevelType : default(LevelType), state?.Mission, out mName, out mType);
			// Null when there is no pre-mission state.
			mTleID = state?.SEMId;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackTwitchOutfitsEarned(List<object> twitch, Tracking.IncomeSource transaction) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
		void TrackCCOutfitsEarned(List<object> items, Tracking.IncomeSource transaction)
		{
		}
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackItemsEarned(List<object> items, string transaction, string content, TrackingSource source, List<CurrencySpentArgs> spent)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackGearsEarned(List<object> gears, TrackingSource source)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackCurrencies(
            IEnumerable<ShopItem> currenciesShop, 
            IEnumerable<LevelRewardData> currenciesReward, 
            Tracking.IncomeSource source, 
            string content_id, 
            string transaction_id, 
            int xp_earned = 0) {}

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnEnergyChanged_Server(object sender, EnergyChangedEventArgs e) {}
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
		void OnEnergyChanged(EnergyChangedEventArgs e, string fedId = "") {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Profile_OnCurrencySpent(object sender, CurrencySpentArgs e)
        {
            // A single spending is wrapped in a TrackingData so it follows the same path as a
            // batch, producing exactly one CurrencySpent event.
            var data = new TrackingData();
            data.Spent.Add(e);
            TrackSpentData(data);
        }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Profile_OnCurrencyReceived(object sender, CurrencyReceivedArgs e)
        {
            // The currency earned and where from (a shop, a gacha's roll...).
            Tracking.MissionName mName;
            Tracking.MissionType mType;
            string tleId;
            // The income is tagged with the mission the player last entered, whether or not it
            // came from that mission.
            findMission(default(TrackingSource), out mName, out mType, out tleId);
            // A field reports the received quantity only if the template maps its balance field to
            // the received currency id; every other field reports 0. For example, if
            // "soft_currency3_balance" maps to the received id and 50 arrive,
            // soft_currency3_earned is 50 and the rest are 0. An id that no field maps to still
            // sends the event, with every earned field at 0.
            Func<string, int> earned = field => { string id; return BalanceCurrencies.TryGetValue(field + "_balance", out id) && id == e.Id ? e.Quantity : 0; };
            // Arguments are positional in TrackCurrencyIncomes' order. Ads are always marked not
            // muted. content_id, gear_id and transaction_id are null, and income_step and
            // xp_earned are 0. The common disc, rare disc and rare shard balances are reported,
            // but no earned amount is reported for them.
            TrackCurrencyIncomes(Tracking.YesNo.ADS_NOT_MUTED, null, Balance("common_disc_balance"), null, Balance("hard_currency_balance"), earned("hard_currency"), e.Source, 0, mName, mType, Balance("rare_disc_balance"), Balance("rare_shard_balance"),
                Balance("soft_currency1_balance"), earned("soft_currency1"), Balance("soft_currency2_balance"), earned("soft_currency2"), Balance("soft_currency3_balance"), earned("soft_currency3"), Balance("soft_currency4_balance"), earned("soft_currency4"), Balance("soft_currency5_balance"), earned("soft_currency5"),
                Balance("soft_currency6_balance"), earned("soft_currency6"), Balance("soft_currency7_balance"), earned("soft_currency7"), Balance("soft_currency8_balance"), earned("soft_currency8"), Balance("soft_currency9_balance"), earned("soft_currency9"), tleId, null, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTutoStarted(object sender, TutorialEventArgs e){

		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTutoDirectlyLoad(object sender, TutorialEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnTutoFinished(object sender, TutorialEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnTutoWithoutEnd(object sender, TutorialEventArgs e) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackTutorialInteraction(Tracking.TutorialProgress step, bool isFinished = false)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackTutorialChampionGift(Tracking.TutorialProgress step) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAchievementsTracking_ServerStart(object sender, AchievementMatcher.AchievementProgressionEventArgs args)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnAchievementsTracking_ServerClaim(object sender, AchievementsEventArgs e) {}
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAchievementsTracking_ServerCompleted(object sender, AchievementMatcher.AchievementProgressionEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAchievementsTracking_ServerProgress(object sender, AchievementMatcher.AchievementProgressionEventArgs args){}

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
		void OnAchievementsTracking(Tracking.AchievementStatus status, string achievementId, AchievementType Type, string fedId = "", bool canTrack = false, string nextAch = "") {}
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
        void OnAchievementsTrackingProgress(string achievementId, AchievementType Type, string fedId = "", bool canTrack = false) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEquipGear(object sender, EquipGearEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackChampionSetup(HeroDef hero) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void TrackInventoryStatus(TrackingComponent.BaseInventoryTrigger trigger)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TrackFriendListChange(string credential, TrackingComponent.BaseCredentialType credential_type, int friend_amount)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TrackConnectToFedServices(TrackingComponent.BaseInteractionResult result) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TrackBanEvent(TrackingComponent.BaseBanAction action) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnTrackAgeGateDone(object sender, AgeGatingArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnIrisRedeemTracking(string code_redeemed, IrisRedeemRequestResponse result) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAdsReplacementRivalRefreshTracking(string result, string name) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAdsReplacementDoubleRewardsTracking(string result, LevelData lvlData, int remaining_times) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAdsReplacementRenewBlackmarketTracking(string result) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAdsReplacementShopFreeDailyTracking(string result, Game.Tracking.ItemName name, int remaining_times_common, int remaining_times_mystical) { }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true)]
		void OnHermesMessageReceived(object sender, HermesMessageReceivedEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnChatMessage(object sender, string message) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackChatInteractionOncePerDay(Tracking.ChatInteraction interaction, string channel = "") { }
		 
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void TrackVisitFriend(string fedId) {}
     
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void FriendInteractionEvent(object sender, GameSocialComponent.FriendInteractionEventArgs args) { }

        /// <summary>
        /// The single path by which the typed builders send an event: once to the base tracker by
        /// numeric id, and once to the analytics SDK by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackEvent(Tracking.TrackingEvents eventEnum, object data)
        {
            // The base tracker receives the enum's numeric value as the event id.
            base.TrackEvent((uint)eventEnum, data);
            // The analytics SDK records it too, under its name, with the event's fields.
            var fields = new Dictionary<string, object>();
            // Reads each public property of the data object. For the anonymous objects the
            // builders pass, these are exactly their parameter names, so the SDK parameter names
            // follow those names. A null data object would throw here.
            foreach (var field in data.GetType().GetProperties())
                fields[field.Name] = field.GetValue(data);
            // The SDK event is named by the enum member's name; a value that names no member would
            // be named by its number. Without an SDK instance, only the base tracker receives the
            // event.
            DDNA.Instance?.RecordEvent(new GameEvent(eventEnum.ToString()).AddParams(fields));
        }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnTrackIapRefund(MessageContentForIAPRefundArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void OnTrackIAPRefund(List<MessageContentForIAPRefundArgs> refundTrackings) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackInventoryStatus(Tracking.InventoryTrigger trigger) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HubIconItemTapHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HubPromoTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SocialHubPlayers(Tracking.HubAction act) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SocialHubEnteredEvent(object sender, System.EventArgs e) { }
     
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitIAPGameParameter() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnGuildInteraction(object sender, GameClanComponent.GuildInteractionArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnAdsRewardReceived(object sender, string e) { }

        public bool DisableServerTrackingKills { set { } }

        public bool DisableServerTrackingCaptures { set { } }

        public int SamplingPercentage { set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnStartServer() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnEndListenMobaGame(object sender, System.EventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnStartListenMOBAGame(object sender, System.EventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnServerConfigReceived(object sender, JObject config) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnStopServer() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackGsMatchSummary(string client_id, string match_guid, int nb_bots_team_a, int nb_bots_team_b, int nb_players_team_a, int nb_players_team_b, int team_a_avg_champ_level, int team_a_kills, int team_b_avg_champ_level, int team_b_kills, int winning_team) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackGsMatchCommence(string client_id, string match_guid, int nb_bots_team_a, int nb_bots_team_b, int nb_players_team_a, int nb_players_team_b, int team_a_avg_champ_level, int team_b_avg_champ_level) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackGsMatchInteraction(Tracking.ItemName attacker_champ_id, int attacker_champ_level, float attacker_champ_x, float attacker_champ_z, string attacker_fed_id, int attacker_team, string client_id, Tracking.ItemName killed_champ_id, int killed_champ_level, float killed_champ_x, float killed_champ_z, string killed_fed_id, int killed_team, string match_guid, int time_since_start) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackGsMatchProgression(string client_id, string fed_id, string match_guid, Tracking.MatchInteraction match_interaction, int nb_players_team_a, int nb_players_team_b, int team, int time_since_start) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Gameplay_GameMatchInteractionServerHandler(object sender, MultiplayerComponent.GameInteractionEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Gameplay_GameProgressionDisconnectServerHandler(object sender, MultiplayerComponent.GameInteractionEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Gameplay_GameProgressionServerHandler(object sender, MultiplayerComponent.GameInteractionEventArgs args) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Gameplay_GameMatchStartedServerHandler(object sender, MultiplayerComponent.StartGSMatchMakingEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Gameplay_GameEndMatchServerHandler(object sender, MultiplayerComponent.EndGSEndFightEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void NativeOnMenuShown(Dictionary<string, object> menu) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void NativeOnPopupShown(Dictionary<string, object> popup) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEnterSection(string section) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Popups_PopupClosed(object sender, bool e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Popups_PopupShown(object sender, bool e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Popups_PopupRedirection(object sender, string e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackTeamManagement(Tracking.ItemName champion01, Tracking.ItemName? champion02, Tracking.ItemName? champion03, Tracking.ItemName? champion04, Tracking.ItemName? champion05, Tracking.ItemName? champion06, int champion_level01, int champion_level02, int champion_level03, int champion_level04, int champion_level05, int champion_level06, int champion_star01, int champion_star02, int champion_star03, int champion_star04, int champion_star05, int champion_star06, Tracking.T_GameMode game_mode, string team_id) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackDLCStatus(string status) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackAsyncPlayed(int is_auto, Tracking.YesNo is_revenge, int is_slow_motion, int is_switch, long peak_memory, Tracking.Result result, int score, int target_focus, string team_opponent_id, int time_spent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackCodeRedemption(string code, string platform) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackCurrencySpent(int common_disc_balance, Tracking.Currency currency, int currency_paid, string gear_id, int hard_currency_balance, int is_from_piedestal, int item_level, Tracking.ItemName item_name, int item_number, int item_number_discount_percentage, Tracking.ItemName item_spent, int item_spent_amount, Tracking.ItemName snk_elixir_spent, int snk_elixir_spent_amount, int joker_shard, Tracking.YesNo keep_stats, Tracking.MissionName mission_name, Tracking.MissionType mission_type, string outfit_id, Tracking.ItemName pack_name, int price_discount_percentage, int progress_index, Tracking.Screen purchase_location, int rare_disc_balance, int rare_shard_balance, int soft_currency1_balance, int soft_currency2_balance, int soft_currency3_balance, int soft_currency4_balance, int soft_currency5_balance, int soft_currency6_balance, int soft_currency7_balance, int soft_currency8_balance, int soft_currency9_balance, Tracking.SpendAction spend_action, string tle_event_id)
        {
            // The anonymous object takes each parameter's name as its property name, so renaming a
            // parameter renames the field sent to the base tracker and to the SDK.
            TrackEvent(Tracking.TrackingEvents.CurrencySpent, new { common_disc_balance, currency, currency_paid, gear_id, hard_currency_balance, is_from_piedestal, item_level, item_name, item_number, item_number_discount_percentage, item_spent, item_spent_amount, snk_elixir_spent, snk_elixir_spent_amount, joker_shard, keep_stats, mission_name, mission_type, outfit_id, pack_name, price_discount_percentage, progress_index, purchase_location, rare_disc_balance, rare_shard_balance, soft_currency1_balance, soft_currency2_balance, soft_currency3_balance, soft_currency4_balance, soft_currency5_balance, soft_currency6_balance, soft_currency7_balance, soft_currency8_balance, soft_currency9_balance, spend_action, tle_event_id });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackIapPackPurchased(string content_currency_code, string content_id, string country_code, int hard_currency_balance, int hard_currency_earned, Tracking.IapAction iap_action, string original_content_id, float price_paid, int price_promo_percentage, int progress_index, Tracking.Screen purchase_location, int quantity_promo_percentage, string store_certificate, int transaction_cid, string transaction_id, int transaction_sku) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackSingleMissionPlayed(int champion_death01, int champion_death02, int champion_death03, int champion_death04, int champion_death05, int is_auto, int is_switch, Tracking.MissionDificulty mission_difficulty, Tracking.MissionName mission_name, Tracking.MissionSource mission_source, Tracking.MissionType mission_type, Tracking.Result result, int tactical_mode, int time_spent, int timer_display, string tle_event_id)
        {
            // Field names come from the parameter names, as in TrackCurrencySpent.
            TrackEvent(Tracking.TrackingEvents.SingleMissionPlayed, new { champion_death01, champion_death02, champion_death03, champion_death04, champion_death05, is_auto, is_switch, mission_difficulty, mission_name, mission_source, mission_type, result, tactical_mode, time_spent, timer_display, tle_event_id });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackInventoryStatus(int adventure_completed, int champions_awakened_owned, int champions_owned, int common_disc_balance, Tracking.GameLanguage game_language, int gears_owned, int hard_currency_balance, string ingame_nickname_active, Tracking.InventoryTrigger inventory_trigger, int point_balance, int point_balance02, int progress_index, int quests_completed_amount, int rare_disc_balance, int rare_shard_balance, int soft_currency1_balance, int soft_currency2_balance, int soft_currency3_balance, int soft_currency4_balance, int soft_currency5_balance, int soft_currency6_balance, int soft_currency7_balance, int soft_currency8_balance, int soft_currency9_balance, string tle_event_id_01, string tle_event_id_02, int xp_balance) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackSocialHubPlayers(Tracking.ItemName champion01, Tracking.ItemName? champion02, Tracking.ItemName? champion03, Tracking.ItemName? champion04, Tracking.ItemName? champion05, Tracking.ItemName? champion06, Tracking.ItemName? champion07, Tracking.ItemName? champion08, Tracking.ItemName? champion09, Tracking.ItemName? champion10, Tracking.ItemName? champion11, Tracking.ItemName? champion12, Tracking.ItemName? champion13, Tracking.ItemName? champion14, Tracking.ItemName? champion15, int champion_star01, int champion_star02, int champion_star03, int champion_star04, int champion_star05, int champion_star06, int champion_star07, int champion_star08, int champion_star09, int champion_star10, int champion_star11, int champion_star12, int champion_star13, int champion_star14, int champion_star15, Tracking.HubAction hub_action, long peak_memory, int time_spent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackLoadingTimes(Tracking.ActionName action_name, int time_spent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackTlePointEvent(int point_balance01, int point_balance02, string tle_event_id_01, string tle_event_id_02) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackTutorialInteraction(Tracking.TutorialAction tutorial_action, Tracking.TutorialProgress tutorial_progress) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackAchievementsUnlockedThroughGamePlay(Tracking.AchievementStatus achievement_status, Tracking.AchievementType achievement_type, Tracking.Achievements achievements, int progression, Tracking.T_Type type) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackChampionSetup(Tracking.ItemName item_name, int skill_level01, int skill_level02, int skill_level03, int skill_level04, string slot01, string slot02, string slot03, string slot04, string slot05, string slot06, int slot_level01, int slot_level02, int slot_level03, int slot_level04, int slot_level05, int slot_level06, int stars_amount) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackMobaMatchInteraction(int champ_deaths, int champ_kills, int champ_level, Tracking.ItemName champ_slected, int champ_star, Tracking.T_GameMode game_mode, int loading_time, int lobby, string match_guid, Tracking.MissionDificulty mission_difficulty, Tracking.MobaAction moba_action, long peak_memory, string preset, int rank, Tracking.Result? result, string talent_list, int team, int time_spent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackGuildInteraction(int battle_rating, int battle_rating_edited, Tracking.GuildAction guild_action, int guild_level, string guild_name, Tracking.GuildRank guild_rank, string guild_tag, int guild_xp, int guild_xp_earned, int guild_xp_spent, int is_private, int members_count, Tracking.GuildRank new_rank, int player_level_edited, string subject_player) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackGuildWarsPlayed(Tracking.ItemName champion01, Tracking.ItemName champion02, Tracking.ItemName champion03, string enemy_guild_id, string guild_id, Tracking.Result result, int time_spent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackUserDemographicsInfo(int user_age, Tracking.UserGender user_gender) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackGearItemIncomes(string content_id, string gear_id01, string gear_id02, string gear_id03, string gear_id04, string gear_id05, string gear_id06, Tracking.IncomeSource income_source, Tracking.MissionName? mission_name, Tracking.MissionType? mission_type, string tle_event_id) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackItemInteraction(int item_amount01, int item_amount02, int item_amount03, int item_amount04, int item_amount05, int item_amount06, Tracking.ItemName item_name, Tracking.ItemName? item_name01, Tracking.ItemName? item_name02, Tracking.ItemName? item_name03, Tracking.ItemName? item_name04, Tracking.ItemName? item_name05, Tracking.ItemName? item_name06, Tracking.ItemName? item_name_new, int item_star, int item_star01, int item_star02, int item_star03, int item_star04, int item_star05, int item_star06, int item_xp_earned, string outfit_id, string powerup_id, Tracking.TransactionSource transaction_source) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackClickOnIapPacks(string content_id, Tracking.InteractionResult interaction_result, Tracking.Screen purchase_location, int reason) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackFriendInteraction(Tracking.FriendAction friend_action, string invited_friend_id) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackFriendListChange(int friend_amount) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackChatInteraction(int global_message_number, int guild_message_number, Tracking.ChatInteraction interaction_type) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackMissionStatus(int destroyed_breakables, int enemies_killed, int gem_random_loot, int gold_from_goblin, int gold_goblin_killed, int gold_random_loot, int is_slow_motion, int nb_potions_used, int open_chest, long peak_memory, int potion_random_loot, int target_focus) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackHermesMessageReceived(string gift_source) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackBanEvent(Tracking.BanAction ban_action) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackItemIncomes(string content_id, Tracking.IncomeCriteria? income_criteria, Tracking.IncomeSource income_source, int income_step, int item_amount01, int item_amount02, int item_amount03, int item_amount04, int item_amount05, int item_amount06, Tracking.ItemName? item_name01, Tracking.ItemName? item_name02, Tracking.ItemName? item_name03, Tracking.ItemName? item_name04, Tracking.ItemName? item_name05, Tracking.ItemName? item_name06, int item_star01, int item_star02, int item_star03, int item_star04, int item_star05, int item_star06, Tracking.MissionName mission_name, Tracking.MissionType mission_type, string outfit_id, string tle_event_id, string transaction_id) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackCurrencyIncomes(Tracking.YesNo ads_muted, string content_id, int common_disc_balance, string gear_id, int hard_currency_balance, int hard_currency_earned, Tracking.IncomeSource income_source, int income_step, Tracking.MissionName mission_name, Tracking.MissionType mission_type, int rare_disc_balance, int rare_shard_balance, int soft_currency1_balance, int soft_currency1_earned, int soft_currency2_balance, int soft_currency2_earned, int soft_currency3_balance, int soft_currency3_earned, int soft_currency4_balance, int soft_currency4_earned, int soft_currency5_balance, int soft_currency5_earned, int soft_currency6_balance, int soft_currency6_earned, int soft_currency7_balance, int soft_currency7_earned, int soft_currency8_balance, int soft_currency8_earned, int soft_currency9_balance, int soft_currency9_earned, string tle_event_id, string transaction_id, int xp_earned)
        {
            // Field names come from the parameter names, so the earned and balance pairs keep the
            // order of the parameter list.
            TrackEvent(Tracking.TrackingEvents.CurrencyIncomes, new { ads_muted, content_id, common_disc_balance, gear_id, hard_currency_balance, hard_currency_earned, income_source, income_step, mission_name, mission_type, rare_disc_balance, rare_shard_balance, soft_currency1_balance, soft_currency1_earned, soft_currency2_balance, soft_currency2_earned, soft_currency3_balance, soft_currency3_earned, soft_currency4_balance, soft_currency4_earned, soft_currency5_balance, soft_currency5_earned, soft_currency6_balance, soft_currency6_earned, soft_currency7_balance, soft_currency7_earned, soft_currency8_balance, soft_currency8_earned, soft_currency9_balance, soft_currency9_earned, tle_event_id, transaction_id, xp_earned });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackTeamEquipped(int champion_battle_rating01, int champion_battle_rating02, int champion_battle_rating03, int champion_battle_rating04, int champion_battle_rating05, Tracking.ItemName champion_lend, int champion_level01, int champion_level02, int champion_level03, int champion_level04, int champion_level05, Tracking.ItemName champion_selected01, Tracking.ItemName? champion_selected02, Tracking.ItemName? champion_selected03, Tracking.ItemName? champion_selected04, Tracking.ItemName? champion_selected05, int champion_star01, int champion_star02, int champion_star03, int champion_star04, int champion_star05, Tracking.T_GameMode game_mode, Tracking.MissionName mission_name, Tracking.MissionType mission_type)
        {
            // A null nullable champion name is passed through as null to the base tracker and the
            // SDK, and is not turned into a default.
            TrackEvent(Tracking.TrackingEvents.TeamEquipped, new { champion_battle_rating01, champion_battle_rating02, champion_battle_rating03, champion_battle_rating04, champion_battle_rating05, champion_lend, champion_level01, champion_level02, champion_level03, champion_level04, champion_level05, champion_selected01, champion_selected02, champion_selected03, champion_selected04, champion_selected05, champion_star01, champion_star02, champion_star03, champion_star04, champion_star05, game_mode, mission_name, mission_type });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackCharacterOptions(int champion_level, int champion_star, Tracking.ItemName champions, int locked, int shared, int social_avatar) { }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackProgression(int hard_currency_earned, int progress_index)
        {
            // Sends the two fields as hard_currency_earned and progress_index.
            TrackEvent(Tracking.TrackingEvents.Progression, new { hard_currency_earned, progress_index });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackNumberOfClicks(int hub_iap_icon, int hub_newsfeed, int nb_adventure, int nb_adventure_btn, int nb_champions_click, int nb_click_collectionbook, int nb_friends, int nb_friends_btn, int nb_invocation, int nb_invocation_btn, int nb_leaderboards_button, int nb_leaderboards_view, int nb_loot_table_hints, int nb_moba, int nb_moba_btn, int news_redirect, int opened_hints, int piedestal_shop, int piedestal_summon) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackIapRefund(string content_currency_code, string content_id, string country_code, int hard_currency_refunded, float price_paid, int progress_index, Tracking.RefundReason refund_reason, int soft_currency1_refunded, string transaction_id) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackIrisRedeemCode(string code_redeemed, int hard_currency_earned, int soft_currency1_earned, Tracking.RedeemResult redeem_result) { }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackAdsReplacementRivalRefresh(string button_tap_result, string challenger_name) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackAdsReplacementDoubleRewards(string button_tap_result, Tracking.MissionName mission_name, Tracking.MissionType mission_type, int remaining_times) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackAdsReplacementRenewBlackmarket(string button_tap_result) { }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackAdsReplacementShopFreeDaily(string button_tap_result, Tracking.ItemName item_name, int common_remaining_times, int mystical_remaining_times) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnStringEvent(object sender, string e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSecondStringEvent(object sender, string e) { }
     
	}
}
