using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Bridges.ChinaSpecifics.VO;
using UserInterface.Utilities.Asset;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  public partial class NoticeBoard : Sprite , IFastAccess
  {
    /// <summary>
    /// Per-notice display time before the board cycles. NoticeDuration writes it.
    /// </summary>
    private int NoticeCycleTimer;

    /// <summary>
    /// The notice shown now. Selecting, cycling and the go button all read it.
    /// </summary>
    private NoticeBoardVO CurrentItem;
    private ChinaSpecificsBridge _noticeBridge;
    private TweenCancellationToken CycleCancellationToken;

    /// <summary>
    /// Replacement for deprecated "mc_root"
    /// </summary>
    public RootManager Root { get; internal set; }

    private TextBase tf_noticeName;
    public Sprite mc_noticeScrollFill;
    private TextBase tf_noticeDescription;
    private BitmapBase mc_noticeGuide;
    private TextBase tf_noticeTimerLabel;
    private TimerText mc_noticeTimer;
    private Sprite mc_noticeBoardHolder;

    /// <summary>
    /// Initiate objects and load data in constructor.
    /// </summary>
    public NoticeBoard()
    {
    }

    private void AddedToStageHandler(object sender, EventArgs e)
    {
    }

    private void RemovedFromStageHandler(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Clearing CanAnim stops any pending tween from running again. Nulling the token afterwards
    /// means repeated calls do nothing.
    /// </summary>
    private void InvokeCycleCancellationToken()
    {
      // invoke any pending cancellation target
      if (CycleCancellationToken != null)
      {
        CycleCancellationToken.Invoke();
        CycleCancellationToken = null;
      }
    }

    /// <summary>
    /// The board may move to another notice only while no cycle runs.
    /// </summary>
    private bool CheckIfCanCycle()
    {
      return CycleCancellationToken == null;
    }
    #region Notice Board
    public int NoticeDuration
    {
      set
      {
        NoticeCycleTimer = value;
      }
    }
    public ListBase list_notices
    {
      set
      {
      }
    }
    public SimpleButton btn_noticeprev
    {
      set
      {
      }
    }
    public SimpleButton btn_noticenext
    {
      set
      {
      }
    }
    public SimpleButton btn_noticego
    {
      set
      {
      }
    }
    public ScrollSliderBase mc_noticeScrollBar
    {
      set
      {
      }
    }
    public ScrollPaneBase mc_noticeScrollPane
    {
      set
      {
      }
    }
    public void Init(RootManager newRootManager)
    {
    }
    public void RefreshData()
    {
    }
    private void NoticeBoardItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
      // Selections are ignored whenever cycling is not allowed, so user input cannot move the
      // board mid-cycle.
      if (!CheckIfCanCycle())
        return;

      NoticeBoardVO itemVO = e.Data as NoticeBoardVO;
      if (itemVO == null)
        return;

      // Selecting the notice already shown does nothing, which avoids a redundant refresh.
      if (itemVO == CurrentItem)
        return;

      CurrentItem = itemVO;
      RefreshDisplay();
    }

    private void NoticeLeftHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    private void NoticeRightHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    private void NoticeGoTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // Expiry is checked against server time rather than the device clock. After EndDate, the go
      // button does nothing.
      if (Ixtarex.Engine.GameApplication.Instance.ServerTime > CurrentItem.EndDate)
        return;

      // The notice's asset action is routed through the shared URL handler, the same path used for
      // other asset links.
      AssetUrlHandler.HandleAssetUrl(null, CurrentItem.AssetAction);
    }

    private void NoticeBoardItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    private void NoticeScrollPaneScrollHandler(object sender)
    {
      // Scrolling moves to the next notice only when cycling is allowed.
      if (CheckIfCanCycle())
        CycleNotice();
    }

    /// <summary>
    /// isBackward is passed as an object and defaults to null, so it can also serve as tween
    /// callback data.
    /// </summary>
    private void CycleNotice(object isBackward = null)
    {
    }

    /// <summary>
    /// Initiates the tween and the exit at the end.
    /// </summary>
    public void InitNoticeCycle()
    {
    }

    /// <summary>
    /// Moves the notice board and initiates the cycle again.
    /// </summary>
    private void CompleteNoticeCycle(Tween.ITween tween, object isBackward)
    {
      // The pending cycle token is cancelled first, so the finished tween is stopped before the
      // next cycle starts.
      InvokeCycleCancellationToken();
    }

    private void LoadNoticeBoardBackground()
    {
    }
    #endregion

    public void RefreshDisplay()
    {
    }

    #region IFastAccess Members

    /// <summary>
    /// Assigns the specified value to the specified FastAccess class member identified by the token.
    /// </summary>
    /// <remarks>
    /// This is a performance optimization that allows the value of the specified field to be changed with minimal overhead.
    /// The implementation simply uses a switch statement instead of reflection to access the field.
    /// Set operation is avoided in case the value is unchanged since there can be other attributes to handle (like data bindings)
    /// that will not update if we set the same value.
    /// </remarks>
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }

    #endregion
  }
}
