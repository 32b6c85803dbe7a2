/*
 * Shows one currency-spending event in the activity journal as a container with a description, a
 * countdown timer, spent and next-reward amount labels and a progress bar. A claim tap sends
 * EventId through the player-profile bridge, and the bridge's answer arrives in ClaimCallBack,
 * which picks the spent figure to measure from. A leaderboard tap packs the same EventId into
 * popup parameters under the key EVENT_ID.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges;
using UserInterface.Common;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Utilities.Asset;
using UserInterface.Bridges.Quest;
using Ixtarex.Aspects;
using static Game.PlayerProfileComponent;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  public class JournalTodayCurrencyEvent : ContainerBase, IFastAccess
  {

    /// <summary>
    /// Key of the shown event: the claim request and the leaderboard parameters both read it when
    /// their tap is handled, not when the control is built.
    /// </summary>
    public string EventId { get; set; }
    public bool IsDataInitialized
    {
      set
      {
      }
    }


    public SpendingEventInfo EventInfos
    {
      set
      {
      }
    }

    public bool IsPointEvent
    {
      set
      {
      }
    }

    public string Currency
    {
      set
      {
      }
    }

    public DateTime EndTime
    {
      set
      {
      }
    }

    public int CurrencySpent
    {
      set
      {
      }
    }

    public int NextRewardAmount
    {
      set
      {
      }
    }

    public List<SpendingEventInfo.Milestone> Milestones
    {
      set
      {
      }
    }

    public bool IsDownloading { get; private set; }

    private float MilestoneOffset;
    /// <summary>
    /// ClaimCallBack takes the last entry of this list in place of _currencySpent whenever the list
    /// holds any entries.
    /// </summary>
    private List<int> ClaimedIndexes;

    private string _currency;
    private DateTime _endTime;
    private int _currencySpent;
    private int _nextRewardAmount;

    private TextBase tf_description;
    private TimerText mc_timer;

    private Sprite mc_amountHolder;
    private TextBase tf_currentLabel;
    private TextBase tf_currentAmount;
    private TextBase tf_nextRewardAmount;
    private ProgressBar mc_progression;

    public JournalTodayCurrencyEvent(SpendingEventInfo eventInfos)
    {
    }

    #region VisualTree

    public override void Show()
    {

    }

    #endregion VisualTree

    public void DownloadCallback(DownloadIconUserInterfaceRequestResponse response)
    {

    }

    protected override void RegisterEventListeners()
    {

    }

    protected override void UnregisterEventListeners()
    {

    }

    private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
    {
    }

    private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {

    }

    private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // The request carries only EventId, and its result comes back through ClaimCallBack rather
      // than as a return value.
      PlayerProfileBridge.Instance.GetClaimRewardsForSpendingEvent(EventId, ClaimCallBack);
    }

    private void ClaimCallBack(ClaimedSpendingEventMilestoneRewards obj)
    {
      var maxCurrencySpent = 0;
      // For example, if ClaimedIndexes holds 100 and 250, the figure is 250; if the list is empty,
      // it falls back to _currencySpent, such as 80.
      if (ClaimedIndexes.Count > 0)
        maxCurrencySpent = ClaimedIndexes[ClaimedIndexes.Count - 1];
      else
        maxCurrencySpent = _currencySpent;

    }

    private void PlayRewardAnimation(RewardVO reward)
    {
    }

    private void InboxConfirmationHandler(object sender, PopUpAnswer args)
    {

    }

    private void LeaderboardTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      IEventParams popupParams = new Parameters();
      // The event key is stored under the literal name EVENT_ID, so any reader of these parameters
      // must use that exact string.
      popupParams.AddParam("EVENT_ID", EventId);
    }

    private void MilestoneItemDataHandler(object sender, ListViewItemEventArgs e)
    {
    }

    private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
    {
    }

    #region IFastAccess Members
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }
    #endregion
  }

}
