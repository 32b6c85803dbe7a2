using System;

namespace Ixtarex.Engine
{
    public partial class World
    {
        /// <summary>
        /// Raised when the application gains the focus again (AppFocusGained).
        /// </summary>
        public event Action OnFocusGained
        {
            add { AppFocusGained += value; }
            remove { AppFocusGained -= value; }
        }
    }
}
