/*
 * Runs the matchmaking popup that the lobby routes to when a match is queued. Init reads the
 * MobaMatchmakingParams from Params, caches children and prepares the burning VFX and a VS scale
 * tween. OnPush syncs the ready state and starts the intro. RegisterFocusedListeners wires the two
 * team lists, the ready and close buttons and the bridge's cancel event, then requests room info
 * so the team loadout can be drawn. The ready action requires at least four badges. Closing asks
 * for confirmation before cancelling the queue and popping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using G = Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using ChampionVO = UserInterface.Bridges.PlayerProfile.VO.ChampionVO;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.MOBA.Controls;
using static Ixtarex.Engine.UI.Animation.Tween;
using UserInterface.Managers;
using SoundManager = Ixtarex.Engine.VoxManager;
using ChampionRoles = Game.CharacterComponent.CharClass;

/// <summary>
/// MOBA matchmaking.
/// </summary>
namespace UserInterface.Menus.MOBA
{
	/// <summary>
	/// Carries the ready-button state from the lobby into this popup through Params.
	/// </summary>
	public class MobaMatchmakingParams
	{
		public bool IsReadyBtnPressed;
	}
	public partial class MobaMatchmaking : PopUpMenu, IFastAccess
	{
		private MobaMatchmakingParams _param;

		private MultiplayerBridge _mobaBridge;

		private TimeSpan remainedTime;

		private BitmapBase mc_background;

		private BitmapBase mc_timerDecoLeft;

		private BitmapBase mc_timerDecoRight;

		private TextBase tf_title;

		private TextBase tf_timer;

		private TextBase tf_ready;

		private TextBase tf_debug;

		private Sprite mc_vs;

		private VFXPool cmp_vfxPool;

		private VFX vfx_burning;

		private BitmapBase vfx_vs;

		private TweenMax tween_vs;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public MobaMatchmaking()
		{
		}

		protected override void Init()
		{
base.Init();
// The popup must be pushed with a MobaMatchmakingParams, because _param is dereferenced right
// below.
_param = Params as MobaMatchmakingParams;
this._externalParam = _param;

_mobaBridge = AttachBridge<MultiplayerBridge>();
_param.IsReadyBtnPressed = _param.IsReadyBtnPressed;
remainedTime = TimeSpan.FromSeconds(62L);
mc_background = GetChildByName<BitmapBase>("mc_background");

mc_timerDecoLeft = GetChildByName<BitmapBase>("mc_timerDecoLeft");

mc_timerDecoRight = GetChildByName<BitmapBase>("mc_timerDecoRight");
tf_title = GetChildByName<TextBase>("tf_title");

tf_timer = GetChildByName<TextBase>("tf_timer");

tf_ready = GetChildByName<TextBase>("tf_ready");

tf_debug = GetChildByName<TextBase>("tf_debug");

mc_vs = GetChildByName<Sprite>("mc_vs");

cmp_vfxPool = GetChildByName<VFXPool>("cmp_vfxPool");

// A local VFX pool is preferred; otherwise a "vfx_burning" instance comes from the root pool.
vfx_burning = cmp_vfxPool != null ? cmp_vfxPool.GetInstance() : Root.VFXPool.GetInstance("vfx_burning");

vfx_vs = mc_vs.GetChildByName<BitmapBase>("mc_vfx");

// The tween scales the VS effect's ScaleX to 3 over 1000 with QuadOut easing. It is killed
// immediately so it stays idle until StartIntroAnimation calls Begin.
tween_vs = new TweenMax(vfx_vs, 1000, new { ScaleX = 3f, Ease = EaseType.QuadOut }, false, TweenMax.NO_TAG, null);
tween_vs.Kill();
		}

		protected override void Destroy()
		{
// Any open alert popup, such as the leave-queue question, is closed before the base teardown.
var cmp_alertHelper = Root;
if(cmp_alertHelper != null)
{
cmp_alertHelper.CloseAlertPopup(false);
}
base.Destroy();
}

		protected override void RegisterFocusedListeners()
		{
var cmp_teams1 = mc_background.GetChildByName<ListView>("Team1");
if(cmp_teams1 != null)
{
// Each handler is removed before being added, so repeated focus keeps one subscription each.
cmp_teams1.ItemTouchEnd -= TeamItemTouchEndHandler;
cmp_teams1.ItemTouchEnd += TeamItemTouchEndHandler;
}
var cmp_teams2 = mc_background.GetChildByName<ListView>("Team2");
if(cmp_teams2 != null)
{
cmp_teams2.ItemTouchEnd -= OpponentItemTouchEndHandler;
cmp_teams2.ItemTouchEnd += OpponentItemTouchEndHandler;
}
var cmp_btnReady = mc_background.GetElement<ButtonBase>("Team1.ReadyHolder");
if(cmp_btnReady != null)
{
cmp_btnReady.TouchEnd -= ReadyTouchEndHandler;
cmp_btnReady.TouchEnd += ReadyTouchEndHandler;
// The intro-complete callback is attached only when the ready holder exists.
tween_vs.OnComplete = OnIntroCompleteHandler;
}
_mobaBridge.OnMobaMatchmakingCanceled -= OnMatchmakingCanceled;
_mobaBridge.OnMobaMatchmakingCanceled += OnMatchmakingCanceled;
mc_background.GetElement<ButtonBase>("mcHeader.mcTopMenu.btnClose").TouchEnd -= CloseTouchEndHandler;
mc_background.GetElement<ButtonBase>("mcHeader.mcTopMenu.btnClose").TouchEnd += CloseTouchEndHandler;
// Requests the room info whose handler draws the team loadout.
_mobaBridge.GetRoomInfoRequest(OnMobaRoomInfoHandler, false);
}

		protected override void UnregisterFocusedListeners()
		{
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
// The visibility of the ready holder decides the ready state and overwrites the value passed by
// the lobby. When it is visible, the popup marks the player ready just as the ready button does.
_param.IsReadyBtnPressed = mc_background.GetElement<ButtonBase>("Team1.ReadyHolder").Visible;
if(_param.IsReadyBtnPressed)
{
tf_ready.Text = LocalizationManager.GetString(922L.ToString());
mc_background.GetElement<ButtonBase>("Team1.ReadyHolder").SetEnabled(false);
_mobaBridge.SetLobbyReady(true);
}
StartIntroAnimation();
}

		protected override void OnPop(object sender, System.EventArgs e)
		{
tween_vs.Kill();
}

		private void StartIntroAnimation()
		{
if (vfx_burning != null)
{
vfx_burning.Start();
}
tween_vs.Begin();
SoundManager.PlaySound("SND_Intro");
		// Flushes any queued generic alerts as the intro starts.
		GenericAlert.Instance?.Flush();
	}

	private void OnStartAniVSHandler(ITween tween, object param)
	{
		vfx_burning.Start();
		SoundManager.PlaySound("SND_Intro");
	}

	private void OnIntroCompleteHandler(ITween tween, object param)
	{
		// When the VS tween finishes, the intro sound stops and the burning effect ends.
		SoundManager.StopSound("SND_Intro");
		vfx_burning.Stop();
	}

	private void Team1TouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
	}

	private void Team2TouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
	}

	private void OnMobaRoomInfoHandler(MobaRoomVO roomVo)
	{
		// ConvertAll passes a new list, so the sort and count in RefreshLoadout leave the room's
		// own list untouched. The player at index TEAM_2_INDEX * 3 sets the Team2 role icon when
		// their champion is a Support.
		RefreshLoadout(mc_background.GetElement<MobaTeamLoadoutList>("Team1.TeamLoadoutList"), roomVo.Players.ConvertAll((PlayerVO item) => item), false);
		if (roomVo.Players[MultiplayerBridge.TEAM_2_INDEX * 3].SelectedChampionVo.Type == ChampionRoles.Support)
		{
			this.mc_background.GetElement<BitmapBase>("Team2.Bg1.mc_role").Img = "Avatar_Card_ICO_Small_Anyone";
		}
	}

	private void RefreshLoadout(MobaTeamLoadoutList loadout, List<PlayerVO> players, bool isOpponent = false)
	{
		if (!isOpponent && players != null)
		{
			// Counts players in state 2. In 1vs1 mode, two such players pop the popup; for states
			// [2, 2], readyCnt is 2. The loadout is still drawn afterwards.
			int readyCnt = 0;
			players.ForEach(delegate(PlayerVO x)
			{
				readyCnt += (x != null && x.PlayerState == 2) ? 1 : 0;
			});
			loadout.isSelectReady = readyCnt;
			if (_mobaBridge.MultiplayerGameMode == GameMode._1vs1 && readyCnt == 2)
			{
				Root.routerManager.Pop(this);
			}
		}
		loadout.ShowLoadout(this._mobaBridge.CurrentGroupRoom.ListOfBuffs, this._mobaBridge.CurrentGroupRoom.ListOfRunes, players);
	}

	private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
	{
		ListView flashList = sender as ListView;
		PlayerVO playerVO = (flashList != null) ? ((flashList.GetItemAt(e.ItemIndex) as ListViewItem)?.Data as PlayerVO) : null;
		if (playerVO == null)
		{
			return;
		}
		// Occupied slots (any state other than 0 or 3) open the runes popup with perks followed by
		// spells and the Team1 badge holder.
		if (playerVO.PlayerState != 0 && playerVO.PlayerState != 3)
		{
			string[] array = new string[playerVO.MOBALoadout.Perks.Length + playerVO.MOBALoadout.Spells.Length];
			playerVO.MOBALoadout.Perks.CopyTo(array, 0);
			playerVO.MOBALoadout.Spells.CopyTo(array, playerVO.MOBALoadout.Perks.Length);
			BuffBadge cmp_buffBadge = this.mc_background.GetElement<BuffBadge>("Team1.Bg1.BuffBadge");
			RunesPopup cmp_runesPopup = mc_popUps.GetChildByName<RunesPopup>("mc_runesPopup");
			cmp_runesPopup.InventorySource = InventorySource.External;
			cmp_buffBadge.badgeIds = playerVO.SelectedBadgesIDs;
			cmp_runesPopup.RuneIds = array;
			cmp_runesPopup.Champion = playerVO.SelectedChampionVo;
			cmp_runesPopup.Visible = true;
			mc_popUps.GetChildByName<RunesPopup>("mc_runesPopup").GotoAndPlay("START");
			return;
		}
		if (playerVO.PlayerState == 0 || playerVO.PlayerState == 3)
		{
			// Empty slots use the local team list, grouped in threes, for the send-slot flow.
			List<PlayerVO> myTeam = this._mobaBridge.CurrentGroupRoom.GetMyTeam(e.ItemIndex);
			MobaGroupListProvider mobaGroupListProvider = new MobaGroupListProvider(myTeam, 3);
			this.OpenSendSlot(mobaGroupListProvider, e.ItemIndex);
		}
	}

	private void OpponentItemTouchEndHandler(object sender, ListViewItemEventArgs e)
	{
		ListView flashList = sender as ListView;
		PlayerVO playerVO = (flashList != null) ? ((flashList.GetItemAt(e.ItemIndex) as ListViewItem)?.Data as PlayerVO) : null;
		if (playerVO == null)
		{
			return;
		}
		// For opponents, the provider holds the whole room list. The slot index is recomputed with
		// IndexOf, since the displayed index can differ, and both values are logged.
		if (playerVO.PlayerState == 0 || playerVO.PlayerState == 3)
		{
			List<PlayerVO> players = this._mobaBridge.CurrentGroupRoom.Players;
			MobaGroupListProvider mobaGroupListProvider = new MobaGroupListProvider(players, 3);
			Ixtarex.Log.Debug(string.Concat(new object[]
			{
				"OpenSendlot SearchIndex:",
				e.ItemIndex,
				" , RealIndex:",
				players.IndexOf(playerVO)
			}));
			this.OpenSendSlot(mobaGroupListProvider, players.IndexOf(playerVO));
			return;
		}
		if (playerVO.PlayerState != 0 && playerVO.PlayerState != 3)
		{
			string[] array = new string[playerVO.MOBALoadout.Perks.Length + playerVO.MOBALoadout.Spells.Length];
			playerVO.MOBALoadout.Perks.CopyTo(array, 0);
			playerVO.MOBALoadout.Spells.CopyTo(array, playerVO.MOBALoadout.Perks.Length);
			BuffBadge cmp_buffBadge = this.mc_background.GetElement<BuffBadge>("Team2.Bg1.BuffBadge");
			RunesPopup cmp_runesPopup = mc_popUps.GetChildByName<RunesPopup>("mc_runesPopup");
			cmp_runesPopup.InventorySource = InventorySource.External;
			cmp_buffBadge.badgeIds = playerVO.SelectedBadgesIDs;
			cmp_runesPopup.RuneIds = array;
			cmp_runesPopup.Champion = playerVO.SelectedChampionVo;
			cmp_runesPopup.Visible = true;
			mc_popUps.GetChildByName<RunesPopup>("mc_runesPopup").GotoAndPlay("START");
			return;
		}
	}

	private void ReadyTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		PlayerVO player = _mobaBridge.CurrentGroupRoom.GetPlayer(_mobaBridge.CurrentGroupRoom.Place);
		// Readiness needs a badge list with at least four entries; for example, three badges show
		// the "WARN_BADGES_SET_NOT_ENOUGH" alert.
		if (player.SelectedBadgesIDs == null || player.SelectedBadgesIDs.Count < 4)
		{
			Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = "WARN_BADGES_SET_NOT_ENOUGH", ShowConfirmButton = true });
		}
		else
		{
			tf_ready.Text = LocalizationManager.GetString(922uL.ToString());
			this.mc_background.GetElement<ButtonBase>("Team1.ReadyHolder").SetEnabled(false);
			this._mobaBridge.SetLobbyReady(true);
		}
	}

	private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		Ixtarex.Log.Debug("close button");
		// Only Confirm in this dialog cancels the queue; OnBackKeyPress also leads here with null
		// arguments.
		Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = "TXT_LEAVE_MOBA_QUEUE", ShowConfirmButton = true, ShowCancelButton = true, Callback = OnMatchQueueConfirmHandler });
	}

	private void OnMatchQueueConfirmHandler(object sender, PopUpAnswer args)
	{
		if (args.Action == PopUpAnswer.PopUpAction.Confirm)
		{
			// The cancel request is sent before the popup pops itself.
			this._mobaBridge.CancelQueueRequest();		
			Root.routerManager.Pop(this);
		}
	}
	private void OnCancelQueueHandler()
	{
		// Plays the matchmaking action frame and then starts matchmaking again.
		GotoAndPlay("GotoMatchmackingAction");
		StartMatchmakingAgain();
	}

	private void OnMatchmakingCanceled(object response)
	{
		// A cancellation reported by the bridge sends the player home only while this popup is
		// focused.
		if (IsFocused)
		{
			Root.routerManager.RouteHomeMobile();
		}
	}

	public override void OnBackKeyPress()
	{
		this.CloseTouchEndHandler(null, null);
	}
		void IFastAccess.SetFastValue(int token, int level, object value) {
			FastAccess.SetValue(this, token, level, value, __FastAccessMap);
		}
	}
}
