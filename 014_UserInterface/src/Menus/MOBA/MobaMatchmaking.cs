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
using UserInterface.Helpers;
using UserInterface.Bridges.PlayerProfile.VO;
using ChampionVO = UserInterface.Bridges.PlayerProfile.VO.ChampionVO;
using BuffVO = Game.BuffVO;
using RuneVO = Game.RuneVO;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.MOBA.Controls;
using static Ixtarex.Engine.UI.Animation.Tween;

/// <summary>
/// MOBA matchmaking.
/// </summary>
namespace UserInterface.Menus.MOBA
{
	/// <summary>
	/// Passed from the lobby when matchmaking opens.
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

		private ITween tween_vs;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public MobaMatchmaking()
		{
		}

		/// <summary>
		/// self_Data must be a MobaMatchmakingParams. Otherwise _param is null and reading
		/// IsReadyBtnPressed throws.
		/// </summary>
		protected override void Init()
		{
_param = self_Data as MobaMatchmakingParams;
this._externalParam = _param;

_mobaBridge = new MultiplayerBridge();
CreateVar(ref _param, "mcParams_.IsReadyBtnPressed", false).Set(_param.IsReadyBtnPressed);
CreateVar(ref remainedTime, "uint_.RemainedTime", false).Set(62L);
mc_background = GetVarElement<BitmapBase>("mc_background");

mc_timerDecoLeft = GetVarElement<BitmapBase>("mc_timerDecoLeft");

mc_timerDecoRight = GetVarElement<BitmapBase>("mc_timerDecoRight");
tf_title = GetVarElement<TextBase>("tf_title");

tf_timer = GetVarElement<TextBase>("tf_timer");

tf_ready = GetVarElement<TextBase>("tf_ready");

tf_debug = GetVarElement<TextBase>("tf_debug");

mc_vs = GetVarElement<Sprite>("mc_vs");

cmp_vfxPool = GetComponent<VFXPool>("cmp_vfxPool");

vfx_burning = cmp_vfxPool.Get("vfx_burning");

vfx_vs = mc_vs.GetVarElement<BitmapBase>("mc_vfx");

// The VS tween is created paused. StartIntroAnimation restarts it and OnPop pauses it.
CreateVar(ref tween_vs, "tween_.TweenVS", false).Set(TweenUtils.CreateTween(vfx_vs, "scaleX", 0f, 3f, 1f, "out", false, null, TweenType.Default).OnUpdate(vfx_vs.OnScaleUpdate, true).Pause());
		}

		/// <summary>
		/// Closes the ready alert that the lobby opened when it started matchmaking.
		/// </summary>
		protected override void Destroy()
		{
var cmp_alertHelper = RegisterBridgeForListener<AlertHelper.Bridge.AlertHelperBridge>("cmp_alertHelper");
if(cmp_alertHelper != null)
{
cmp_alertHelper.CloseMobaReady();
}
}

		protected override void RegisterFocusedListeners()
		{
var cmp_teams1 = RegisterFlashElement<FlashList>(mc_background.Team1, "cmp_Teams1");
if(cmp_teams1 != null)
{
cmp_teams1.RegisterListener(GenericList.ITEM_TOUCH_END, TeamItemTouchEndHandler);
}
var cmp_teams2 = RegisterFlashElement<FlashList>(mc_background.Team2, "cmp_Teams2");
if(cmp_teams2 != null)
{
cmp_teams2.RegisterListener(GenericList.ITEM_TOUCH_END, OpponentItemTouchEndHandler);
}
var cmp_btnReady = RegisterTouchEndEvent(mc_background.Team1.ReadyHolder, ReadyTouchEndHandler);
if(cmp_btnReady != null)
{
// The intro-complete handler is hooked up only when the ready button registered.
RegisterHandler(tween_vs.CompleteEvent, OnIntroCompleteHandler);
}
RegisterHandler(_mobaBridge.OnMobaMatchmackingCanceled, OnMatchmakingCanceled);
RegisterButtonPressHandler(mc_background.mcHeader.mcTopMenu.btnClose, CloseTouchEndHandler, ApplicationConfiguration.GetValue("POPUP_BACK_TIMER", 0.3f));
// Room info is requested after the handlers are in place.
_mobaBridge.CallGetRoomInfo();
}

		protected override void UnregisterFocusedListeners()
		{
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
// The ready state is read from the ready holder's visibility and overrides the value passed in.
// When visible, the player is marked ready and the button is disabled at once.
_param.IsReadyBtnPressed = mc_background.Team1.ReadyHolder.Visible;
if(_param.IsReadyBtnPressed)
{
tf_ready.Text = GetTextById(922L);
mc_background.Team1.ReadyHolder.Disabled = true;
_mobaBridge.MOBARoomReady(true);
}
StartIntroAnimation();
}

		protected override void OnPop(object sender, System.EventArgs e)
		{
tween_vs.Pause();
}

		private void StartIntroAnimation()
		{
if (vfx_burning != null)
{
vfx_burning.StartVFX();
}
tween_vs.Restart();
SoundManager.PlaySound("SND_Intro");
GameObjectProxy uICameraShaker = GameObjectProxy.GetUICameraShaker();
if (uICameraShaker != null)
{
uICameraShaker.StartShake(new int[]
			{
				900,
				0,
				0,
				1,
				1
			});
		}
		GameObjectProxy.AddTween(base.gameObject, "position", new int[]
		{
			0,
			1,
			1
		}, null, null, 0f, 900f);
		// Pending HUD alerts are finished before the intro plays.
		HUDAlert.FinishAll();
	}

	private void OnStartAniVSHandler(ITween tween, object param)
	{
		vfx_burning.StartVFX();
		TweenUtils.ShakeSprite(mc_vs, 30030, HighEndDeviceMargin.White);
		SoundManager.PlaySound("SND_Intro");
		GameObjectProxy uICameraShaker = GameObjectProxy.GetUICameraShaker();
		if (uICameraShaker != null)
		{
			uICameraShaker.StartShake(new int[]
			{
				900,
				0,
				0,
				1,
				1
			});
		}
		GameObjectProxy.AddTween(base.gameObject, "position", new int[]
		{
			0,
			1,
			1
		}, null, null, 0f, 900f);
	}

	/// <summary>
	/// Ends the intro sound and the burning effect when the VS tween completes.
	/// </summary>
	private void OnIntroCompleteHandler(ITween tween, object param)
	{
		SoundManager.StopSound("SND_Intro");
		vfx_burning.StopVFX();
	}

	private void Team1TouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
	}

	private void Team2TouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
	}

	private void OnMobaRoomInfoHandler(MobaRoomVO roomVo)
	{
		RefreshLoadout(mc_background.Team1.TeamLoadoutList, roomVo.players.ConvertAll((PlayerVO item) => item), false);
		// Reads the player at TEAM_2_INDEX * 3, so team blocks are three slots wide. A Support
		// there gets the generic role icon.
		if ((ChampionRoles)roomVo.players[MultiplayerBridge.TEAM_2_INDEX * 3].roleId == ChampionRoles.Support)
		{
			this.mc_background.Team2.Bg1.mc_role.ImageName = "Avatar_Card_ICO_Small_Anyone";
		}
	}

	/// <summary>
	/// Only state-2 players on the own team are counted as ready. In 1vs1, two ready players close
	/// this screen.
	/// </summary>
	private void RefreshLoadout(MobaTeamLoadoutList loadout, List<PlayerVO> players, bool isOpponent = false)
	{
		if (!isOpponent && players != null)
		{
			int readyCnt = 0;
			players.ForEach(delegate(PlayerVO x)
			{
				readyCnt += (x != null && x.PlayerState == 2) ? 1 : 0;
			});
			loadout.isSelectReady = readyCnt;
			if (_mobaBridge.GameMode == GameMode._1vs1 && readyCnt == 2)
			{
				Navigator_Back();
			}
		}
		loadout.ShowLoadout(this._mobaBridge.CurrentGroupRoom.ListOfBuffs, this._mobaBridge.CurrentGroupRoom.ListOfRunes, players);
	}

	private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
	{
		FlashList flashList = sender as FlashList;
		PlayerVO playerVO = (flashList != null) ? (flashList.GetDataForIndex(e.Position) as PlayerVO) : null;
		if (playerVO == null)
		{
			return;
		}
		if (playerVO.PlayerState != 0 && playerVO.PlayerState != 3)
		{
			string[] array = new string[playerVO.SelectedRunesIds.Length + playerVO.SelectedChampion.runePageIds.Length];
			playerVO.SelectedRunesIds.CopyTo(array, 0);
			playerVO.SelectedChampion.runePageIds.CopyTo(array, playerVO.SelectedRunesIds.Length);
			BuffBadge cmp_buffBadge = RegisterFlashElement(this.mc_background.Team1.Bg1.BuffBadge, "cmp_buffBadge");
			RunesPopup cmp_runesPopup = RegisterFlashElement<RunesPopup>(mc_popUps.mc_runesPopup, "cmp_runesPopup");
			cmp_runesPopup.InventorySource = InventorySource.External;
			cmp_buffBadge.badgeIds = playerVO.SelectedBadgesIDs;
			cmp_runesPopup.RuneIds = array;
			cmp_runesPopup.Champion = playerVO.SelectedChampion;
			cmp_runesPopup.Visible = true;
			mc_popUps.mc_runesPopup.GoToAndPlay("START");
			return;
		}
		if (playerVO.PlayerState == 0 || playerVO.PlayerState == 3)
		{
			// The team list is wrapped with a slot count of 3 before the send slot opens.
			List<PlayerVO> myTeam = this._mobaBridge.CurrentGroupRoom.GetMyTeam(e.Position);
			MobaGroupListProvider mobaGroupListProvider = new MobaGroupListProvider(myTeam, 3);
			this.OpenSendSlot(mobaGroupListProvider, e.Position);
		}
	}

	/// <summary>
	/// The opponent list position can differ from the room index, so the player's index in the full
	/// room list is passed. IndexOf gives -1 when the player is absent.
	/// </summary>
	private void OpponentItemTouchEndHandler(object sender, ListViewItemEventArgs e)
	{
		FlashList flashList = sender as FlashList;
		PlayerVO playerVO = (flashList != null) ? (flashList.dataProvider.Get(e.Position) as PlayerVO) : null;
		if (playerVO == null)
		{
			return;
		}
		if (playerVO.PlayerState == 0 || playerVO.PlayerState == 3)
		{
			List<PlayerVO> players = this._mobaBridge.CurrentGroupRoom.players;
			MobaGroupListProvider mobaGroupListProvider = new MobaGroupListProvider(players, 3);
			UserInterface.Utilities.Debug.Log(string.Concat(new object[]
			{
				"OpenSendlot SearchIndex:",
				e.Position,
				" , RealIndex:",
				players.IndexOf(playerVO)
			}));
			this.OpenSendSlot(mobaGroupListProvider, players.IndexOf(playerVO));
			return;
		}
		if (playerVO.PlayerState != 0 && playerVO.PlayerState != 3)
		{
			string[] array = new string[playerVO.SelectedRunesIds.Length + playerVO.SelectedChampion.runePageIds.Length];
			playerVO.SelectedRunesIds.CopyTo(array, 0);
			playerVO.SelectedChampion.runePageIds.CopyTo(array, playerVO.SelectedRunesIds.Length);
			BuffBadge cmp_buffBadge = RegisterFlashElement(this.mc_background.Team2.Bg1.BuffBadge, "cmp_buffBadge");
			RunesPopup cmp_runesPopup = RegisterFlashElement<RunesPopup>(mc_popUps.mc_runesPopup, "cmp_runesPopup");
			cmp_runesPopup.InventorySource = InventorySource.External;
			cmp_buffBadge.badgeIds = playerVO.SelectedBadgesIDs;
			cmp_runesPopup.RuneIds = array;
			cmp_runesPopup.Champion = playerVO.SelectedChampion;
			cmp_runesPopup.Visible = true;
			mc_popUps.mc_runesPopup.GoToAndPlay("START");
			return;
		}
	}

	/// <summary>
	/// Ready needs at least 4 selected badges. A null or shorter list shows a warning instead.
	/// </summary>
	private void ReadyTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		PlayerVO player = _mobaBridge.CurrentGroupRoom.GetPlayer(_mobaBridge.CurrentGroupRoom.Place);
		if (player.OwnSelectedBadges == null || player.OwnSelectedBadges.Count < 4)
		{
			LocalizedAlert.Show("WARN_BADGES_SET_NOT_ENOUGH", null, null, true, null);
		}
		else
		{
			tf_ready.Text = this.GetTextById(922uL);
			this.mc_background.Team1.ReadyHolder.Disabled = true;
			this._mobaBridge.MOBARoomReady(true);
		}
	}

	private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		UserInterface.Utilities.Debug.Log("close button");
		LocalizedAlert.Show("TXT_LEAVE_MOBA_QUEUE", OnMatchQueueConfirmHandler, null, true);
	}

	/// <summary>
	/// Only Ok cancels the queue and closes the screen.
	/// </summary>
	private void OnMatchQueueConfirmHandler(object sender, PopUpAnswer args)
	{
		if ((UIAlertButton)args.ID == UIAlertButton.Ok)
		{
			this._mobaBridge.CancelMobaMatchmacking();		
			Navigator_Back();
		}
	}
	private void OnCancelQueueHandler()
	{
		Get<Action>("GotoMatchmackingAction")();
		StartMatchmakingAgain();
	}

	/// <summary>
	/// Cancelling returns to the map only when this screen has focus.
	/// </summary>
	private void OnMatchmakingCanceled(object response)
	{
		if (this == UIScreen.FocusedScreen)
		{
			UIScreen.GoBackTo("UI_MfMap");
		}
	}

	/// <summary>
	/// The back key asks for confirmation, the same as the close button.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.CloseTouchEndHandler(null, null);
	}
		void IFastAccess.SetFastValue(int token, int level, object value) {
			IFastAccess base_value;
			GotApi<SetFastValueDelegate>(1, token * _FastTokenKey_Count + level, out base_value)(token, level, value);
		}
	}
}
