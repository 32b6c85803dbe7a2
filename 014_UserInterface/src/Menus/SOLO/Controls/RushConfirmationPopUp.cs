using Ixtarex.Aspects;

using System;

using Engine = Ixtarex.Engine;
using Flash = Ixtarex.Engine.UI.Flash.Display;
using GameObjects = Game.GameObjects;
using MethodInvokerEx = Ixtarex.Util.MethodInvokerEx;

using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Gameplay;

namespace UserInterface.Menus.SOLO.Controls
{
using Components;
using Menus.Setting.Controls;

[FastAccess]
internal partial class RushConfirmationPopUp : PopUpMenu
{
    #region Data

    private GameplayBridge _gameplayBridge;
    private UserInterface.Bridges.Mission.VO.DifficultyVO _difficulty;

    /// <summary>
    /// HideTime is what OnPop adds to the current time to compute when the confirmation may show
    /// again.
    /// </summary>
    public Engine.Time IgnoreDuration { set { mc_ignore.HideTime = value; } }

    private bool _isDataUpToDate = false;

    private TextBase tf_title;
    private TextBase tf_disclaimer;
    private AgeGatingCheckbox mc_ignore;
    private TextBase tf_ignore;

    #endregion

    #region Constructors

    public RushConfirmationPopUp()
    {
        InitializeFastAccess();
    }

    #endregion

    #region Init
    
    protected override void Init()
    {
        _gameplayBridge = GetGameplayBridgeById.Call(SuperController.Instance.CurrentLevel, Id);

        RefreshData();
    }

    protected override void Destroy()
    {
        _difficulty = null;
    }

    #endregion

    #region Events

    protected override void RegisterFocusedListeners()
    {
        mc_closePanel.TouchEnd += CloseTouchEndHandler;

        mc_start.TouchEnd += RushTouchEndHandler;
        mc_ignore.TouchEnd += IgnoreTouchEndHandler;
    }

    protected override void UnregisterFocusedListeners()
    {
        mc_closePanel.TouchEnd -= CloseTouchEndHandler;

        mc_start.TouchEnd -= RushTouchEndHandler;
        mc_ignore.TouchEnd -= IgnoreTouchEndHandler;
    }

    protected override void OnPush(object sender, Engine.UI.Controls.MenuEventArgs e)
    {
        // The speed-stone use flag is saved as soon as the popup is pushed, before any choice is
        // made.
        PlayerDataProxy.Instance.SetItem(Data.DataFields.PLAYER_USE_SPEED_STONE, true);
        PlayerDataProxy.Instance.SaveCache();
    }
    
    protected override void OnFocusIn(object sender, EventArgs e)
    {
        // Focus before Init is ignored. On the first focus after Init, the bridge is fetched again
        // and the data refreshed once.
        if (IsInit == false)
            return;

        SuperController.BackgroundBlitter = SuperController.Blitter;
        Resume();

        if (_isDataUpToDate == false)
        {
            _gameplayBridge = GetGameplayBridgeById.Call(SuperController.Instance.CurrentLevel, Id);
            RefreshData();
            _isDataUpToDate = true;
        }
    }

    protected override void OnPop(object sender, EventArgs e)
    {
        // Frame 2 is the checked state (IgnoreTouchEndHandler toggles 1 and 2). The end time is
        // stored in ms: now 1000 s plus HideTime 24 h stores 87,400,000.
        if (mc_ignore._checkbox.CurrentFrame == 2)
        {
            PlayerDataProxy.Instance.SetItem(DataFields.PLAYER_USE_SPEED_STONE_WARNING_COOLDOWN,
                (TimeReference.Seconds(GameTime.Time) + mc_ignore.HideTime).MilliSeconds);
            PlayerDataProxy.Instance.SaveCache();
        }
    }
    #endregion

    #region Buttons Handlers

    private void CloseTouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
    {
        try
        {
            MyParent.Pop();
        }
        catch(Exception e)
        {
            Console.LogException(e);
        }
    }

    // Speed Stones has been approved !
    private void RushTouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
    {
        // Any failure in StartMission or RushCallback is only logged: the popup stays open and no
        // error dialog is shown.
        try
        {
            Game.StartMissionResult response;

            try
            {
                response = GameBackend.Instance.StartMission(
                    _gameplayBridge.CurrentlySelectedChapter.Category,
                    GameplayManager.CurrentMissionId,
                    _gameplayBridge.CurrentlySelectedChapter.DifficultyIndex,
                    _gameplayBridge.IsHardcoreModeEnabled,
                    GameplayManager.IsChapterCheatZone,
                    true);
                RushCallback(response);
            }
            catch(Exception e)
            {
                Console.LogException(e);
            }
        }
        catch(Exception e)
        {
            Console.LogException(e);
        }

    }

    private void IgnoreTouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
    {
        var isActivated = (mc_ignore._checkbox.CurrentFrame == 2);
        mc_ignore._checkbox.CurrentFrame = isActivated ? 1 : 2;
    }

    /// <summary>
    /// A null response or a non-OK status shows the access-permission error. On success, the result
    /// is applied before the game is unpaused and before the mission is rushed on the backend.
    /// </summary>
    public static void RushCallback(Game.StartMissionResult response)
    {
        if (response != null && response.Status == BackendInterface.Responses.Account_Balance_Actions.EntrypointResponseStatus.OK)
        {
            var hand = new MethodInvokerEx(BattleTouchEnd);
            var speedStoneResult = new Game.MissionResult(response.MissionId, Bridges.Mission.Event.CompleteReaction.COMPLETE, null, new SpeedStoneBeatLevelResponseInfo().SetupSpeedStoneInfo(11, 10), response.BalanceOnStartMissionReaction, null, () => {}, hand, null, SpeedStoneBeatLevelCallback);

            speedStoneResult.Apply();

            SuperController.Pause(false);

            string rushMissionId;

            // Boss levels rush the boss's ActualizedRush id instead of the current mission id.
            if (GameplayManager.IsBossLevel)
                rushMissionId = GameState.Boss.ActualizedRush;
            else
                rushMissionId = GameplayManager.CurrentMissionId;

            GameBackend.Instance.Instance.RushMission(rushMissionId);

            GameManager.State.SendEvent("TimeSkipAllow", new Game.Framework.EventParams(speedStoneResult));

            var controller = GameplayManager.GetGameObject("Controller");

            if (controller != null)
                controller.SendMessage(GameObjects.ControllerObject.CHEAT_CURRENCY_SPEED_STONES_MSG, SuperController.Instance.CurrentLevel);
        }
        else
        {
            DialogBoxPopUp.DialogBoxData data = DialogBoxPopUp.DialogBoxData.Error(Utility.GetLocalizedText("UI_ACCESSPERMISSION_ERROR_DESC"));

            var conf = new DialogBoxPopUp(_os_root, data);

            conf.Show(null);
        }
    }

    /// <summary>
    /// In boss mode the boss is marked not won. In event campaigns, the mission is completed for
    /// the event and the result is not applied here. Otherwise, Apply runs only in the
    /// cheat-completion callback.
    /// </summary>
    public static void SpeedStoneBeatLevelCallback(Game.MissionResult result)
    {
        if (GameState.ActiveGamemode == GameState.GameMode.Boss)
        {
            GameState.Boss.IsWon = false;
        }

        if (GameState.IsEventCampaignMode)
        {
            GameBackend.Instance.Instance.CompleteMissionForEvent(result.MissionId,
                                                                  GameState.Event.ID);
            return;
        }

        GameBackend.Instance.Instance.CompleteMissionAsCheat(result.MissionId, (reaction, isSuccess) =>
        {
            if (result.CurrentBalanceInfo != null)
            {
                var proEnergyCurrencyId = TemporaryConstants.ProEnergyResourceId;
                // ProEnergy is overwritten only when the snapshot holds that currency; otherwise
                // the current value is kept.
                if (result.BalanceSnapshot.ContainsKey(proEnergyCurrencyId))
                    result.CurrentBalanceInfo.ProEnergy = result.BalanceSnapshot[proEnergyCurrencyId];
            }

            result.Apply();
        });
    }

    /// <summary>
    /// Resumes the game, clears the rushable-boss flag and cancels the backend mission.
    /// </summary>
    private static void BattleTouchEnd()
    {
        SuperController.Resume();

        GameplayManager.IsRusheableBossLevelStarted = false;
        Ixtarex.Gaming.Dynamics.GameInstance.Business.GameInstanceBackend.Instance.CancelMission();
    }

    #endregion

    #region Data & Display

    private void RefreshData()
    {
        #region Ignore button state

        // The stored value is the cooldown end in ms. While the current time is before it, the
        // ignore checkbox is hidden; after it, the checkbox is visible.
        var cooldownDuration = Engine.Time.MilliSeconds(PlayerDataProxy.Instance.GetItem(DataFields.PLAYER_USE_SPEED_STONE_WARNING_COOLDOWN));
        
        bool isCooldown = TimeReference.Seconds(GameTime.Time) < cooldownDuration;
        mc_ignore.Visible = mc_ignore.IsHiding = !isCooldown;

        #endregion
    }

    #endregion
}
}

namespace UserInterface.Menus.SOLO.BossDungeon.Controls
{
using GameEvent = UserInterface.Bridges.Notification.GameEvent;
using GameEventManager = UserInterface.Bridges.Notification.GameEventManager;
using VO = UserInterface.Bridges.Notification.VO;
using Collections = System.Collections.Generic;

[FastAccess]
internal partial class BossSchedule : Flash.Sprite
{
    private Components.BitmapBase _background;
    private Collections.List<string> _dayList;
    private Collections.List<string> _elementList;
    private Flash.Sprite _holder;
    private Components.BitmapBase _separator;
    private Components.TextBase _title;

    #region Constructors

    public BossSchedule()
    {
        InitializeFastAccess();
    }

    #endregion

    #region Methods

    /// <summary>
    /// _holder is not cleared, so each call adds another row per day. A day with no event this week
    /// shows "NA" in 0xDDDDDD. Rows are 77 px apart (64 + 13), so the third day sits at Y 154.
    /// Duplicate titles share the first title's row.
    /// </summary>
    public void AnimateIn()
    {
        foreach(var title in _dayList)
        {
            GameEvent gameEvent = GameEventManager.Instance.GetGameEventOccurringThisWeekBy(title);
        
            BossScheduleItem bossScheduleItem = new BossScheduleItem(title, gameEvent == null ? "NA" : Utilities.FormatTime(gameEvent.StartTime).ToString(), gameEvent == null ? 0xDDDDDD : (uint)0.ToDecimalColour());

            bossScheduleItem.Y = _dayList.IndexOf(title) * (64 + 13);

            _holder.AddChild(bossScheduleItem);
        }
    }

    #endregion
}
}
