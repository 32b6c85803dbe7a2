using System;
using Game;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Utilities;
using UserInterface.Common;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal.Controls
{

  /// <summary>
  /// Single quest row. It shows the description, a progress bar and text, a background animation, a
  /// reward list, and claim and go buttons. Subclasses such as QuestAllItem extend it through the
  /// protected fields and RefreshDisplay.
  /// </summary>
  public class QuestItem : Sprite, IFastAccess
  {
    private QuestVO _itemVO;

    /// <summary>
    /// These fields are protected so subclasses can lay out or refresh the same visual parts.
    /// </summary>
    protected Sprite mc_content;
    protected TextBase tf_desc;
    protected ProgressBar cmp_progress;
    protected TextBase tf_progress;
    protected BitmapBase mc_background;
    protected TextBase tf_deviderTitle;
    protected SimpleButton btn_claim;

    #region Properties

    public QuestVO ItemVO
    {
      set
      {
        //return if vo will not be changed.
        if (_itemVO == value)
          return;
        _itemVO = value;
        RefreshDisplay();
      }
    }

    /// <summary>
    /// The quest the row shows (ItemVO under the journal menus' name).
    /// </summary>
    public QuestVO MissionVO
    {
      set { ItemVO = value; }
    }

    /// <summary>
    /// The menu the row is listed in.
    /// </summary>
    public MenuBase RootMenu { get; set; }

    /// <summary>
    /// The row's claim button (on the complete-all row it claims them all).
    /// </summary>
    public SimpleButton Btn_ClaimAll
    {
      get { return btn_claim; }
    }

    public void Show()
    {
      Visible = true;
    }

    public void Hide()
    {
      Visible = false;
    }

    public string Icon
    {
      set
      {
        // The animation named by value is loaded before it is played. Keep this order, because
        // playing needs the loaded animation.
        mc_background.LoadIdleAnimation(value);
        mc_background.PlayIdleAnimation(RegisterDrawCallback: false);
      }
    }

    public bool ShowCheat
    {
      set
      {
      }
    }

    #endregion Properties

    public QuestItem()
    {
      InitSymbols();
      AddedToStage += AddedToStageHandler;
      RemovedFromStage += RemovedFromStageHandler;
    }

    private void AddedToStageHandler(object sender, EventArgs e)
    {
      btn_claim.TouchEnd += ClaimTouchEndHandler;
    }

    private void RemovedFromStageHandler(object sender, EventArgs e)
    {
      btn_claim.TouchEnd -= ClaimTouchEndHandler;
    }

    private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
    {
    }

    private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // The quest's rewards go to the player; the row then shows it finished.
      new QuestBridge().ClaimReward(_itemVO, response =>
      {
        if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
        {
          _itemVO.IsClaimed = true;
          RefreshDisplay();
        }
      });
    }

    private void GoTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
    {
    }

    /// <summary>
    /// This method is virtual because QuestAllItem overrides it and calls this base version first.
    /// </summary>
    public virtual void RefreshDisplay()
    {
      tf_progress.Text = _itemVO.CurrentCount + "/" + _itemVO.GoalCount;
      btn_claim.Visible = _itemVO.IsCompleted && !_itemVO.IsFinished;
    }

    private void PlayRewardAnimation()
    {
    }

    /// <summary>
    /// Debug-only path, together with the debug handlers below.
    /// </summary>
    public bool DebugClaim
    {
      set
      {
      }
    }

    private void DebugCompleteTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    private void DebugCompleteAchievementCallback(UserInterfaceRequestResponse obj)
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
