/*
 * Adds debug, cheat and event-tracking members to the player profile. There are instance debug
 * requests that take result callbacks, and static entries grouped by their Debug attribute
 * category. There are also choice-list properties, whose names DebugMethodParam attributes repeat
 * as strings, and setter-only season properties. Every member carries
 * MethodImplOptions.NoInlining, so it stays a separate call instead of being folded into its
 * callers. The working logic is in the spending-event methods, which share SpendingEventStates and
 * RunningGameEvents: AddSpendingEventDataState creates one state per event id, UpdateActionPoints
 * turns counted actions into points on that state, and ClaimSpendingEventMilestoneRewards pays out
 * completed, unclaimed milestones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Game;

namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent
	{
		#region Debug
		/// <summary>
		/// zeroBasedLevel is nullable, so a caller can leave the level unset, and the callback
		/// defaults to null like the other request callbacks in this region.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddCustomGear(GearSetData.Type gearSet, int slotIndex, int star, Rarity.Type rarity, int? zeroBasedLevel, MainStats mainStats, List<SubStats> subStats, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddRandomGears(int quantity, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		/// <summary>
		/// heroID is a plain string and star an int; the static CheatAddHero further down takes the
		/// same pair from its own choice lists.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddHero(string heroID, int star, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddCurrency(string currencyId, int amount, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddEnergy(string EnergyId, int amount, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddShard(string shardId, int amount, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugResetAllCurrencies(Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		/// <summary>
		/// nbLevels defaults to 1, so a call with no arguments asks for a single level.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddPlayerLevel(int nbLevels = 1, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		/// <summary>
		/// type defaults to null, so a caller may omit the achievement type entirely.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void ClearAchievementDebug(AchievementType? type = null, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void CompleteAllAchievementDebug(Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void CompleteAchievementDebug(AchievementType achievementType, string achievementId, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void CompleteActiveChallengeDebug(Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ResetSocialChestsDebug(Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		/// <summary>
		/// offset defaults to 0 and callback to null, so a call needs only the key.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugForceNextDay(string key, int offset = 0, Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugForceReturningUser(Action<UserInterfaceRequestResponse> callback = null)
		{
			
		}
		
		/// <summary>
		/// Unlike the profile requests above, the social requests take callbacks of
		/// GameSocialComponent response types rather than UserInterfaceRequestResponse.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugAddFriend(string credential, Action<GameSocialComponent.SocialRequestResponse> callback = null)
		{
			
		}
		
		/// <summary>
		/// op is a RequestOperation from the online platform's SocialApi, passed together with the
		/// id of the pending request it applies to.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugMakeChoiceOnPendingRequest(Ixtarex.OnlinePlatform.SocialApi.RequestOperation op, string requestId, Action<GameSocialComponent.SocialRequestResponse> callback = null)
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugGetFriendList (Action<GameSocialComponent.SocialConnectionListResponse> callback = null)
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugForceMatcher (bool value)
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugResetChampionLending ()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DebugSetChampionLendingAsRep ()
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugSetRandomLootGiverType(RandomLootType randomLootType)
		{

		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugResetNonRepeatableMissions()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugCheckItemOverflow(bool check)
		{

		}
		#endregion

		#region Arena

		/// <summary>
		/// Static and listed under the Arena category of the Debug attribute; it takes no
		/// arguments.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug ("Arena")]
		public static void ShowArenaMaintenanceInfo()
		{
			
		}

		#endregion

		#region Cheats
		/// <summary>
		/// Choice list for CheatSkipTime's seconds parameter; the DebugMethodParam string must
		/// equal this property's name, so rename both together.
		/// </summary>
		public static Dictionary<string, object> Time_Values
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		/// <summary>
		/// The solo parameter draws on EnergyAmountChoices, declared further down as a private
		/// property.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void AddEnergy([DebugMethodParam ("EnergyAmountChoices")]int solo)
		{
			
		}
		
		/// <summary>
		/// seconds takes its choices from Time_Values above.
		/// </summary>
		[Debug("Meta Prototype")]
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void CheatSkipTime([DebugMethodParam ("Time_Values")]int seconds)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void CheatResetEnergies()
		{
			
		}
		
		[Debug("Meta Prototype")]
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void PrintEnergies()
		{
			
		}

		[Debug("Meta Prototype")]
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SpendEventEnergies()
		{
			
		}

		/// <summary>
		/// AddEnergyRequest, ResetEnergyRequest and SkipTimeRequest carry identical Remote
		/// arguments, so a change to one permission set should be weighed against the other two.
		/// </summary>
		[Remote (RemoteAttribute.Permission.team, RemoteAttribute.Permission.everyone, true, false)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddEnergyRequest(string id, int solo)
		{
			
		}
		
		[Remote (RemoteAttribute.Permission.team, RemoteAttribute.Permission.everyone, true, false)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ResetEnergyRequest (string id)
		{
			
		}
		
		[Remote (RemoteAttribute.Permission.team, RemoteAttribute.Permission.everyone, true, false)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SkipTimeRequest(int seconds)
		{
			
		}
		
		
		/// <summary>
		/// Choice list named by CheatAddHero's heroID parameter.
		/// </summary>
		public static Dictionary<string, object> HeroID_Values
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}
		
		/// <summary>
		/// Star_Values is shared by CheatAddHero and CheatAddGear, so its entries serve both the
		/// hero star and the gear star.
		/// </summary>
		public static Dictionary<string, object> Star_Values
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		#region BossRaid

		/// <summary>
		/// The four Boss Raid entries come in add/remove pairs: dungeons and champion events.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Boss Raid")]
		public static void AddAllDungeons()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Boss Raid")]
		public static void RemoveAllDungeons()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Boss Raid")]
		public static void AddAllChampionEvent()
		{

		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Boss Raid")]
		public static void RemoveAllChampionEvents()
		{

		}
		#endregion

		/// <summary>
		/// Each parameter names its own choice list: heroID uses HeroID_Values and star uses
		/// Star_Values.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void CheatAddHero([DebugMethodParam("HeroID_Values")]string heroID, [DebugMethodParam("Star_Values")]int star)
		{
			
		}

		/// <summary>
		/// Singular names GearSet_Value and GearSlot_Value are what CheatAddGear's attributes
		/// spell, so they must stay singular to match.
		/// </summary>
		public static Dictionary<string, object> GearSet_Value
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		public static Dictionary<string, object> GearSlot_Value
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		public static Dictionary<string, object> Rarity_Values
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		/// <summary>
		/// All four parameters take choice lists, and star reuses Star_Values from the hero cheat.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void CheatAddGear([DebugMethodParam("GearSet_Value")] GearSetData.Type gearSetType, [DebugMethodParam("GearSlot_Value")] int slotIndex,[DebugMethodParam("Star_Values")]int star, [DebugMethodParam("Rarity_Values")]Rarity.Type rarity)
		{
			
		}

		/// <summary>
		/// Private choice list that feeds both gold and gem of AddCurrency as well as essenceAmount
		/// of AddEssence.
		/// </summary>
		private static Dictionary<string, object> CurrencyAmountChoices
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void AddCurrency([DebugMethodParam("CurrencyAmountChoices")]int gold, [DebugMethodParam("CurrencyAmountChoices")]int gem)
		{
			
		}

		/// <summary>
		/// Private list of essence ids, read by AddEssence's essenceID parameter.
		/// </summary>
		private static Dictionary<string, object> Essence_Values
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void AddEssence([DebugMethodParam("Essence_Values")]string essenceID, [DebugMethodParam ("CurrencyAmountChoices")] int essenceAmount)
		{
			
		}

		/// <summary>
		/// Private; referenced by name from AddEnergy's solo parameter above.
		/// </summary>
		private static Dictionary<string, object> EnergyAmountChoices
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		public static Dictionary<string, object> ExpAmountChoices
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		/// <summary>
		/// exp takes its choices from ExpAmountChoices just above.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void AddPlayerExp([DebugMethodParam("ExpAmountChoices")]int exp)
		{
			
		}

		public static Dictionary<string, object> AddPlayerLevelsChoices
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void AddPlayerLevel([DebugMethodParam("AddPlayerLevelsChoices")]int nbLevels)
		{
			
		}

		/// <summary>
		/// Choice list read by AddInboxMessage's category parameter further down.
		/// </summary>
		public static Dictionary<string, object> InboxCategory_Values
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}
		#endregion

		#region Online

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void SetDatacenter_MDC()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void SetDatacenter_HDC()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void SetStarterPackPurchased()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ClearStarterPackPurchased()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ClearShopLimitations()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ClearInbox()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ClearRivalCooldown0()
		{

		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ClearRivalCooldown1()
		{

		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ExpireAllInboxMessages()
		{
			
		}

		/// <summary>
		/// The category parameter is an InboxMessage.Category whose choices come from
		/// InboxCategory_Values.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void AddInboxMessage([DebugMethodParam("InboxCategory_Values")] InboxMessage.Category category)
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ForceRefreshCrmConfig()
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ForceClientRefreshCrmConfig()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void CRM_Problem_Info()
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void SkipDayForDailyReward()
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ShowGameRating()
		{
			
		}

		/// <summary>
		/// Private choice list that feeds ResetLocalSave's profileToUse parameter.
		/// </summary>
		private static Dictionary<string, object> ProfileToUse_Values
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return null;	
			}
		}
		
		/// <summary>
		/// Grouped under Meta Prototype although it sits among the Online entries.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Meta Prototype")]
		public static void ResetLocalSave([DebugMethodParam("ProfileToUse_Values")] string profileToUse)
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void ResetOnlineProfile()
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void DebugUnlockProgression()
		{
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Online")]
		public static void DebugLockProgression()
		{
			
		}
		#region arenaProgression
		/// <summary>
		/// Sits under Arena like ShowArenaMaintenanceInfo, while the two unlocks below sit under
		/// Multiplayer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Arena")]
		public static void UnlockArena()
		{

		}
		#endregion
		#region moba
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Multiplayer")]
		public static void UnlockMoba()
		{

		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Multiplayer")]
		public static void UnlockCoop()
		{
		
		}
		#endregion
		/// <summary>
		/// Setter-only, so it can be assigned but never read back.
		/// </summary>
		[Debug("Online")]
		public static bool AutoSaveLocalProfile
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("Gacha")]
		public static void ResetLootTableRolls()
		{
			
		}

		/// <summary>
		/// Setter-only like AutoSaveLocalProfile, with no getter to read the flag back.
		/// </summary>
		[Debug("online")]
		public static bool CheckItemOverflow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		#endregion
		#region CRM
		[MethodImpl (MethodImplOptions.NoInlining)]
		[Debug("CRM")]
		public static void DebugForceRefreshCrmConfig()
		{
			
		}

		/// <summary>
		/// Setter-only boolean listed under Meta Prototype inside the CRM region.
		/// </summary>
		[Debug("Meta Prototype")]
		public static bool DebugBoostPowerupRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		#endregion

		#region private chat

		/// <summary>
		/// The three private chat entries take no arguments and share the PrivateChat category.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("PrivateChat")]
		public static void PrivChatWithFriend()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("PrivateChat")]
		public static void PrivChatClear()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("PrivateChat")]
		public static void PrivChatSelectNext()
		{

		}

		#endregion

		#region  Event

		/// <summary>
		/// Marked TemplateIgnore(true), as are LastRefreshStatus and OverrideCurrentEventIndex; the
		/// other season properties here carry no such mark.
		/// </summary>
		[TemplateIgnore(true)]
		public List<string> ProcessedEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// One int season index each for arena, moba and guild war, all setter-only.
		/// </summary>
		public int FirstArenaSeasonIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int FirstMobaSeasonIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int FirstGuildwarSeasonIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// BestEventSeason, LastProceedBestEventSeason and EventLastKnownRank all map a string key
		/// to an int.
		/// </summary>
		public Dictionary<string, int> BestEventSeason
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Dictionary<string, int> LastProceedBestEventSeason
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Dictionary<string, int> EventLastKnownRank
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Maps a string key to a list of strings, so each key may hold several received rewards.
		/// </summary>
		public Dictionary<string, List<string>> ReceivedSeasonReward
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Dictionary<string, string> LastReceivedClanSeasonReward
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Keyed by int rather than by string as ReceivedSeasonReward is.
		/// </summary>
		public Dictionary<int, int> GW_ReceivedSeasonRewards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public DateTime LastRefreshStatus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Private; takes a reward list with the event type, season index, rank and score it
		/// belongs to.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendEventReward(List<LevelRewardData> rewardList, EventType eventType, int seasonIdx, int rank, int score)
		{
		}

		/// <summary>
		/// Same inputs as SendEventReward plus guildPosition.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendEventClanReward(List<LevelRewardData> rewardList, EventType eventType, int seasonIdx, int rank, int score,int guildPosition)
		{

		}

		/// <summary>
		/// The only member in this file with SyncReliable(false).
		/// </summary>
		[SyncReliable(false)]
		[TemplateIgnore(true)]
		public int OverrideCurrentEventIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Choice list for OverwriteCurrentEventIndex's index parameter.
		/// </summary>
		public static Dictionary<string, object> Nb_Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Event")]
		public static void OverwriteCurrentEventIndex([DebugMethodParam("Nb_Values")]int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Event")]
		public static void FakeArenaEndSeason()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Event")]
		public static void FakeMobaEndSeason()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("Event")]
		public static void GW_FakeEndSeason()
		{
		}

		/// <summary>
		/// Calling it again for an id already stored changes nothing, so the first call's currency
		/// and milestones stay.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSpendingEventDataState(string id, string currencyId, List<SpendingEventData.Milestone> milestones)
		{ 
			// One state an event: a state already kept goes on with its progress.
			SpendingEventStates = SpendingEventStates ?? new List<SpendingEventDataState>();
			// Null entries are skipped in the check, so a null slot never matches an id.
			if (SpendingEventStates.Exists(s => s != null && s.Id == id))
				return;
			SpendingEventDataState state = new SpendingEventDataState();
			// A null milestones list becomes an empty one, so Set always receives a list.
			state.Set(id, currencyId, milestones ?? new List<SpendingEventData.Milestone>());
			SpendingEventStates.Add(state);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddEventCurrencyRewards(List<LevelRewardData> rewards, LevelType levelType, string scenario, string mission, Difficulty diff)
		{
		}

		/// <summary>
		/// quantity defaults to 1 and id to null; a call with id null matches only point infos that
		/// have no ExtraInfo.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateActionPoints(PointActions action, string id = null, int quantity = 1)
		{
			// Each running spending event that gives points for the action counts it: every Per
			// actions done give its Points to the event's amount.
			foreach (TimeLimitedSpendingEvent spendingEvent in RunningGameEvents.OfType<TimeLimitedSpendingEvent>())
			{
				// An event with no stored state or no point data is passed over.
				SpendingEventDataState state = GetSpendingEvent(spendingEvent.Id);
				if (state == null || spendingEvent.Data?.PointActionData == null)
					continue;
				// An info whose ExtraInfo is null matches any id; otherwise the id passed must
				// equal it exactly.
				foreach (SpendingEventData.PointActionInfo info in spendingEvent.Data.PointActionData.Where(i => i.Action == action && (i.ExtraInfo == null || i.ExtraInfo == id)))
				{
					state.Actions = state.Actions ?? new Dictionary<string, SpendingEventDataState.Action>();
					SpendingEventDataState.Action done;
					// Progress is keyed by the action's name string, and a missing entry is
					// created with a fresh Action.
					if (!state.Actions.TryGetValue(action.ToString(), out done))
						state.Actions[action.ToString()] = done = new SpendingEventDataState.Action();
					// A Per of zero or below counts as 1, which also keeps the division below from
					// dividing by zero.
					int per = System.Math.Max(1, info.Per);
					done.Per += quantity;
					// LastAction is set to the current UTC time on every matching info.
					done.LastAction = DateTime.UtcNow;
					// Example: Per 3, Points 10, stored count 2, quantity 5 gives 7; 7 / 3 = 2
					// whole batches add 20 to Amount, and 7 % 3 leaves 1 toward the next batch.
					state.Amount += done.Per / per * info.Points;
					done.Per %= per;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateSpentCurrencies(string id, int quantity, string eventId = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClaimSpendingEventMilestoneRewards(string eventId, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
		{
			// The milestones the event's amount reaches are completed; the rewards of those not
			// claimed yet (each an item in its quantity) go to the player and they are claimed.
			RefreshSpendingMilestones();
			TimeLimitedSpendingEvent spendingEvent = RunningGameEvents.OfType<TimeLimitedSpendingEvent>().FirstOrDefault(e => e.Id == eventId);
			// If the event is not running, state stays null and the loop never runs, so nothing is
			// given and the callback reports Failure.
			SpendingEventDataState state = spendingEvent == null ? null : GetSpendingEvent(eventId);
			List<LevelRewardData> given = new List<LevelRewardData>();
			// Stored milestones and the event's milestones are paired by index and the loop stops
			// at the shorter list, so index i of the state must describe index i of the event
			// data.
			for (int i = 0; state?.Milestones != null && spendingEvent.Data?.Milestones != null && i < state.Milestones.Count && i < spendingEvent.Data.Milestones.Count; i++)
			{
				SpendingEventDataState.Milestone milestone = state.Milestones[i];
				// A milestone already claimed is skipped, so a second claim gives nothing for it.
				if (!milestone.Completed || milestone.Claimed)
					continue;
				// Each platform reward becomes a ResourceReward of its item and quantity.
				foreach (Ixtarex.OnlinePlatform.Reward reward in spendingEvent.Data.Milestones[i].Rewards)
					given.Add(new ResourceReward(reward.Item, reward.Quantity, RewardType.Resource));
				milestone.Claimed = true;
				// Copies the milestone's current Recurrence into ClaimedRecurrence.
				milestone.ClaimedRecurrence = milestone.Recurrence;
			}
			// Rewards are given only after every milestone in the loop has been marked, all in one
			// pass.
			given.ForEach(reward => reward.Give(this));
			// Status is Success only when at least one reward was given; a completed milestone
			// with an empty reward list is still marked claimed, yet yields Failure if nothing
			// else paid.
			callback?.Invoke(new ClaimedSpendingEventMilestoneRewards
			{
				eventId = eventId, GivenRewards = given,
				Status = given.Count > 0 ? UserInterfaceRequestResponse.RequestStatus.Success : UserInterfaceRequestResponse.RequestStatus.Failure,
			});
		}

		#endregion

	}
}
