/*
 * A quest row that adds a reset countdown field to QuestItem. Its RefreshDisplay runs the base
 * refresh of the progress text and the claim button's visibility.
 */
using UserInterface.Components;
using UserInterface.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;
using UserInterface.Common;

namespace UserInterface.Menus.ActivityJournal.Controls
{

  public class QuestAllItem : QuestItem , IFastAccess
  {
    private TimerText mc_resetTimer;

    public QuestAllItem() : base()
    {
    }

    public override void RefreshDisplay()
    {
      base.RefreshDisplay();
    }
    #region IFastAccess Members
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }
    #endregion
  }
}
