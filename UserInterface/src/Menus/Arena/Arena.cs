/*
 * An arena menu that fills two lists, attack opponents and revenge targets, from AsyncPVPBridge.
 * Init attaches the bridges and tells each list which row control to build. The focus hooks add
 * the row handlers on focus in and remove them on focus out. Each time the menu gains focus,
 * RefreshData sends two bridge requests. Their callbacks read the bridge's current lists, set them
 * as the lists' data providers and refresh them, and the row handlers then give each row its value
 * object by casting. OnPush sets up the defence panel, and ShowErrorPanel passes a message to the
 * notification banner.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Leaderboard;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using Ixtarex.Aspects;

using UserInterface.Components;
using UserInterface.Menus.Arena.Controls;

namespace UserInterface.Menus.Arena
{
	public class Arena : MenuBase, IFastAccess
	{
		private Nullable<bool> _hasGuild;
		private LeaderboardVO _leaderboardVO;
		/// <summary>
		/// Set in Init and read by GetOpponentInfo, GetRevengeInfo and both request callbacks, so
		/// none of these may run before Init has attached the bridge.
		/// </summary>
		private AsyncPVPBridge _pvpBridge;
		private InventoryBridge _inventoryBridge;
		private PlayerProfileBridge _playerProfileBridge;
		private List<ArenaTab> _activeTabs;
		private int _retryNumForAds;
		private Nullable<int> _reservedTabIndex;
		private Nullable<int> _reservedSubTabIndex;
		public string _rivalRedirectMission;
		public ArenaTab CurrentTab
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public AttackTab CurrentAttackTab
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public RankingTab CurrentRankingTab
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public RewardsTab CurrentRewardsTab
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public Game.ArenaTableComponent.LeagueInfo League
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public string Avatar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public string LeagueIcon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public string PlayerName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int PlayerLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int PVPtrophyAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int CurrentSeason
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int PVPrank
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int RevengeRedDots
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int RivalRedDots
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public bool AroundMe
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Arena()
		{
		}
		/// <summary>
		/// The bridges the arena reads, and its lists' rows as the movie's lists hold them: an
		/// attack row an opponent, a revenge row a player who attacked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
			base.Init();
			// This one bridge serves both lists: its requests are sent from GetOpponentInfo and
			// GetRevengeInfo, and its Opponents and RevengeOpponents lists are read back in the
			// callbacks.
			_pvpBridge = AttachBridge<AsyncPVPBridge>();
			_inventoryBridge = AttachBridge<InventoryBridge>();
			_playerProfileBridge = AttachBridge<PlayerProfileBridge>();
			// Index and args are ignored, so every attack row is a fresh ArenaAttackItem made by
			// its full type name; AttackItemDataHandler casts each row to ArenaAttackItem, so the
			// two must stay the same type or the cast throws InvalidCastException.
			AttackList.CreateItemFunction = (index, args) => Library.CreateInstance(typeof(ArenaAttackItem).FullName, null);
			// Likewise every revenge row is an ArenaRevengeItem, matching the cast in
			// RevengeItemDataHandler.
			RevengeList.CreateItemFunction = (index, args) => Library.CreateInstance(typeof(ArenaRevengeItem).FullName, null);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterFocusedListeners()
		{
			// Each += here has a matching -= in UnregisterFocusedListeners; without it, a second
			// focus would add the handler again and each row would be filled once per extra
			// subscription.
			AttackList.ItemData += AttackItemDataHandler;
			RevengeList.ItemData += RevengeItemDataHandler;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterFocusedListeners()
		{
			AttackList.ItemData -= AttackItemDataHandler;
			RevengeList.ItemData -= RevengeItemDataHandler;
		}
		/// <summary>
		/// The defence shows the player's champions (by id, highest first) and the team kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			// Runs on every push, so reopening the menu sets the filter back to ID_DESC before
			// InitData loads the panel.
			mc_defense.Filter = ChampionFilter.ID_DESC;
			mc_defense.InitData();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			// Runs on every focus gain, so coming back from another menu sends both requests
			// again; nothing here limits how often this happens.
			RefreshData();
		}
		/// <summary>
		/// The list of the arena's opponents (a row each), in the attack panel.
		/// </summary>
		private ListBase AttackList
		{
			// Found by name on each access rather than stored, so every use of AttackList searches
			// mc_attackHolder again for the child "list_attack".
			get { return mc_attackHolder.GetChildByName<ListBase>("list_attack"); }
		}
		/// <summary>
		/// The list of the players who attacked this one (a row each), in the revenge panel.
		/// </summary>
		private ListBase RevengeList
		{
			// Found by name on each access, like AttackList, here in mc_revengeHolder under
			// "list_revenge".
			get { return mc_revengeHolder.GetChildByName<ListBase>("list_revenge"); }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AdRivalRefreshHandler(int challengerIndex)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AppFocusLostHandler()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AppFocusGainedHandler()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnArenaSeasonEnd(object sender, object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTimerCompleteHandler(object sender, object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CleanUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CleanUpConfirmation(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CleanUpCallback(Game.PlayerProfileComponent.RefreshArenaOpponentListResult obj)
		{
		}
		/// <summary>
		/// Fires once per row. e.Data is that row's entry from the data provider, which
		/// GetOpponentsCallback set to _pvpBridge.Opponents, so an AsyncOpponentVO. e.DisplayItem
		/// is the ArenaAttackItem made by CreateItemFunction. Either cast throws if the types
		/// differ.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttackItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((ArenaAttackItem)e.DisplayItem).OpponentVO = (AsyncOpponentVO)e.Data;
		}
		/// <summary>
		/// The same as the attack handler: e.Data comes from _pvpBridge.RevengeOpponents and is
		/// cast to RevengeOpponentVO, and the row is cast to ArenaRevengeItem.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RevengeItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((ArenaRevengeItem)e.DisplayItem).OpponentVO = (RevengeOpponentVO)e.Data;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RankingsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RivalsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RivalIncentivizeTapHandler(RivalVO rivalVO, int index)
		{
		}
		/// <summary>
		/// Receives the RivalVO with its index. Its answer arrives through
		/// AdsReplacementRefreshChallengerCallback, and the cooldown result arrives through
		/// AdsReplacementClearCooldownResponse.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AdsReplacementRefreshChallengerTapHandler(RivalVO rivalVO, int index)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AdsReplacementRefreshChallengerCallback(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AdsReplacementClearCooldownResponse(Game.AdsReplacementResponse response)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RivalsBattleTapHandler(RivalVO rivalVO, int index)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncentivizeCallback(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncentivizeRefreshCallback(Game.GameAdsComponent.AdsRequestResponse obj)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetAdStateCallback(Game.GameAdsComponent.AdsRequestResponse obj)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SubTabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SubTabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SubTabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DebugRefreshTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCurrentSubTab()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTabDisplay()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshSubTabDisplay()
		{
		}
		/// <summary>
		/// Asks for the arena's opponents and the player's revenges again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData()
		{
			// Each request has its own callback that fills only its own list, so neither list
			// waits on the other.
			GetOpponentInfo();
			GetRevengeInfo();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ArenaStateRefreshedCallback(Game.PlayerProfileComponent.EventStatusResponse obj)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRankingData(LeaderboardVO leaderboardVO)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGuildRankingData(LeaderboardVO leaderboardVO)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLeagueInfos(int score)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnArenaUnavailableTimerEnd(object sender, object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetOpponentInfo()
		{
			// The answer goes to GetOpponentsCallback, which reads the opponents from the bridge,
			// not from the result it is passed.
			_pvpBridge.RequestOpponents(false, GetOpponentsCallback);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetRevengeInfo()
		{
			// The answer goes to RequestRevengeTargetsCallback, which also reads from the bridge
			// rather than from its argument.
			_pvpBridge.RequestRevengeTargets(RequestRevengeTargetsCallback);
		}
		/// <summary>
		/// The revenge list shows the players found, a row each; its empty text shows while it
		/// has none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RequestRevengeTargetsCallback(Game.PlayerProfileComponent.RefreshArenaOpponentListResult obj)
		{
			// Read once into a local so that the provider and the empty-text check use the same
			// list; a null list would make the Count read below throw.
			List<RevengeOpponentVO> revenges = _pvpBridge.RevengeOpponents;
			RevengeList.DataProvider = revenges;
			RevengeList.RefreshList();
			// For example, 0 revenges shows the empty text over the empty list, and 3 revenges
			// hides it.
			tf_emptyRevengeList.Visible = revenges.Count == 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshConfirm(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshGemConfirm(object sender, PopUpAnswer args)
		{
		}
		/// <summary>
		/// The attack list shows the opponents found, a row each.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetOpponentsCallback(Game.PlayerProfileComponent.RefreshArenaOpponentListResult response)
		{
			// Unlike the revenge callback, this one shows no empty text when there are no
			// opponents.
			AttackList.DataProvider = _pvpBridge.Opponents;
			AttackList.RefreshList();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadOpponentsCallback(Game.UserInterfaceRequestResponse response)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelayedCallHandler(object param)
		{
		}
		/// <summary>
		/// The arena's error panel: the message shows on the root's notification banner for a few
		/// seconds.
		/// </summary>
		public void ShowErrorPanel(string message)
		{
			// The message is passed on unchanged; null or empty text is not checked here.
			SetNotification(message, 3f, true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		/// <summary>
		/// Fields without a modifier, like this one and the next, are private by default.
		/// </summary>
		int _currentSeason;
		int incentivizedRequestedIndex;
		private bool _isWaitingGuildRankingData;
		private bool _ignoreNextRefreshRequest;
		private ArenaTab _currentTab;
		private AttackTab _currentAttackTab;
		private RankingTab _currentRankingTab;
		private RewardsTab _currentRewardsTab;
		private Game.ArenaTableComponent.LeagueInfo _league;
		private int _pvpRank;
		private int _revengeRedDots;
		private int _rivalRedDots;
		private bool _aroundMe;
		/// <summary>
		/// Static, so every Arena instance shares one map.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		private Sprite mc_subTabsHolder;
		private Sprite mc_titleHolder;
		private TextBase tf_title;
		private TextBase tf_arenaSeason;
		/// <summary>
		/// Holds the attack list, which AttackList finds by name on each access.
		/// </summary>
		private Sprite mc_attackHolder;
		private ArenaLeagueBanner mc_attackTopHolder;
		private Sprite mc_arenaUnavailable;
		private TimerText mc_arenaUnavailableTimer;
		private Sprite mc_attackSoloHolder;
		private ArenaNextLeagueReward mc_attackLeagueInfo;
		/// <summary>
		/// Holds the revenge list, which RevengeList finds by name on each access.
		/// </summary>
		private Sprite mc_revengeHolder;
		private Sprite mc_rivalsHolder;
		private Sprite mc_rivalsLocked;
		private TextBase tf_rivalsInstruction;
		private BitmapBase mc_rivalsPortrait;
		/// <summary>
		/// Its filter is set and its data loaded on every push, in OnPush.
		/// </summary>
		private Controls.ArenaDefense mc_defense;
		private Sprite mc_bannerHolder;
		private TextBase tf_playerName;
		private TextBase tf_playerRankLabel;
		private TextBase tf_playerRank;
		private BitmapBase mc_banner;
		private Sprite mc_seasonEnd;
		private TimerText mc_seasonEndTimer;
		private Sprite mc_refreshHolder;
		private TextBase tf_refreshLabel;
		private TimerText mc_refresh;
		/// <summary>
		/// Shown only while the latest revenge answer has no entries; RequestRevengeTargetsCallback
		/// sets it after each refresh of the list.
		/// </summary>
		private TextBase tf_emptyRevengeList;
		private TextBase tf_alias;
		private BitmapBase mc_aliasBackground;
		private TextBase tf_notAvailable;
		private BitmapBase mc_GuildRankLock;
	}
}
