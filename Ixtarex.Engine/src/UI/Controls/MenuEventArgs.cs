using System;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// What happened to a menu of a MenuStack.
    /// </summary>
    public enum MenuEvent
    {
        None,
        Push,
        Pop,
        FocusIn,
        FocusOut
    }

    public delegate void MenuStackEventHandler(object sender, MenuEventArgs e);

    public class MenuEventArgs : EventArgs
    {
        public MenuEvent Type { get; internal set; }
        public object Param { get; internal set; }

        /// <summary>
        /// Both arguments are optional. Of the shown callers, only Push passes a Param.
        /// </summary>
        public MenuEventArgs(MenuEvent type = MenuEvent.None, object param = null)
        {
            this.Type = type;
            this.Param = param;
        }
    }

    /// <summary>
    /// A change of a MenuStack: the menu type pushed or popped.
    /// </summary>
    public class MenuStackEventArgs : MenuEventArgs
    {
        public Type MenuType { get; internal set; }
    }
}
