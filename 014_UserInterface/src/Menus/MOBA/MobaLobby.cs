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
using UserInterface.Controls.GenericAlert;
using UserInterface.Helpers;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.LeaderboardsComponent;
using static Game.PlayerProfileComponent;
using static Ixtarex.Engine.UI.Animation.Tween;
using AlertTypes = Game.AlertTypes;
using BuffVO = Game.BuffVO;
using ChampionVO = UserInterface.Bridges.PlayerProfile.VO.ChampionVO;
using G = Ixtarex.Engine.UI.Flash.Display;
using RuneVO = Game.RuneVO;
using ReqRoom = Game.Req.RoomRequest;
using TooltipEventAgrs = Ixtarex.Engine.UI.Flash.Display.TooltipEventArgs;

/// <summary>
/// MOBA lobby.
/// </summary>
namespace UserInterface.Menus.MOBA
{
	public partial class MobaLobby : MenuBase, IFastAccess
	{
		private string _hostId;

		private MultiplayerBridge _multiplayerBridge;

		private LeaderboardsBridge _leaderboardBridge;

		private SocialBridge _socialBridge;

		private List<MobaTab> _activeTabs;

		private MobaTab _currentTab;

		private LeaderboardVO _leaderboardVO;

		private int _leagueIndex;

		private Game.ArenaTableComponent.LeagueInfo _leagueInfo;

		private GameMode _gameMode;

		private bool _isGroupGuest;

		private int _pendingRoleFilter;

		private int _contactListRequested;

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
		public int CurrenctRewardRank {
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

		/// <summary>
		/// Resolves every display element once. The labels for "VS" and "your team" fall back to
		/// the copies under the progression element when the players holder lacks them.
		/// </summary>
		protected override void Init()
		{
CreateVar(ref _hostId, "BannerType", false).Set(0L);		InitBaseComponents();
		_multiplayerBridge = new MultiplayerBridge();
		_leaderboardBridge = new LeaderboardsBridge();
		_socialBridge = new SocialBridge();
		
		mc_lobbyHolder = GetMovieClip("mcLobbyHolder");
		mc_playersHolder = mc_lobbyHolder.GetMovieClip("mcPlayersHolder");
		mc_mobaProgression = mc_lobbyHolder.GetFlashElement<MobaProgression>("mcMobaProgression");
		var tfVS = mc_playersHolder.GetTextBase("tfVS");
		var tfYourTeam = mc_playersHolder.GetTextBase("tfYourTeam");
		var tfVSFromProgression = mc_mobaProgression.GetTextBase("tfVS");
		var tfYourTeamFromProgression = mc_mobaProgression.GetTextBase("tfYourTeam");
		// Prefer the label in the players holder. If both lookups return null, the field stays
		// null.
		tf_vsLabel = tfVS == null ? tfVSFromProgression : tfVS;
		tf_yourTeamLabel = tfYourTeam == null ? tfYourTeamFromProgression : tfYourTeam;
		mc_rankingsHolder = mc_lobbyHolder.GetMovieClip("mcRankingsHolder");
		tf_desc = mc_rankingsHolder.GetTextBase("tfDesc");
		
		mc_bannerHolder = mc_lobbyHolder.GetMovieClip("mcBannerHolder");
		tf_playerName = mc_bannerHolder.GetTextBase("tfPlayerName");
		tf_playerRankLabel = mc_bannerHolder.GetTextBase("tfPlayerRankLabel");
		tf_playerRank = mc_bannerHolder.GetTextBase("tfPlayerRank");
		mc_banner = mc_bannerHolder.GetBitmapBase("mcBanner");
		
		mc_titleHolder = mc_lobbyHolder.GetMovieClip("mcTitleHolder");
		tf_title = mc_titleHolder.GetTextBase("tfTitle");

		
		mc_seasonEnd = mc_lobbyHolder.GetMovieClip("mcSeasonEnd");
		mc_seasonEndTimer = mc_seasonEnd.GetFlashElement<TimerText>("mcSeasonEndTimer");
		
		
		mc_tooltip = GetFlashElement<SimpleTooltip>("mcTooltip");
		
		mc_tabsHolder = mc_lobbyHolder.GetMovieClip("mcTabsHolder");

	
		}

        protected override void RegisterBaseListeners()
		{
	}

		protected override void UnregisterBaseListeners()
		{
	}

		/// <summary>
		/// Bridges that fail to register are skipped. Reselecting a tab here depends on OnPush
		/// having set _tabsInitialized to 1 first.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
var cmp_baitAdsBridge = RegisterBridgeForListener<UserInterface.Bridges.AdsRemoteConfigurable.AdsRemoteConfigurableBridge>("cmp_baitAdsBridge");
if(cmp_baitAdsBridge != null)
{
RegisterHandler(cmp_baitAdsBridge.FullfillAdsRulesCallback, OnFullfillAdsRules);
}
var cmp_playerBridge = RegisterBridgeForListener<UserInterface.Bridges.PlayerProfile.PlayerBridge>("cmp_playerBridge");
if(cmp_playerBridge != null)
{
RegisterHandler(cmp_playerBridge.MobaSeasonEndEvent, OnMobaSeasonEnd);
RegisterHandler(cmp_playerBridge.PVPArenaDataCommitEvent, OnMobaRankUpdated);
}
RegisterHandler(_multiplayerBridge.GroupPlayInviteAnswerCallback, OnInvitationAnswered);
RegisterHandler(_multiplayerBridge.PlayerKickedCallback, OnPlayerKickedHandler);
RegisterHandler(_multiplayerBridge.GroupRoomUpdateCallback, OnGroupRoomUpdated);
RegisterHandler(_multiplayerBridge.MobaQueueMatchCallback, OnMatchQueued);
RegisterHandler(_multiplayerBridge.MobaLobbyRefreshCallback, RefreshLoadout);
RegisterHandler(_multiplayerBridge.MobaLobbyExpireCallback, RefreshLoadout);
RegisterHandler(_multiplayerBridge.PartyRoomEnterCallback, OnPartyRoomEntered);
mc_lobbyHolder.AddEventListener(FSTouchEvent.TOUCH_END, CustomTouchEndHandler);
DisplayTab();
// Until OnPush runs, no tab is reselected here. On later focus passes, the remembered
// _selectedTabIndex is restored.
if(_tabsInitialized == 1)
{
SelectTab(_selectedTabIndex);
}
mc_playersHolder.GetMovieClip("mcRefreshScheduler").PlayAnimation("RefreshFind");
var cmp_hudAvatar = RegisterFlashElement(mc_topMenuHolder.HudAvatar, "cmp_hudAvatar");
if(cmp_hudAvatar != null)
{
RegisterHandler(cmp_hudAvatar.Button.TouchEndEvent, OnHomePressed);
}
// The press delay comes from LEADERBOARD_TIMER, with 0.3 as the fallback value.
btn_back = RegisterButtonPressHandler(mc_topMenuHolder.mc_btnBack, OnBackPressed, ApplicationConfiguration.GetValue("LEADERBOARD_TIMER", 0.3f));
}

		protected override void UnregisterFocusedListeners()
		{
		}

		/// <summary>
		/// passingArguments must be an object[] holding an int at [0] and a LeagueInfo or null at
		/// [1]. Any other shape makes the casts throw.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
_leagueIndex = (int)(((object[])e.passingArguments)[0]);
_leaderboardBridge.SelectedLeagueIndex = _leagueIndex;
_leagueInfo = ((object[])e.passingArguments)[1] as Game.ArenaTableComponent.LeagueInfo;
if(_leagueInfo != null)
{
// A non-null league info overrides the index that was passed at [0].
_leaderboardBridge.SelectedLeagueIndex = _leagueInfo.Index;
}
_multiplayerBridge.CallGetGroupRoomInfo(ReqRoom.GroupRoomInfoCustomData);
// All panels start hidden. usingProgression reveals them step by step.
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
// The player is a guest when the group room id differs from their own room id. Only guests listen
// for being kicked.
_isGroupGuest = _multiplayerBridge.CurrentGroupRoom != null && _multiplayerBridge.CurrentGroupRoom.RoomId != _multiplayerBridge.PlayerRoom.RoomId;
if(_isGroupGuest)
{
_multiplayerBridge.CurrentGroupRoom.OnPlayerKicked += OnPlayerKickedOut;
}
// The matchmaking counter is set up only when no league was passed. It starts at 90.
if(_leagueInfo == null)
{
MultiplayerCounter cmp_matchmakingCounter = RegisterFlashElement(mc_playersHolder.MultiplayerCounter, "cmp_matchmakingCounter");
if(cmp_matchmakingCounter != null && cmp_matchmakingCounter.enabled)
{
cmp_matchmakingCounter.SetCounter(90f);
}
}
InitData();
RegisterHandler(_multiplayerBridge.GroupPlayRoomInfoCallback, RefreshContactList);
mc_progressionComplete1 = true;
usingProgression();
			// Only the first push selects tab 0. Later pushes keep the tab the player last chose.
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
mc_playersHolder.GetMovieClip("mcRefreshScheduler").PlayAnimation("RefreshFind");
}

		private void OnHomePressed()
		{
var cmp_playerBridge = GetBridge<UserInterface.Bridges.PlayerProfile.PlayerBridge>("cmp_playerBridge");
if(cmp_playerBridge != null)
{
cmp_playerBridge.OpenPlayerProfile();
}
}

		/// <summary>
		/// In a party room, Place is zero-based. For example, with Place 2 and 4 players, 3 &lt;=
		/// 4, so the player is asked before leaving. Otherwise the player leaves without a prompt.
		/// </summary>
		private void OnBackPressed()
		{
if(_multiplayerBridge.IsInPartyRoom)
{
var partyPosition = _multiplayerBridge.PlayerRoom.Place + 1;
if(partyPosition <= _multiplayerBridge.PlayerRoom.Players.Count)
{
LocalizedAlert.Show("TXT_ALERT_LEAVE_GROUP5", OnleaveGroupConfirmHandler, null, true);
return;
}
_multiplayerBridge.CallGroupPlayLeaveRoom();
}
else
{
NavigateTo("UI_MfMap");
}
}

		/// <summary>
		/// Only Ok leaves the group. Any other answer keeps the player in it.
		/// </summary>
		private void OnleaveGroupConfirmHandler(object sender, PopUpAnswer args)
		{
if((UIAlertButton)args.ID == UIAlertButton.Ok)
{
_multiplayerBridge.CallGroupPlayLeaveRoom();
}
}

		/// <summary>
		/// The refresh animation is stopped while unfocused. OnFocusRegained and
		/// RegisterFocusedListeners restart it.
		/// </summary>
		protected override void OnFocusOut(object sender, EventArgs e)
		{
mc_playersHolder.GetMovieClip("mcRefreshScheduler").Stop();
}

		protected override void OnPop(object sender, EventArgs e)
		{
	}

		/// <summary>
		/// A touch that ends a drag is ignored. A missing or false "dragging" variable counts as a
		/// tap. A non-zero GreenColor opens the green badges screen and also opens the badges
		/// module with the Green type.
		/// </summary>
		private void BuffTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
var mc_target = touchEvent.Target;
var dragging = mc_target.GetVariable("dragging");
if(object.Equals(dragging, false) || dragging == null)
{
var string_id = mc_target.GetVariable("string_id") as string;
var type = ChampionBadgeType.Regular;
var greenColor = (int)mc_target.GetVariable("GreenColor");
if(greenColor != 0)
{
type = ChampionBadgeType.Green;
UIScreen.GoTo("UI_GreenBadges");
}
var cmp_hudAvatar = RegisterFlashElement(mc_topMenuHolder.HudAvatar, "cmp_hudAvatar");
if(cmp_hudAvatar != null)
{
cmp_hudAvatar.Visible = false;
NavigateTo("UI_BadgesModule2", string_id, type, String.Empty, true);
}
}
}

		/// <summary>
		/// Lists handle their own taps, and nothing happens while the lobby is hidden. Otherwise
		/// the handler walks up the parents until it finds a tooltip handler or reaches the lobby
		/// holder.
		/// </summary>
		private void CustomTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
if(touchEvent.Target is FlashList || touchEvent.Target.Parent is FlashList || !mc_lobbyHolder.Visible)
{
return;
}
var parent = touchEvent.Target as Sprite;
var parentTooltip = touchEvent.Target.IsTooltipHandler();
while(parentTooltip == null && parent != null && parent != mc_lobbyHolder)
{
parent = parent.Parent as Sprite;
parentTooltip = parent.IsTooltipHandler();
}
if(parentTooltip != null)
{
var tooltipEvent = new TooltipEventArgs(parentTooltip.TooltipID, parentTooltip.TooltipTitle, parentTooltip.TooltipText, parentTooltip);
// The tooltip key is "MobaLobby_" plus the name of the sprite where the walk stopped.
this.ShowTooltip(mc_tooltip, tooltipEvent, "MobaLobby_" + parent.Name);
SoundManager.PlaySound("SND_Tooltip");
}
}

		private void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
var cmp_hudAvatar = RegisterFlashElement(mc_topMenuHolder.HudAvatar, "cmp_hudAvatar");
if(cmp_hudAvatar != null)
{
RegisterHandler(cmp_hudAvatar.Button.TouchEndEvent, OnHomePressed);
}
}

		/// <summary>
		/// The season end popup opens only when this screen has focus.
		/// </summary>
		private void OnMobaSeasonEnd(object sender, object param)
		{
if(this == UIScreen.FocusedScreen)
{
NavigateTo("UI_MobaSeasonEndPopup");
return;
}
}

		private void OnDelayForReset(object param)
		{
OnHomePressed();
}

		/// <summary>
		/// After joining a party room, the players view is shown. All three progression flags are
		/// cleared so usingProgression plays again from the start.
		/// </summary>
		private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
		{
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

		/// <summary>
		/// Reacts only when the kicked player is the entry at the local player's Place.
		/// </summary>
		private void OnPlayerKickedHandler(PlayerVO playerVo)
		{
if(playerVo == _multiplayerBridge.PlayerRoom.GetPlayer(_multiplayerBridge.PlayerRoom.Place))
{
NavigateTo("UI_MfMap");
}
}

		/// <summary>
		/// Position 0 applies a pending role filter (1 to 4) once and then clears it. Positions 1
		/// to 4 pick a role board. Position 5 picks the unfiltered board. Any other position keeps
		/// the current board but still refreshes.
		/// </summary>
		private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
		{
var position = e.Position;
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

		/// <summary>
		/// Position 0 has no role sound, so deselecting it plays nothing.
		/// </summary>
		private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
		{
switch(e.Position)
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

		/// <summary>
		/// This guard keeps a second party-room event from resetting progression while the players
		/// view is already showing.
		/// </summary>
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

		/// <summary>
		/// A null room means the group is gone. Only guests are sent back to the map.
		/// </summary>
		private void OnGroupRoomUpdated(MobaRoomVO roomVo)
		{
if(roomVo == null)
{
if(_isGroupGuest)
{
NavigateTo("UI_MfMap");
}
}
}

		/// <summary>
		/// Sorts the caller's list in place by ascending Id, so the loadout order does not depend
		/// on the order in which the server sent the players.
		/// </summary>
		private void RefreshLoadout(MobaPartyPlayerList loadout, List<PlayerVO> players)
		{
if(players != null)
{
players.Sort((x, y) => x.Id.CompareTo(y.Id));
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

		private void StartMatchmacking()
		{
_multiplayerBridge.CallMobaMatchmacking();
var cmp_alertHelper = RegisterBridgeForListener<AlertHelper.Bridge.AlertHelperBridge>("cmp_alertHelper");
if(cmp_alertHelper != null)
{
cmp_alertHelper.ShowMobaReady();
}
}

		/// <summary>
		/// Ignored unless focused. The "yes" check is case-sensitive. When 1v1 is on, the player
		/// goes to the map instead of the matchmaking screen.
		/// </summary>
		private void OnMatchQueued()
		{
if(this == UIScreen.FocusedScreen)
{
ButtonsHolder.leaveFromGroup();
if(_lobbyData.Are1v1Battles.Equals("yes"))
{
NavigateTo("UI_MfMap");
return;
}
var param = new MobaMatchmakingParams
{
IsReadyBtnPressed = _lobbyData.IsReadyBtnPressed
};
NavigateTo("UI_MobaMatchmaking", param);
}
}

		/// <summary>
		/// Slots with a chosen champion get a loadout item, marked as local when the index equals
		/// the player's Place. Empty slots 0 and 5 swap "Allay" for "Axis" in their background.
		/// Once swapped, a repeat call changes nothing.
		/// </summary>
		private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
		{
var flashElement = (FlashElement)e.DisplayItem;
var playerVO = _lobbyData.MobaGroupListProvider.GetDataForIndex<PlayerVO>(e.Position);
if(playerVO != null && playerVO.SelectedChampionID != 0)
{
var mobaTeamLoadoutListItem = flashElement as MobaTeamLoadoutListItem;
if(mobaTeamLoadoutListItem != null)
{
var isLocalPlayer = _multiplayerBridge.PlayerRoom != null && e.Position == _multiplayerBridge.PlayerRoom.Place;
mobaTeamLoadoutListItem.InitItem(playerVO, isLocalPlayer, false, false);
}
return;
}
if(e.Position == 0 || e.Position == 5)
{
var bg = flashElement.GetBitmapBase("mcBg");
if(bg != null)
{
bg.ImageName = bg.ImageName.Replace("Allay", "Axis");
}
}
}

		/// <summary>
		/// A PlayerID of 0 marks an empty slot. Tapping it offers an invitation.
		/// </summary>
		private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
		{
var playerVO = _lobbyData.MobaGroupListProvider.GetDataForIndex<PlayerVO>(e.Position);
if(playerVO != null && playerVO.PlayerID == 0L)
{
this.JoinInvitationsForGroup(playerVO, false, OnInvitationConfirm, null);
}
}

		private void OnInvitationConfirm(object sender, PopUpAnswer args)
		{
if((UIAlertButton)args.ID == UIAlertButton.Ok)
{
var facebookID = ((PlayerVO)args.Item).FacebookID;
NavigateTo("UI_MobaSearchList", facebookID, null, true);
}
}

		/// <summary>
		/// An empty slot (state 0) opens the send slot, unless the local player sits at Place 0 or
		/// 5. States other than 0 and 3 show that player's runes. States 0 and 3 otherwise invite
		/// the player, except for the local player.
		/// </summary>
		private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
var item = e.DisplayItem as FlashElement;
if(item == null)
{
return;
}
var playerVO = item.GetData() as PlayerVO;
if(playerVO != null && playerVO.PlayerState == 0 && _multiplayerBridge.PlayerRoom.Place != 0 && _multiplayerBridge.PlayerRoom.Place != 5)
{
this.OpenSendSlot(_lobbyData.MobaGroupListProvider, e.Position);
}
else
{
if(playerVO == null)
{
return;
}
if(playerVO.PlayerState != 0 && playerVO.PlayerState != 3)
{
// Selected runes come first, then the champion's rune pages. For example, 3 selected and 2 page
// ids give 5 entries, with the page ids starting at index 3.
var array = new string[playerVO.SelectedRunesIds.Length + playerVO.SelectedChampion.runePageIds.Length];
playerVO.SelectedRunesIds.CopyTo(array, 0);
playerVO.SelectedChampion.runePageIds.CopyTo(array, playerVO.SelectedRunesIds.Length);
var cmp_buffBadge = RegisterFlashElement(mc_hudMenuBg.mcHUD_MainMenu.BuffBadge, "cmp_buffBadge");
var cmp_runesPopup = RegisterFlashElement(mc_runesPopup, "cmp_runesPopup");
cmp_runesPopup.InventorySource = InventorySource.External;
cmp_buffBadge.badgeIds = playerVO.SelectedBadgesIDs;
cmp_runesPopup.RuneIds = array;
cmp_runesPopup.Visible = true;
cmp_runesPopup.Champion = playerVO.SelectedChampion;
mc_runesPopup.GoToAndPlay("START");
return;
}
if(playerVO.PlayerState == 0 || playerVO.PlayerState == 3)
{
if(playerVO.PlayerID == _multiplayerBridge.PlayerProfile.PlayerId)
{
LocalizedAlert.Show("MATCH_OUT_OF_ERROR_INVITE_SELF", null, null, true);
}
else
{
this.JoinInvitationsForGroup(playerVO, false, OnInvitationConfirm, null);
}
}
}
}

		/// <summary>
		/// Each tab item gets the current tab index so it can mark itself. Deselecting clears it by
		/// passing null.
		/// </summary>
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
var mobaTeamPlayer = e.DisplayItem as MobaTeamPlayer;
mobaTeamPlayer.InitItem(_lobbyData.AllTabs[e.Position], _lobbyData.CurrentTabIndex);
}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
this.SelectTab(e.Position, false);
}

		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
var mobaTeamPlayer = e.DisplayItem as MobaTeamPlayer;
mobaTeamPlayer.InitItem(null, _lobbyData.CurrentTabIndex);
}

		/// <summary>
		/// A row is either the "About Me" marker (matched ignoring case) or a comma list:
		/// rank,name,score,elo[,medal[,leagueKey]]. For example, "2,Name,1500,1200,1,Gold" shows
		/// "2." and the medal.
		/// </summary>
		private void RankItemDataHandler(object sender, ListViewItemEventArgs e)
		{
if(e.Data == null)
{
return;
}
var item = (FlashElement)e.DisplayItem;
var rowData = (string)e.Data;
if(rowData.Equals("About Me", StringComparison.CurrentCultureIgnoreCase))
{
item.GetBitmapBase("mcAboutMe").Visible = true;
// The About Me button is enabled only when the last ranking response listed the local player.
item.GetComponent<ButtonBase>().Enabled = _isLocalPlayerListed;
}
else
{
var tfRank = item.GetTextBase("tfRank");
var tfName = item.GetTextBase("tfName");
var tfScore = item.GetTextBase("tfScore");
var tfElo = item.GetTextBase("tfElo");
var mcBackground = item.GetBitmapBase("mcBackground");
var mcLeagueIcon = item.GetBitmapBase("mcLeagueIcon");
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
if(GameObjectProxy.LocalPlayer.Name.Equals(playerName))
{
item.Get<System.Action>("BGSpriteChange")();
}
// When the league key is not found in the configuration, the image name becomes "Not_Found".
mcLeagueIcon.ImageName = ApplicationConfiguration.GetValue(leagueKey, "Not_Found");
double result;
// The medal needs an exact "1", "2" or "3" as rank ("01" does not match) and a numeric fifth
// field.
if((rank.Equals("1") || rank.Equals("2") || rank.Equals("3")) && double.TryParse(medalValue, out result))
{
item.GetBitmapBase("mcPixieMedal").Visible = true;
}
else
{
item.GetBitmapBase("mcPixieMedal").Visible = false;
}
}
}

		/// <summary>
		/// Tapping About Me requests the contact list at most once per instance, disables the row
		/// and replays LOAD. Other rows are read as name, then numeric id. Convert.ToInt64 throws
		/// on a non-numeric id.
		/// </summary>
		private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
		{
if(e.Data == null)
{
return;
}
var item = (FlashElement)e.DisplayItem;
var rowData = (string)e.Data;
if(rowData.Equals("About Me", StringComparison.CurrentCultureIgnoreCase))
{
if(_contactListRequested == 0)
{
_contactListRequested = 1;
RefreshContactList();
}
item.GetBitmapBase("mcAboutMe").Visible = false;
item.GetComponent<ButtonBase>().Enabled = false;
mc_rankingsHolder.GoToAndPlay("LOAD");
return;
}
var fields = rowData.Split(new System.Char[]
{
','
});
var entryName = fields[0];
var playerId = Convert.ToInt64(fields[1]);
if(_leagueInfo != null)
{
UIManager.GetModule<FilterTabsModule>("CmpFilterTabsModule").SelectFilter(_leagueInfo.Key);
}
NavigateTo("UI_MfPlayerProfile", entryName, playerId, true);
}

		/// <summary>
		/// The reward row shows "start - end" and only the first simple badge. In modes 0 and 1 the
		/// threshold is 3. In other modes it is 3 when _rewardsTier &lt;= 3, else 2. For example,
		/// tier 5 gives 2.
		/// </summary>
		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
if(e.Data == null)
{
return;
}
var item = e.DisplayItem as FlashElement;
var leaderboardRewardVO = e.Data as LeaderboardRewardVO;
item.GetTextBase("tf_rewardRank").Text = GenerateString(leaderboardRewardVO.StartRank) + " - " + GenerateString(leaderboardRewardVO.EndRank);
var cmp_imgLoaderSimpleBadges = item.GetComponent<ImageLoader>();
if(leaderboardRewardVO.SimpleBadges != null && leaderboardRewardVO.SimpleBadges.Count > 0)
{
cmp_imgLoaderSimpleBadges.SetImageURL(leaderboardRewardVO.SimpleBadges[0], false, false);
}
var items_tfQuantity = item.GetList("Items");
items_tfQuantity.ItemID = "MobaRankRewardItem_0";
items_tfQuantity.AddData<LeaderboardItemVO>(leaderboardRewardVO.Items);
int threshold;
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
if(mc_mobaProgression.CurrentLeagueInfo != null)
{
// Rows are disabled only while the progression element has a current league.
if(leaderboardRewardVO.Value >= rewardThreshold)
{
item.Disabled = true;
}
}
items_tfQuantity.RefreshData();
}

		private void OnRefreshMobaAvailablePlayers(ITween tween, object param)
		{
_multiplayerBridge.CallMobaRoomAvailablePlayers(new MobaFilterVO(1, 50, string.Empty, null));
}

		private void RefreshCallback(UserInterfaceRequestResponse obj)
		{
mc_playersHolder.GetMovieClip("mcRefreshScheduler").PlayAnimation("RefreshShape");
}

		private void RefreshContactList()
		{
_socialBridge.CallGetUserInfoList(GameObjectProxy.GetFacebookFriends(), 15, 1, false, string.Empty, false);
}

		/// <summary>
		/// The first team item is disabled and closed while the server is down.
		/// </summary>
		private void OnOnlineStatusChanged(object sender, HolosSessionAlertEventArgs e)
		{
var item = GetFlashElement<MobaTeamLoadoutListItem>("teamPlayerItem1");
if(item != null)
{
item.Disabled = GameObjectProxy.IsServerDown;
if(item.Disabled)
{
item.Close();
}
}
}

		private void DisplayTab()
		{
OptimizedList cmp_filterTabOptimizedList = RegisterFlashElement(mc_filterTabsModule.mcFilterTabsHolder.FilterTabOptimizedList, "cmp_filterTabOptimizedList");
if(cmp_filterTabOptimizedList != null)
{
cmp_filterTabOptimizedList.dataItemRenderer = "M_MobaMenu_FlashElements.MobaFilterTabsItem";
}
}

		/// <summary>
		/// Champion choice goes from the last one used for the selected role, to the last one used
		/// at all, to id 0. Id 0 means no champion and no banner.
		/// </summary>
		private void InitData()
		{
ArenaTableComponent cmp_arenaTableCmp = UserInterface.Utilities.UIHelper.GetComponent<ArenaTableComponent>("ArenaTable", true);
LeaderboardsBridge.RefreshLeaderboardNames(true, false);
ChampionBridge cmp_championBridge = RegisterBridgeForListener<ChampionBridge>("cmp_chmapionBridge");
PlayerBridge cmp_playerBridge = RegisterBridgeForListener<PlayerBridge>("cmp_playerBridge");
var name = cmp_playerBridge.PlayerInfo != null ? cmp_playerBridge.PlayerInfo.Name : string.Empty;
var championVO = cmp_championBridge.GetLastUsedChampionByRole((ChampionRoles)_selectedRole);
if(championVO == null)
{
championVO = cmp_championBridge.GetLastUsedChampion();
}
var championId = championVO == null ? 0L : championVO.Id;
var arenaScore = cmp_playerBridge.PlayerInfo != null ? cmp_playerBridge.PlayerInfo.MobaArenaScore : 0;
var leagueScore = cmp_arenaTableCmp.GetPVPRewardTier2(cmp_playerBridge.PlayerInfo.MobaArenaLeagueIndex).Score;
var array = new string[]
{
"losses",
_mobaLosses.ToString("N0"),
"wins",
_mobaWins.ToString("N0")
};
string @string = CommonUtils.GetString("TXT_MOBA_PVP_M_STATS");
this.AddUrl(_statistics, @string, array);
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
	cmp_arenaTableCmp.GetPVPRewardTier(_leaderboardBridge.SelectedLeagueIndex).LeagueKey.Replace(" ", "_")
}
};
playerViaMatchmaking.Add(dictionary);
_hasNoChampion = championId == 0;
if(!_hasNoChampion)
{
mc_banner.ImageURL = BuildBannerUrl(5119942178874807359uL, championId);
}
setUpProgress();
mc_mobaProgression.Init(leagueScore, arenaScore, ref onScoreCallback);
// EndDate is in seconds since the Unix epoch and is compared with UTC now. For example, 86400 is
// 1970-01-02 00:00 UTC. A season that has already ended shows the marker and skips the timer
// setup.
var date = cmp_arenaTableCmp.getRewardSeasonDuration().EndDate;
var date2 = new DateTime(1970, 1, 1);
if(date2.AddSeconds(date).Subtract(DateTime.Now.ToUniversalTime()) <= TimeSpan.Zero)
{
mc_seasonEnd.Visible = true;
return;
}
mc_seasonEnd.Visible = false;
var timeSpan = date2.AddSeconds(date).Subtract(DateTime.Now.ToUniversalTime());
if(timeSpan > TimeSpan.Zero)
{
mc_seasonEndTimer.Text = CommonUtils.FormatTimeSimple(timeSpan);
}
mc_seasonEndTimer.SetEndDateStr(date);
// After expiry, players with MobaRank below 10 only see the marker. This includes the -1 that
// SetMobaRank stores for unranked players. Everyone else gets the season end popup. Before expiry,
// the league display is refreshed from _leagueInfo.MinScore.
mc_seasonEndTimer.SecondsElapsedCallback = ((timer) =>
{
double endDate;
((TimerText)timer).GetEndDate(out endDate, "yyyy-MM-dd\\THH:mm:ss\\.fff\\Z");
if(new DateTime(1970, 1, 1).AddSeconds(endDate).Subtract(DateTime.Now.ToUniversalTime()) <= TimeSpan.Zero)
{
if(MobaRank < 10)
{
mc_seasonEnd.Visible = true;
return;
}
NavigateTo("UI_MobaSeasonEndPopup");
}
else
{
mc_seasonEnd.Visible = false;
if(_leagueInfo != null)
{
SetLeagueInfos(_leagueInfo.MinScore);
}
}
});
}

		private void SetLeagueInfos(int score)
		{
ArenaTableComponent cmp_arenaTableCmp = UserInterface.Utilities.UIHelper.GetComponent<ArenaTableComponent>("ArenaTable", true);
var pVPRewardTier = cmp_arenaTableCmp.GetPVPRewardTier(score);
var pVPRewardTier2 = cmp_arenaTableCmp.GetPVPRewardTier2(score);
// FilterKey values below 5 map to FilterKey - 1, and everything else maps to 0. For example,
// FilterKey 3 gives "<prefix>_02" and FilterKey 7 gives "<prefix>_00".
var index = pVPRewardTier2.FilterKey < 5L ? pVPRewardTier2.FilterKey - 1L : 0L;
string leagueName = CommonUtils.GetString(pVPRewardTier.Localization_Key);
tf_title.Text = leagueName;
var iconPrefix = ApplicationConfiguration.GetValue("PVP_ICON_NAME", null);
var backgroundPrefix = ApplicationConfiguration.GetValue("PVP_BG_NAME", null);
// The icon name is a localized string looked up from the prefix plus the tier number.
LoadLeagueIcon(CommonUtils.GetString(iconPrefix + pVPRewardTier.Number));
var reusableStringBuilder = StringBuilderCache.GetReusableStringBuilder();
reusableStringBuilder.Append(backgroundPrefix);
reusableStringBuilder.Append("_0");
reusableStringBuilder.Append(index);
mc_lobbyHolder.GetBitmapBase("mcBackground").ImageName = reusableStringBuilder.ToString();
}

		/// <summary>
		/// -1 means unranked. The rank label is shown only for values below 10 other than -1.
		/// </summary>
		private void SetMobaRank(ArenaRankResult obj)
		{
MobaRank = obj.PlayerRank;
if(obj.PlayerRank.Equals(-1L) || obj.PlayerRank >= 10L)
{
tf_playerRank.Visible = false;
}
else
{
tf_playerRank.Visible = true;
tf_playerRank.Text = obj.PlayerRank.ToString();
}
}

		private async void LoadLeagueIcon(string image)
		{
var loadingResult = await mc_tabsHolder.GetComponent<ImageLoader>().SetImageURLAsync(image);
}

		/// <summary>
		/// Only RankingCallback responses are handled. The stats background comes from the first
		/// entry's first extra data when it maps to an enum value. Otherwise the default background
		/// is used.
		/// </summary>
		private void RankingDataCallback(UILeaderboardRequestResponse obj, LeaderboardVO vo)
		{
if(obj == UILeaderboardRequestResponse.RankingCallback)
{
LoadRankings(vo, false);
_isLocalPlayerListed = false;
foreach(LeaderboardItemVO leaderboardItemVO in vo.items)
{
if(leaderboardItemVO.IsLocalPlayer)
{
_isLocalPlayerListed = true;
break;
}
}
RefreshLocalUserElement();
if(vo != null && vo.items.Count > 0)
{
var extraData = vo.items[0].extraDatas[0];
var value = 0;
var hasValue = IntegerExtension.GetEnumValue(extraData, out value);
var mcBg = mc_statsHolder.mcMobaStatistics.mcBg;
if(hasValue)
{
var valueName = IntegerExtension.GetSimpleString(value, true, false);
if(mcBg != null)
{
mcBg.ImageName = "Bks_" + valueName + "_01";
}
}
else
{
if(mcBg != null)
{
mcBg.ImageName = "Bks_default_01";
}
}
}
mc_rankingsHolder.GoToAndPlay("ON");
return;
}
}

		/// <summary>
		/// The dispatch slot is token * _FastTokenKey_Count + level. For example, with a count of
		/// 4, token 2 and level 1 give slot 9.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			IFastAccess base_value;
			GotApi<SetFastValueDelegate>(1, token * _FastTokenKey_Count + level, out base_value)(token, level, value);
		}
	}
}
