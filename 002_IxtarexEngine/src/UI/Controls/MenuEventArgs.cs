using System;

namespace Ixtarex.Engine.UI.Controls
{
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
}
