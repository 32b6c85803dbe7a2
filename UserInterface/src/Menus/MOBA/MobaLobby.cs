/*
 * Runs the MOBA lobby menu, which switches between a rankings view (title, banner, leaderboard
 * tabs, season timer, progression) and a party view listing group players. Init caches display
 * children and bridges. OnPush reads the league from the push parameters, requests group room
 * info, hides the panels and builds the player data in InitData. RegisterFocusedListeners
 * subscribes to profile and multiplayer bridge events, removing each handler before adding it so
 * repeated focus never doubles a subscription. Leaderboard rows arrive as comma-separated strings
 * that the rank handlers split into fields. Int flags such as _tabsInitialized, _pendingRoleFilter
 * and _contactListRequested carry state between handlers.
 */
using Game;
using Ixtarex;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UserInterface;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Ixtarex.Engine;
using UserInterface.Bridges.Leaderboard;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.DataList;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.LeaderboardsComponent;
using static Game.PlayerProfileComponent;
using static Ixtarex.Engine.UI.Animation.Tween;
using ChampionVO = UserInterface.Bridges.PlayerProfile.VO.ChampionVO;
using G = Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using UserInterface.Menus.Moba;
using SoundManager = Ixtarex.Engine.VoxManager;
using ChampionRoles = Game.CharacterComponent.CharClass;
using TooltipEventAgrs = Ixtarex.Engine.UI.Flash.Display.TooltipEventArgs;

/// <summary>
/// MOBA lobby.
/// </summary>
namespace UserInterface.Menus.MOBA
{
	public partial class MobaLobby : MenuBase, IFastAccess
	{
		/// <summary>
		/// Set to "0" in Init and sent as the "APIKEY" entry of the dictionary built in InitData.
		/// </summary>
		private string _hostId;

		private MultiplayerBridge _multiplayerBridge;

		private LeaderboardsBridge _leaderboardBridge;

		private SocialBridge _socialBridge;

		private List<MobaTab> _activeTabs;

		private MobaTab _currentTab;

		private LeaderboardVO _leaderboardVO;

		/// <summary>
		/// Taken from element 0 of the push parameters in OnPush.
		/// </summary>
		private int _leagueIndex;

		/// <summary>
		/// Element 1 of the push parameters. A null value skips the league-specific steps: the
		/// leaderboard index override, the rank-tap filter selection, the reward row lock and the
		/// league refresh in the season timer.
		/// </summary>
		private Game.ArenaTableComponent.LeagueInfo _leagueInfo;

		private GameMode _gameMode;

		/// <summary>
		/// True when a group room exists and its RoomId differs from the player's own room.
		/// OnGroupRoomUpdated uses it to send only guests home when the group room disappears.
		/// </summary>
		private bool _isGroupGuest;

		/// <summary>
		/// Values 1 to 4 redirect a selection of filter tab 0 to the Support, Jungler, Midlaner or
		/// Carry board. FilterTabButtonSelectHandler consumes the value and resets it to 0.
		/// </summary>
		private int _pendingRoleFilter;

		/// <summary>
		/// 0/1 flag so the "About Me" row asks for the friend list only on its first tap.
		/// </summary>
		private int _contactListRequested;

		/// <summary>
		/// Stays 0 until the first OnPush selects tab 0. After that, RegisterFocusedListeners
		/// reselects _selectedTabIndex on each focus.
		/// </summary>
		private int _tabsInitialized;

		private int _selectedTabIndex;

		private Sprite mc_lobbyHolder;

		private Sprite mc_playersHolder;

		private MobaProgression mc_mobaProgression;

		private TextBase tf_vsLabel;

		private TextBase tf_yourTeamLabel;

		private Sprite mc_rankingsHolder;

		private TextBase tf_desc;

		private Sprite mc_bannerHolder;

		private TextBase tf_playerName;

		private TextBase tf_playerRankLabel;

		private TextBase tf_playerRank;

		private BitmapBase mc_banner;

		private Sprite mc_titleHolder;

		private TextBase tf_title;

		private Sprite mc_seasonEnd;

		private TimerText mc_seasonEndTimer;

		private SimpleTooltip mc_tooltip;

		private Sprite mc_tabsHolder;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public int PVPrank {	set {
		}
		}
		public MobaTab CurrentTab {
			get; private set;
		}
		public Game.ArenaTableComponent.LeagueInfo League {	set {
		}
		}
		public GameMode MultiplayerGameMode {	set {
		}
		}
		public bool AroundMe {
			get; private set;
		}
		public int currentRewardLeagueIndex {
			get; private set;
		}
		public int CurrentRewardRank {
			get; private set;
		}
		public int CurrentRewardsLeagueIndex {
			get; private set;
		}
		public int RewardsScore {
			get; private set;
		}
		public MobaLobby()
		{
		}

		protected override void Init()
		{
// _hostId is a fixed "0" string; InitBaseComponents runs before any child lookups below.
_hostId = 0L.ToString();		InitBaseComponents();
		_multiplayerBridge = AttachBridge<MultiplayerBridge>();
		// Only the multiplayer bridge is attached through AttachBridge; the leaderboard and social
		// bridges are plain instances owned by this menu.
		_leaderboardBridge = new LeaderboardsBridge();
		_socialBridge = new SocialBridge();
		
		mc_lobbyHolder = GetChildByName<MovieClip>("mcLobbyHolder");
		mc_playersHolder = mc_lobbyHolder.GetChildByName<MovieClip>("mcPlayersHolder");
		mc_mobaProgression = mc_lobbyHolder.GetChildByName<MobaProgression>("mcMobaProgression");
		var tfVS = mc_playersHolder.GetChildByName<TextBase>("tfVS");
		var tfYourTeam = mc_playersHolder.GetChildByName<TextBase>("tfYourTeam");
		var tfVSFromProgression = mc_mobaProgression.GetChildByName<TextBase>("tfVS");
		var tfYourTeamFromProgression = mc_mobaProgression.GetChildByName<TextBase>("tfYourTeam");
		// The labels under mcPlayersHolder are preferred; the same-named labels under the
		// progression clip are used when those are absent.
		tf_vsLabel = tfVS == null ? tfVSFromProgression : tfVS;
		tf_yourTeamLabel = tfYourTeam == null ? tfYourTeamFromProgression : tfYourTeam;
		mc_rankingsHolder = mc_lobbyHolder.GetChildByName<MovieClip>("mcRankingsHolder");
		tf_desc = mc_rankingsHolder.GetChildByName<TextBase>("tfDesc");
		
		mc_bannerHolder = mc_lobbyHolder.GetChildByName<MovieClip>("mcBannerHolder");
		tf_playerName = mc_bannerHolder.GetChildByName<TextBase>("tfPlayerName");
		tf_playerRankLabel = mc_bannerHolder.GetChildByName<TextBase>("tfPlayerRankLabel");
		tf_playerRank = mc_bannerHolder.GetChildByName<TextBase>("tfPlayerRank");
		mc_banner = mc_bannerHolder.GetChildByName<BitmapBase>("mcBanner");
		
		mc_titleHolder = mc_lobbyHolder.GetChildByName<MovieClip>("mcTitleHolder");
		tf_title = mc_titleHolder.GetChildByName<TextBase>("tfTitle");

		
		mc_seasonEnd = mc_lobbyHolder.GetChildByName<MovieClip>("mcSeasonEnd");
		mc_seasonEndTimer = mc_seasonEnd.GetChildByName<TimerText>("mcSeasonEndTimer");
		
		
		mc_tooltip = GetChildByName<SimpleTooltip>("mcTooltip");
		
		mc_tabsHolder = mc_lobbyHolder.GetChildByName<MovieClip>("mcTabsHolder");

	
		}

        protected override void RegisterBaseListeners()
		{
	}

		protected override void UnregisterBaseListeners()
		{
	}

		protected override void RegisterFocusedListeners()
		{
// Each subscription below removes the handler before adding it, so calling this on every focus
// leaves exactly one subscription per event.
var cmp_playerBridge = AttachBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>();
if(cmp_playerBridge != null)
{
cmp_playerBridge.MobaSeasonEndEvent -= OnMobaSeasonEnd;
cmp_playerBridge.MobaSeasonEndEvent += OnMobaSeasonEnd;
cmp_playerBridge.PVPArenaDataCommitEvent -= OnMobaRankUpdated;
cmp_playerBridge.PVPArenaDataCommitEvent += OnMobaRankUpdated;
}
_multiplayerBridge.GroupPlayInviteAnswerCallback -= OnInvitationAnswered;
_multiplayerBridge.GroupPlayInviteAnswerCallback += OnInvitationAnswered;
_multiplayerBridge.PlayerKickedCallback -= OnPlayerKickedHandler;
_multiplayerBridge.PlayerKickedCallback += OnPlayerKickedHandler;
_multiplayerBridge.OnGroupRoomUpdated -= OnGroupRoomUpdated;
_multiplayerBridge.OnGroupRoomUpdated += OnGroupRoomUpdated;
_multiplayerBridge.StartMatchmaking -= MatchQueuedHandler;
_multiplayerBridge.StartMatchmaking += MatchQueuedHandler;
_multiplayerBridge.MobaLobbyRefreshCallback -= RefreshPartyLoadout;
_multiplayerBridge.MobaLobbyRefreshCallback += RefreshPartyLoadout;
// Both lobby refresh and lobby expiry trigger the same party loadout refresh.
_multiplayerBridge.MobaLobbyExpireCallback -= RefreshPartyLoadout;
_multiplayerBridge.MobaLobbyExpireCallback += RefreshPartyLoadout;
_multiplayerBridge.PartyRoomEnterCallback -= OnPartyRoomEntered;
_multiplayerBridge.PartyRoomEnterCallback += OnPartyRoomEntered;
mc_lobbyHolder.TouchEnd -= CustomTouchEndHandler;
mc_lobbyHolder.TouchEnd += CustomTouchEndHandler;
DisplayTab();
// On the first focus this flag is still 0 and is skipped; OnPush selects the initial tab itself.
if(_tabsInitialized == 1)
{
SelectTab(_selectedTabIndex);
}
// Restarts the "RefreshFind" loop of the refresh scheduler clip; OnFocusOut stops it and
// OnFocusRegained restarts it.
mc_playersHolder.GetChildByName<MovieClip>("mcRefreshScheduler").GotoAndPlay("RefreshFind");
var cmp_hudAvatar = mc_topMenuHolder.HudAvatar;
if(cmp_hudAvatar != null)
{
cmp_hudAvatar.Button.TouchEnd -= HomeTouchEndHandler;
cmp_hudAvatar.Button.TouchEnd += HomeTouchEndHandler;
}
// btn_back is re-read from the top menu on each focus, so the handler always lands on the current
// back button.
btn_back = mc_topMenuHolder.mc_btnBack;
btn_back.TouchEnd -= BackTouchEndHandler;
btn_back.TouchEnd += BackTouchEndHandler;
}

		protected override void UnregisterFocusedListeners()
		{
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
// e.Param must be an object[] with an int at index 0, otherwise the casts throw. When index 1 is a
// LeagueInfo, its id minus 1 overrides the index: for Param {2, info with id 4},
// SelectedLeagueIndex becomes 2 and then 3.
_leagueIndex = (int)(((object[])e.Param)[0]);
_leaderboardBridge.SelectedLeagueIndex = _leagueIndex;
_leagueInfo = ((object[])e.Param)[1] as Game.ArenaTableComponent.LeagueInfo;
if(_leagueInfo != null)
{
_leaderboardBridge.SelectedLeagueIndex = _leagueInfo.id - 1;
}
_multiplayerBridge.CallGetGroupRoomInfo();
// All five panels start hidden; the party handlers below later show the players holder.
mc_playersHolder.Visible = false;
mc_rankingsHolder.Visible = false;
mc_bannerHolder.Visible = false;
mc_titleHolder.Visible = false;
mc_tabsHolder.Visible = false;
if(mc_progressionComplete4)
{
UpdateRanking();
}
mc_statsHolder.UpdateData();
if(_multiplayerBridge.IsInPartyRoom)
{
_gameMode = _multiplayerBridge.MultiplayerGameMode;
}
// For example, if the group room's RoomId is 7 and the player's own room's RoomId is 3, the player
// is a guest and listens for being kicked from the group room.
_isGroupGuest = _multiplayerBridge.CurrentGroupRoom != null && _multiplayerBridge.CurrentGroupRoom.RoomId != _multiplayerBridge.PlayerRoom.RoomId;
if(_isGroupGuest)
{
_multiplayerBridge.CurrentGroupRoom.OnPlayerKicked += OnPlayerKickedOut;
}
if(_leagueInfo == null)
{
// The matchmaking counter is set to 90 only when no league was passed and the counter exists and
// is enabled.
MultiplayerCounter cmp_matchmakingCounter = mc_playersHolder.GetChildByName<MultiplayerCounter>("MultiplayerCounter");
if(cmp_matchmakingCounter != null && cmp_matchmakingCounter.enabled)
{
cmp_matchmakingCounter.SetCounter(90f);
}
}
InitData();
// Room info callbacks are hooked only after InitData has built the lobby data they refresh.
_multiplayerBridge.OnRoomInfoCallback -= RoomInfoContactListHandler;
_multiplayerBridge.OnRoomInfoCallback += RoomInfoContactListHandler;
mc_progressionComplete1 = true;
usingProgression();
			// The first push selects tab 0 and marks the tabs as initialized, so later focus
			// passes reselect the saved tab.
			if (_tabsInitialized == 0)
			{
				_tabsInitialized = 1;
				_selectedTabIndex = 0;
				SelectTab(_selectedTabIndex);
			}
}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
	}

		public override void OnFocusRegained()
		{
base.OnFocusRegained();
// Restarts the scheduler animation that OnFocusOut stopped.
mc_playersHolder.GetChildByName<MovieClip>("mcRefreshScheduler").GotoAndPlay("RefreshFind");
}

		private void OnHomePressed()
		{
var cmp_playerBridge = AttachBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>();
if(cmp_playerBridge != null)
{
cmp_playerBridge.ShowPlayerProfile(_multiplayerBridge.CurrentPlayer.FedId);
}
}

		private void OnBackPressed()
		{
// Inside a party room, Place + 1 is the player's 1-based slot. If that slot is within the player
// count, leaving needs confirmation. For example, Place 2 with 3 players gives 3 <= 3, so a dialog
// is shown; Place 3 with 3 players gives 4 > 3, so the room is left at once. Outside a party, the
// player goes home.
if(_multiplayerBridge.IsInPartyRoom)
{
var partyPosition = _multiplayerBridge.PlayerRoom.Place + 1;
if(partyPosition <= _multiplayerBridge.PlayerRoom.Players.Count)
{
Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = "TXT_ALERT_LEAVE_GROUP5", ShowConfirmButton = true, ShowCancelButton = true, Callback = OnleaveGroupConfirmHandler });
return;
}
_multiplayerBridge.ExitGroupPlayTeamRoom();
}
else
{
Root.routerManager.RouteHomeMobile();
}
}

		private void OnleaveGroupConfirmHandler(object sender, PopUpAnswer args)
		{
// Only an explicit Confirm leaves the room; Cancel or any other answer keeps the player in it.
if(args.Action == PopUpAnswer.PopUpAction.Confirm)
{
_multiplayerBridge.ExitGroupPlayTeamRoom();
}
}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
// Stops the refresh loop while the lobby is not focused.
mc_playersHolder.GetChildByName<MovieClip>("mcRefreshScheduler").Stop();
}

		protected override void OnPop(object sender, EventArgs e)
		{
	}

		private void BuffTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
// Only list items whose Data is a VariableObject are handled; anything else is ignored.
var mc_target = (touchEvent.Target as ListViewItem)?.Data as UserInterface.Bridges.VariableObject;
if(mc_target == null)
{
return;
}
var dragging = mc_target.GetVariable("dragging");
// A missing "dragging" value counts the same as false, so only drag gestures are filtered out.
if(object.Equals(dragging, false) || dragging == null)
{
var string_id = mc_target.GetVariable("string_id") as string;
var type = ChampionBadgeType.Regular;
// A nonzero "GreenColor" routes to GreenBadges and marks the badge as Green; Convert.ToInt32 turns
// a missing value into 0.
var greenColor = Convert.ToInt32(mc_target.GetVariable("GreenColor"));
if(greenColor != 0)
{
type = ChampionBadgeType.Green;
Root.routerManager.Route("GreenBadges", null, true);
}
// The badge module opens only when the HUD avatar exists; the avatar is hidden first, and the
// module receives string_id, the badge type and an empty string.
var cmp_hudAvatar = mc_topMenuHolder.HudAvatar;
if(cmp_hudAvatar != null)
{
cmp_hudAvatar.Visible = false;
Root.routerManager.Route("BadgesModule2", new object[] { string_id, type, String.Empty }, true);
}
}
}

		private void CustomTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
// Touches on a list view or a direct child of one are left to the list's own handlers. Touches on
// a hidden lobby are ignored.
if(touchEvent.Target is ListView || (touchEvent.Target as DisplayObject)?.Parent is ListView || !mc_lobbyHolder.Visible)
{
return;
}
// The walk climbs sprite parents until a tooltip handler is found or the lobby holder is reached.
// If the target itself is a handler, the loop never runs and its own name builds the tooltip key
// "MobaLobby_<name>".
var parent = touchEvent.Target as Sprite;
var parentTooltip = touchEvent.Target.IsTooltipHandler();
while(parentTooltip == null && parent != null && parent != mc_lobbyHolder)
{
parent = parent.Parent as Sprite;
parentTooltip = parent?.IsTooltipHandler();
}
if(parentTooltip != null)
{
var tooltipEvent = new TooltipEventArgs(parentTooltip.TooltipID, parentTooltip.TooltipTitle, parentTooltip.TooltipText, parentTooltip);
this.ShowTooltip(mc_tooltip, tooltipEvent, "MobaLobby_" + parent?.Name);
SoundManager.PlaySound("SND_Tooltip");
}
}

		private void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
// Re-subscribes the home handler remove-first, so repeated presses do not stack subscriptions.
var cmp_hudAvatar = mc_topMenuHolder.HudAvatar;
if(cmp_hudAvatar != null)
{
cmp_hudAvatar.Button.TouchEnd -= HomeTouchEndHandler;
cmp_hudAvatar.Button.TouchEnd += HomeTouchEndHandler;
}
}

		private void OnMobaSeasonEnd(object sender, object param)
		{
// A season end that arrives while the lobby is unfocused is ignored here.
if(IsFocused)
{
Root.routerManager.Route("MobaSeasonEndPopup", null, true);
return;
}
}

		private void OnDelayForReset(object param)
		{
OnHomePressed();
}

		private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
		{
// Joining a party switches to the players view, clears the three progression flags, updates the
// stats and reruns the progression.
if(response.isGoingToPartyRoom)
{
mc_playersHolder.Visible = true;
mc_rankingsHolder.Visible = false;
mc_bannerHolder.Visible = false;
mc_titleHolder.Visible = false;
mc_tabsHolder.Visible = false;
mc_progressionComplete3 = false;
mc_progressionComplete2 = false;
mc_progressionComplete1 = false;
mc_statsHolder.UpdateData();
usingProgression();
}
}

		private void OnPlayerKickedHandler(PlayerVO playerVo)
		{
// The kicked player is compared by reference with the player at the local slot; only a match for
// the local player sends them home.
if(playerVo == _multiplayerBridge.PlayerRoom.GetPlayer(_multiplayerBridge.PlayerRoom.Place))
{
Root.routerManager.RouteHomeMobile();
}
}

		private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
		{
var position = e.ItemIndex;
// Index 0 is the overall board unless a pending role filter redirects it; 1 to 4 pick Support,
// Jungler, Midlaner and Carry; 5 returns to the overall board. For example, with
// _pendingRoleFilter 2, selecting tab 0 stores MobaPVP_Jungler, plays SND_Jungler and resets the
// pending value. Any other index leaves the stored name unchanged, but the ranking is still
// refreshed.
switch(position)
{
		case 0:
		var leaderboardNames = LeaderboardNames.MobaPVP;
		switch(_pendingRoleFilter)
		{
			case 1:
			leaderboardNames = LeaderboardNames.MobaPVP_Support;
			SoundManager.PlaySound("SND_Support");
			break;
			case 2:
			leaderboardNames = LeaderboardNames.MobaPVP_Jungler;
			SoundManager.PlaySound("SND_Jungler");
			break;
			case 3:
			leaderboardNames = LeaderboardNames.MobaPVP_Midlaner;
			SoundManager.PlaySound("SND_Midlaner");
			break;
			case 4:
			leaderboardNames = LeaderboardNames.MobaPVP_Carry;
			SoundManager.PlaySound("SND_Carry");
			break;
		}
		_pendingRoleFilter = 0;
		_leaderboardNames[_leaderboardType] = leaderboardNames;
	break;
		case 1:
		_leaderboardNames[_leaderboardType] = LeaderboardNames.MobaPVP_Support;
		SoundManager.PlaySound("SND_Support");
	break;
		case 2:
		_leaderboardNames[_leaderboardType] = LeaderboardNames.MobaPVP_Jungler;
		SoundManager.PlaySound("SND_Jungler");
	break;
		case 3:
		_leaderboardNames[_leaderboardType] = LeaderboardNames.MobaPVP_Midlaner;
		SoundManager.PlaySound("SND_Midlaner");
	break;
		case 4:
		_leaderboardNames[_leaderboardType] = LeaderboardNames.MobaPVP_Carry;
		SoundManager.PlaySound("SND_Carry");
	break;
		case 5:
		_leaderboardNames[_leaderboardType] = LeaderboardNames.MobaPVP;
		SoundManager.PlaySound("SND_lane");
	break;
}
RefreshCurrentRanking();
}

		private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
		{
// Deselecting a role tab stops that tab's sound and plays the generic button sound; tab 0 has no
// case and stays silent.
switch(e.ItemIndex)
{
		case 1:
		SoundManager.StopSound("SND_Support");
		SoundManager.PlaySound("SND_ui_button_betr02");
	break;
		case 2:
		SoundManager.StopSound("SND_Jungler");
		SoundManager.PlaySound("SND_ui_button_betr02");
	break;
		case 3:
		SoundManager.StopSound("SND_Midlaner");
		SoundManager.PlaySound("SND_ui_button_betr02");
	break;
		case 4:
		SoundManager.StopSound("SND_Carry");
		SoundManager.PlaySound("SND_ui_button_betr02");
	break;
		case 5:
		SoundManager.StopSound("SND_lane");
		SoundManager.PlaySound("SND_ui_button_betr02");
	break;
}
}

		private void OnPartyRoomEntered()
		{
if(!mc_playersHolder.Visible)
{
mc_playersHolder.Visible = true;
mc_rankingsHolder.Visible = false;
mc_bannerHolder.Visible = false;
mc_titleHolder.Visible = false;
mc_tabsHolder.Visible = false;
mc_progressionComplete3 = false;
mc_progressionComplete2 = false;
mc_progressionComplete1 = false;
mc_statsHolder.UpdateData();
usingProgression();
}
}

		private void OnGroupRoomUpdated(MobaRoomVO roomVo)
		{
// A null room means the group room is gone; only guests are sent home, and hosts stay in the
// lobby.
if(roomVo == null)
{
if(_isGroupGuest)
{
Root.routerManager.RouteHomeMobile();
}
}
}

		private void RefreshLoadout(MobaPartyPlayerList loadout, List<PlayerVO> players)
		{
if(players != null)
{
// Sorts the caller's list in place by Index, so that list is reordered too.
players.Sort((x, y) => x.Index.CompareTo(y.Index));
}
loadout.ShowLoadout(_lobbyData.ListOfBuffs, _lobbyData.ListOfRunes, players);
}

		private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void NotReadyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void OnMatchQueueConfirmHandler(object sender, PopUpAnswer args)
		{
		}

		private void StartMatchmaking()
		{
// Queues the battle search first, then shows a confirm-only "MOBA_READY" alert if the dispatcher
// exists.
_multiplayerBridge.FindArenaBattle(null);
var cmp_alertHelper = Root.GlobalEventDispatcher;
if(cmp_alertHelper != null)
{
cmp_alertHelper.DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = "MOBA_READY", ShowConfirmButton = true });
}
}

		private void OnMatchQueued()
		{
// Acts only while focused. Any match queue leaves the group view. The exact string "yes" for 1v1
// battles sends the player home; otherwise MobaMatchmaking is routed with the ready-button state,
// which its Init reads back from Params.
if(IsFocused)
{
ButtonsHolder.leaveFromGroup();
if(_lobbyData.Are1v1Battles.Equals("yes"))
{
Root.routerManager.RouteHomeMobile();
return;
}
var param = new MobaMatchmakingParams
{
IsReadyBtnPressed = _lobbyData.IsReadyBtnPressed
};
Root.routerManager.Route("MobaMatchmaking", param, true);
}
}

		private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
		{
var flashElement = (Sprite)e.DisplayItem;
var playerVO = _lobbyData.MobaGroupListProvider.GetDataForIndex<PlayerVO>(e.ItemIndex);
// A slot with a player whose chosen champion has a nonzero UniqueID is drawn as a loadout item. It
// counts as the local player when its index equals the local room Place.
if(playerVO != null && playerVO.SelectedChampionVo != null && playerVO.SelectedChampionVo.UniqueID != 0)
{
var mobaTeamLoadoutListItem = flashElement as MobaTeamLoadoutListItem;
if(mobaTeamLoadoutListItem != null)
{
var isLocalPlayer = _multiplayerBridge.PlayerRoom != null && e.ItemIndex == _multiplayerBridge.PlayerRoom.Place;
mobaTeamLoadoutListItem.InitItem(playerVO, isLocalPlayer, false, false);
}
return;
}
// Empty slots 0 and 5 swap "Allay" for "Axis" in their background image name.
if(e.ItemIndex == 0 || e.ItemIndex == 5)
{
var bg = flashElement.GetChildByName<BitmapBase>("mcBg");
if(bg != null)
{
bg.Img = bg.Img.Replace("Allay", "Axis");
}
}
}

		private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
		{
var playerVO = _lobbyData.MobaGroupListProvider.GetDataForIndex<PlayerVO>(e.ItemIndex);
// Only slots whose player has a null or empty FedId start the invitation flow.
if(playerVO != null && string.IsNullOrEmpty(playerVO.FedId))
{
this.JoinInvitationsForGroup(playerVO, false, OnInvitationConfirm, null);
}
}

		private void OnInvitationConfirm(object sender, PopUpAnswer args)
		{
if(args.Action == PopUpAnswer.PopUpAction.Confirm)
{
// args.Params must be a PlayerVO; its FedId is passed as the route parameter.
var facebookID = ((PlayerVO)args.Params).FedId;
Root.routerManager.Route("MobaSearchList", facebookID, true);
}
}

		private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
var item = e.DisplayItem as ListViewItem;
if(item == null)
{
return;
}
var playerVO = item.Data as PlayerVO;
// An empty slot (state 0) opens the send-slot flow only when the local player is not at place 0 or
// 5. Every other case falls through to the checks below.
if(playerVO != null && playerVO.PlayerState == 0 && _multiplayerBridge.PlayerRoom.Place != 0 && _multiplayerBridge.PlayerRoom.Place != 5)
{
this.OpenSendSlot(_lobbyData.MobaGroupListProvider, e.ItemIndex);
}
else
{
if(playerVO == null)
{
return;
}
// For an occupied slot, perks and spells are concatenated for the runes popup. With 2 perks and 3
// spells, the array has 5 entries and the spells sit at indexes 2 to 4.
if(playerVO.PlayerState != 0 && playerVO.PlayerState != 3)
{
var array = new string[playerVO.MOBALoadout.Perks.Length + playerVO.MOBALoadout.Spells.Length];
playerVO.MOBALoadout.Perks.CopyTo(array, 0);
playerVO.MOBALoadout.Spells.CopyTo(array, playerVO.MOBALoadout.Perks.Length);
var cmp_buffBadge = mc_hudMenuBg.GetElement<BuffBadge>("mcHUD_MainMenu.BuffBadge");
var cmp_runesPopup = mc_runesPopup;
cmp_runesPopup.InventorySource = InventorySource.External;
cmp_buffBadge.badgeIds = playerVO.SelectedBadgesIDs;
cmp_runesPopup.RuneIds = array;
cmp_runesPopup.Visible = true;
cmp_runesPopup.Champion = playerVO.SelectedChampionVo;
mc_runesPopup.GotoAndPlay("START");
return;
}
if(playerVO.PlayerState == 0 || playerVO.PlayerState == 3)
{
// Reached for state 3, or for state 0 when the local player sits at place 0 or 5. Targeting
// yourself shows an error; anyone else gets an invitation.
if(playerVO.FedId == _multiplayerBridge.CurrentPlayer.FedId)
{
Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = "MATCH_OUT_OF_ERROR_INVITE_SELF", ShowConfirmButton = true });
}
else
{
this.JoinInvitationsForGroup(playerVO, false, OnInvitationConfirm, null);
}
}
}
}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
var mobaTeamPlayer = e.DisplayItem as MobaTeamPlayer;
// Each tab item is drawn from AllTabs at its own index together with the current tab index;
// deselection redraws it with null tab data.
mobaTeamPlayer.InitItem(_lobbyData.AllTabs[e.ItemIndex], _lobbyData.CurrentTabIndex);
}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
this.SelectTab(e.ItemIndex, false);
}

		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
var mobaTeamPlayer = e.DisplayItem as MobaTeamPlayer;
mobaTeamPlayer.InitItem(null, _lobbyData.CurrentTabIndex);
}

		private void RankItemDataHandler(object sender, ListViewItemEventArgs e)
		{
if(e.Data == null)
{
return;
}
var item = (Sprite)e.DisplayItem;
var rowData = (string)e.Data;
// The "About Me" row is matched ignoring case, and its button is enabled only when the local
// player appears in the loaded ranks.
if(rowData.Equals("About Me", StringComparison.CurrentCultureIgnoreCase))
{
item.GetChildByName<BitmapBase>("mcAboutMe").Visible = true;
item.GetChildByName<ButtonBase>("btnAboutMe").SetEnabled(_isLocalPlayerListed);
}
else
{
var tfRank = item.GetChildByName<TextBase>("tfRank");
var tfName = item.GetChildByName<TextBase>("tfName");
var tfScore = item.GetChildByName<TextBase>("tfScore");
var tfElo = item.GetChildByName<TextBase>("tfElo");
var mcBackground = item.GetChildByName<BitmapBase>("mcBackground");
var mcLeagueIcon = item.GetChildByName<BitmapBase>("mcLeagueIcon");
// Rows are "rank,name,score,elo" with an optional medal value and league key. Fewer than four
// fields throws an index error. For example, "2,PlayerA,1500,1200,7,KEY" shows "2.", and the medal
// is visible because the rank is 2 and "7" parses as a number.
var fields = rowData.Split(new System.Char[]
{
','
});
var rank = fields[0];
var playerName = fields[1];
var score = fields[2];
var elo = fields[3];
var medalValue = (fields.Length <= 4) ? null : fields[4];
var leagueKey = (fields.Length <= 5) ? null : fields[5];
tfRank.Text = rank + ".";
tfName.Text = playerName;
tfScore.Text = score;
tfElo.Text = elo;
// The row whose name exactly matches the local player's name plays the highlight frame.
if(_multiplayerBridge.CurrentPlayer.PlayerName.Equals(playerName))
{
(item as MovieClip)?.GotoAndPlay("BGSpriteChange");
}
mcLeagueIcon.Img = Root.Config.GetString(leagueKey, "Not_Found");
double result;
if((rank.Equals("1") || rank.Equals("2") || rank.Equals("3")) && double.TryParse(medalValue, out result))
{
item.GetChildByName<BitmapBase>("mcPixieMedal").Visible = true;
}
else
{
item.GetChildByName<BitmapBase>("mcPixieMedal").Visible = false;
}
}
}

		private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
		{
if(e.Data == null)
{
return;
}
var item = (Sprite)e.DisplayItem;
var rowData = (string)e.Data;
if(rowData.Equals("About Me", StringComparison.CurrentCultureIgnoreCase))
{
// The friend list is requested only on the first "About Me" tap. Every tap hides the marker,
// disables the button and plays the rankings "LOAD" frame.
if(_contactListRequested == 0)
{
_contactListRequested = 1;
RefreshContactList();
}
item.GetChildByName<BitmapBase>("mcAboutMe").Visible = false;
item.GetChildByName<ButtonBase>("btnAboutMe").SetEnabled(false);
((MovieClip)mc_rankingsHolder).GotoAndPlay("LOAD");
return;
}
var fields = rowData.Split(new System.Char[]
{
','
});
// This handler reads field 0 as the entry name and requires field 1 to parse as a 64-bit player
// id.
var entryName = fields[0];
var playerId = Convert.ToInt64(fields[1]);
if(_leagueInfo != null)
{
mc_filterTabsModule.SelectFilter(_leagueInfo.StringLeagueName);
}
Root.routerManager.Route("MfPlayerProfile", new object[] { entryName, playerId }, true);
}

		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
if(e.Data == null)
{
return;
}
var item = e.DisplayItem as Sprite;
var leaderboardRewardVO = e.Data as LeaderboardRewardVO;
// Shows the reward range as "start - end" using GenerateString on both bounds.
item.GetChildByName<TextBase>("tf_rewardRank").Text = GenerateString(leaderboardRewardVO.StartRank) + " - " + GenerateString(leaderboardRewardVO.EndRank);
var cmp_imgLoaderSimpleBadges = item.GetChildByName<ImageLoader>("cmp_imgLoaderSimpleBadges");
// Only the first simple badge is shown, and only when the list is non-empty.
if(leaderboardRewardVO.SimpleBadges != null && leaderboardRewardVO.SimpleBadges.Count > 0)
{
cmp_imgLoaderSimpleBadges.ImagePath = leaderboardRewardVO.SimpleBadges[0];
}
var items_tfQuantity = item.GetChildByName<DataList>("Items");
items_tfQuantity.CellRenderer = "MobaRankRewardItem_0";
items_tfQuantity.Data = leaderboardRewardVO.Items;
int threshold;
// Modes 0 and 1 use a threshold of 3. Other modes use 3 when _rewardsTier - 2 <= 1 and 2
// otherwise: tier 3 gives 1 <= 1, so 3; tier 4 gives 2, so 2.
switch(_rewardsMode)
{
	case 0:
	case 1:
	threshold = 3;
	break;
	default:
	if(_rewardsTier - 2 <= 1)
	{
		threshold = 3;
	}
	else
	{
		threshold = 2;
	}
	break;
}
int rewardThreshold = threshold;
// With league info present, rows whose Value reaches the threshold stop taking touches.
if(_leagueInfo != null)
{
if(leaderboardRewardVO.Value >= rewardThreshold)
{
item.MouseEnabled = false;
}
}
// The list refreshes after both the renderer and the data are set.
items_tfQuantity.RefreshList();
}

		private void OnRefreshMobaAvailablePlayers(ITween tween, object param)
		{
_socialBridge.RefreshFriends(null);
}

		private void RefreshCallback(UserInterfaceRequestResponse obj)
		{
mc_playersHolder.GetChildByName<MovieClip>("mcRefreshScheduler").GotoAndPlay("RefreshShape");
}

		private void RefreshContactList()
		{
_socialBridge.RefreshFriends(null);
}

		private void OnOnlineStatusChanged(object sender, HolosSessionAlertEventArgs e)
		{
var item = GetChildByName<MobaTeamLoadoutListItem>("teamPlayerItem1");
if(item != null)
{
// SessionDeleted disables and closes the "teamPlayerItem1" item; any other session action clears
// Disabled again.
item.Disabled = e.SessionAction == HolosSessionAlert.HolosSessionAction.SessionDeleted;
if(item.Disabled)
{
item.Close();
}
}
}

		private void DisplayTab()
		{
DataList cmp_filterTabOptimizedList = mc_filterTabsModule.GetElement<DataList>("mcFilterTabsHolder.FilterTabOptimizedList");
if(cmp_filterTabOptimizedList != null)
{
cmp_filterTabOptimizedList.CellRenderer = "M_MobaMenu_FlashElements.MobaFilterTabsItem";
}
}

		private void InitData()
		{
ArenaTableComponent cmp_arenaTableCmp = GameApplication.Instance.GameDefinition.GetComponent<ArenaTableComponent>(true);
LeaderboardsBridge.RefreshLeaderboardNames(true, false);
InventoryBridge cmp_championBridge = AttachBridge<InventoryBridge>();
PlayerProfileBridge cmp_playerBridge = AttachBridge<PlayerProfileBridge>();
var name = cmp_playerBridge.LocalPlayer != null ? cmp_playerBridge.LocalPlayer.Name : string.Empty;
// Picks the last champion used in the selected role, falls back to the last champion used overall,
// and uses id 0 when there is none.
var championVO = cmp_championBridge.GetLastUsedChampionByRole((ChampionRoles)_selectedRole);
if(championVO == null)
{
championVO = cmp_championBridge.GetLastUsedChampion();
}
var championId = championVO == null ? 0L : championVO.UniqueID;
var arenaScore = cmp_playerBridge.LocalPlayer != null ? cmp_playerBridge.LocalPlayer.MobaArenaScore : 0;
var leagueScore = cmp_arenaTableCmp.GetPVPRewardTier(cmp_playerBridge.LocalPlayer.MobaArenaLeagueIndex).MinimumPoints;
// Loss and win counts are formatted with "N0" (grouped digits, no decimals) as alternating
// key/value pairs for the stats query.
var array = new string[]
{
"losses",
_mobaLosses.ToString("N0"),
"wins",
_mobaWins.ToString("N0")
};
string @string = LocalizationManager.GetString("TXT_MOBA_PVP_M_STATS");
this.AddUrl(_statistics, @string, array);
// CurrentScore and CurrentRank start as "0". The selected league's name has spaces replaced by
// underscores, so "Gold League" becomes "Gold_League".
var dictionary = new Dictionary<string, string>
{

{
	"CurrentScore",
	"0"
},
{
	"CurrentRank",
	"0"
},
{
	"PlayerName",
	name
},
{
	"ChampionID",
	championId.ToString()
},
{
	"APIKEY",
	_hostId
},
{
	"QueryString",
	_statistics
},
{
	"SelectedLeague",
	cmp_arenaTableCmp.GetPVPRewardTier(_leaderboardBridge.SelectedLeagueIndex).StringLeagueName.Replace(" ", "_")
}
};
playerViaMatchmaking.Add(dictionary);
// The banner image is built only when a champion id was found.
_hasNoChampion = championId == 0;
if(!_hasNoChampion)
{
mc_banner.Img = BuildBannerUrl(5119942178874807359uL, championId);
}
setUpProgress();
// The progression starts from the league tier's minimum points and the player's current arena
// score.
mc_mobaProgression.Init(leagueScore, arenaScore, ref onScoreCallback);
// EndDate is read as seconds since the Unix epoch and compared with the current UTC time. If the
// season has ended, the marker is shown and no timer is set up. For example, an end at 1,000,000 s
// with now at 999,940 s leaves 60 s, so the marker hides and the timer shows that span.
var date = cmp_arenaTableCmp.getRewardSeasonDuration().EndDate;
var epoch = new DateTime(1970, 1, 1);
if(epoch.AddSeconds(date).Subtract(DateTime.Now.ToUniversalTime()) <= TimeSpan.Zero)
{
mc_seasonEnd.Visible = true;
return;
}
mc_seasonEnd.Visible = false;
var timeSpan = epoch.AddSeconds(date).Subtract(DateTime.Now.ToUniversalTime());
if(timeSpan > TimeSpan.Zero)
{
mc_seasonEndTimer.Textfield.Text = CommonUtils.FormatTimeSimple(timeSpan);
}
mc_seasonEndTimer.SetEndDateStr(date);
// Each tick re-reads the end date from the timer in ISO form. Once it has passed, a MobaRank below
// 10 shows the marker, and any other rank routes to the season end popup. Before that, each tick
// hides the marker and refreshes the league visuals when a league is set.
mc_seasonEndTimer.SecondsElapsedCallback = ((timer) =>
{
double endDate;
timer.GetEndDate(out endDate, "yyyy-MM-dd\\THH:mm:ss\\.fff\\Z");
if(new DateTime(1970, 1, 1).AddSeconds(endDate).Subtract(DateTime.Now.ToUniversalTime()) <= TimeSpan.Zero)
{
if(MobaRank < 10)
{
mc_seasonEnd.Visible = true;
return;
}
Root.routerManager.Route("MobaSeasonEndPopup", null, true);
}
else
{
mc_seasonEnd.Visible = false;
if(_leagueInfo != null)
{
SetLeagueInfos(_leagueInfo.MinimumPoints);
}
}
});
}

		private void SetLeagueInfos(int score)
		{
ArenaTableComponent cmp_arenaTableCmp = GameApplication.Instance.GameDefinition.GetComponent<ArenaTableComponent>(true);
var pVPRewardTier = cmp_arenaTableCmp.GetPVPRewardTier(score);
var pVPRewardTier2 = cmp_arenaTableCmp.GetPVPRewardTier(score);
// Tier ids below 5 map to id - 1 and any other id maps to 0. With id 3 the background becomes
// "<prefix>_02"; with id 6 it becomes "<prefix>_00".
var index = pVPRewardTier2.id < 5L ? pVPRewardTier2.id - 1L : 0L;
string leagueName = LocalizationManager.GetString(pVPRewardTier.StringLeagueName);
tf_title.Text = leagueName;
var iconPrefix = Root.Config.GetString("PVP_ICON_NAME", null);
var backgroundPrefix = Root.Config.GetString("PVP_BG_NAME", null);
// The icon key is the configured prefix followed by the tier id, passed through localization
// before loading.
LoadLeagueIcon(LocalizationManager.GetString(iconPrefix + pVPRewardTier.id));
var reusableStringBuilder = new StringBuilder();
reusableStringBuilder.Append(backgroundPrefix);
reusableStringBuilder.Append("_0");
reusableStringBuilder.Append(index);
mc_lobbyHolder.GetChildByName<BitmapBase>("mcBackground").Img = reusableStringBuilder.ToString();
}

		private void SetMobaRank(ArenaRankResult obj)
		{
MobaRank = obj.Rank;
// Ranks -1 and 10 or above hide the rank text; ranks 0 to 9 are shown as plain numbers.
if(obj.Rank.Equals(-1) || obj.Rank >= 10L)
{
tf_playerRank.Visible = false;
}
else
{
tf_playerRank.Visible = true;
tf_playerRank.Text = obj.Rank.ToString();
}
}

		private async void LoadLeagueIcon(string image)
		{
// Callers do not wait for this load; it completes after the calling method has returned.
var loadingResult = await mc_tabsHolder.GetChildByName<ImageLoader>("cmp_imageLoader").Load(image);
}

		private void RankingDataCallback(UILeaderboardRequestResponse obj, LeaderboardVO vo)
		{
// Only a successful response updates the view; any other status leaves the rankings as they were.
if(obj.Status == UILeaderboardRequestResponse.RequestStatus.Success)
{
LoadRankings(vo, false);
_isLocalPlayerListed = false;
// The local player counts as listed as soon as one rank entry has IsSelf set, and
// RefreshLocalUserElement reads that flag.
foreach(RankVO leaderboardItemVO in vo.Ranks)
{
if(leaderboardItemVO.IsSelf)
{
_isLocalPlayerListed = true;
break;
}
}
RefreshLocalUserElement();
if(vo != null && vo.Ranks.Count > 0)
{
// The first rank's first data entry picks the stats background: a recognized value gives
// "Bks_<name>_01", otherwise "Bks_default_01".
var extraData = (string)vo.Ranks[0].data?.FirstOrDefault();
var value = 0;
var hasValue = IntegerExtension.GetEnumValue(extraData, out value);
var mcBg = mc_statsHolder.GetElement<BitmapBase>("mcMobaStatistics.mcBg");
if(hasValue)
{
var valueName = IntegerExtension.GetSimpleString(value, true, false);
if(mcBg != null)
{
mcBg.Img = "Bks_" + valueName + "_01";
}
}
else
{
if(mcBg != null)
{
mcBg.Img = "Bks_default_01";
}
}
}
((MovieClip)mc_rankingsHolder).GotoAndPlay("ON");
return;
}
}

		/// <summary>
		/// Forwards fast-access writes to FastAccess with this class's static token map.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastAccess.SetValue(this, token, level, value, __FastAccessMap);
		}
	}
}
