using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using UserInterface.Common;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  /// <summary>
  /// One-line hint row in the journal. Its text is set by passing a text id to SetText.
  /// </summary>
  public class PlayerGuideHintItem : Sprite, IFastAccess
  {
    /// <summary>
    /// Row height used when no other height is applied.
    /// </summary>
    private const int DEFAULT_HEIGHT = 80;
    private TextBase tf_hint;

    public void SetText(string textId)
    {
    }
    public PlayerGuideHintItem() { }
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
      // This returns immediately for every token, so fast access never changes any member of this
      // item.
      return;
    }
    #endregion
  }
}
