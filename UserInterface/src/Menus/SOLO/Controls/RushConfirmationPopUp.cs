using Ixtarex.Aspects;

using System;
using System.Collections.Generic;

using Engine = Ixtarex.Engine;
using Flash = Ixtarex.Engine.UI.Flash.Display;
using LevelType = Game.LevelType;

using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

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

    /// <summary>
    /// Until when the confirmation's ignore option stays hidden: the profile's rush confirmation
    /// expiration of the chosen level's kind (the dungeon's, or the adventure's for the others).
    /// </summary>
    private DateTime RushConfirmationDisabledExpiration
    {
        get
        {
            Game.PlayerProfileComponent profile = RootManager.Instance.Profile;
            return GameplayBridge.LevelType == LevelType.DUNGEON ? profile.RushConfirmationDungeonDisabledExpiration : profile.RushConfirmationAdventureDisabledExpiration;
        }
        set
        {
            Game.PlayerProfileComponent profile = RootManager.Instance.Profile;
            if (GameplayBridge.LevelType == LevelType.DUNGEON)
                profile.RushConfirmationDungeonDisabledExpiration = value;
            else
                profile.RushConfirmationAdventureDisabledExpiration = value;
        }
    }

    #endregion

    #region Constructors

    public RushConfirmationPopUp()
    {
        InitSymbols();
    }

    #endregion

    #region Init
    
    protected override void Init()
    {
        // The menu's own set-up first: its push, focus and pop handlers (its listeners) hang on it.
        base.Init();

        _gameplayBridge = GameplayBridge.Instance;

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
        // The profile is saved as soon as the popup is pushed, before any choice is made.
        Root.Profile.SaveLocalProfile();
    }
    
    protected override void OnFocusIn(object sender, EventArgs e)
    {
        // Focus before Init is ignored. On the first focus after Init, the bridge is fetched again
        // and the data refreshed once.
        if (Root == null)
            return;

        Resume();

        if (_isDataUpToDate == false)
        {
            _gameplayBridge = GameplayBridge.Instance;
            RefreshData();
            _isDataUpToDate = true;
        }
    }

    protected override void OnPop(object sender, EventArgs e)
    {
        // Checked (IgnoreTouchEndHandler toggles it), the ignore option hides until now plus
        // HideTime: 24 h stores tomorrow's same time.
        if (mc_ignore.Checked)
        {
            RushConfirmationDisabledExpiration = Engine.GameApplication.Instance.ServerTime.AddSeconds(mc_ignore.HideTime.Seconds);
            RootManager.Instance.Profile.SaveLocalProfile();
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
            Ixtarex.Log.Error(e.Message, exception: e);
        }
    }

    // Speed Stones has been approved !
    private void RushTouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
    {
        // Any failure in StartMission or RushCallback is only logged: the popup stays open and no
        // error dialog is shown.
        try
        {
            try
            {
                // The chosen mission starts with the speed stone, with the team the profile saved for
                // its kind of level; the game server's answer goes to RushCallback.
                _gameplayBridge.PlayLevel(
                    RushCallback,
                    Root.Profile.LoadoutInfos?.GetValueOrDefault(GameplayBridge.LevelType.ToString())?.TeamIds ?? new List<int>(),
                    null,
                    GameplayBridge.LevelType,
                    GameplayBridge.ScenarioID,
                    GameplayBridge.MissionID,
                    GameplayBridge.Difficulty,
                    useSpeedStone: true);
            }
            catch(Exception e)
            {
                Ixtarex.Log.Error(e.Message, exception: e);
            }
        }
        catch(Exception e)
        {
            Ixtarex.Log.Error(e.Message, exception: e);
        }

    }

    private void IgnoreTouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
    {
        var isActivated = mc_ignore.Checked;
        mc_ignore.Checked = !isActivated;
    }

    /// <summary>
    /// A null response or a failed start shows the access-permission error. On success, the
    /// mission is rushed: the game server ends it won, with the speed stone, and gives its rewards.
    /// </summary>
    public static void RushCallback(Game.StartMissionResult response)
    {
        if (response != null && !response.ServerError && response.strMission != null)
        {
            RootManager.Instance.Profile.EndMission(Game.MissionResult.Status.Success, false, SpeedStoneBeatLevelCallback, true);
        }
        else
        {
            GenericAlert.DisplayAlert(null, new GenericAlert.PopUpParams { Title = "GENERIC_ALERT_TITLE", Message = "UI_ACCESSPERMISSION_ERROR_DESC" }, null);
        }
    }

    /// <summary>
    /// The rushed mission's result, as the game server ended it: the mission played last's, which
    /// the result screens show.
    /// </summary>
    public static void SpeedStoneBeatLevelCallback(Game.MissionResult result)
    {
        GameplayBridge.Instance.MissionResult = result;
    }

    /// <summary>
    /// Cancels the mission started: it ends abandoned on the game server.
    /// </summary>
    private static void BattleTouchEnd()
    {
        RootManager.Instance.Profile.EndMission(Game.MissionResult.Status.Abandonned);
    }

    #endregion

    #region Data & Display

    private void RefreshData()
    {
        #region Ignore button state

        // The stored value is the cooldown's end. While the current time is before it, the
        // ignore checkbox is hidden; after it, the checkbox is visible.
        var cooldownDuration = RushConfirmationDisabledExpiration;

        bool isCooldown = Engine.GameApplication.Instance.ServerTime < cooldownDuration;
        mc_ignore.Visible = mc_ignore.IsHiding = !isCooldown;

        #endregion
    }

    #endregion
}
}

namespace UserInterface.Menus.SOLO.BossDungeon.Controls
{
using GameEvent = Ixtarex.Engine.TimeLimitedEvent;
using GameEventManager = UserInterface.Bridges.Notification.GameEventManager;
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
        InitSymbols();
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
        
            BossScheduleItem bossScheduleItem = new BossScheduleItem(title, gameEvent == null ? "NA" : gameEvent.StartDate.ToHoursMinuteDayMonthYear().ToString(), gameEvent == null ? 0xDDDDDD : (uint)0);

            bossScheduleItem.Y = _dayList.IndexOf(title) * (64 + 13);

            _holder.AddChild(bossScheduleItem);
        }
    }

    #endregion
}
}
