using System.Runtime.CompilerServices;
using System;

namespace Game
{
    /// <summary>
    /// Event arguments used for the XP and Gold gained events
    /// </summary>
    public class PlayerResourceGainEventArgs : EventArgs
    {
        /// <summary>
        /// Amount gained in one XP or Gold event; zero until set.
        /// </summary>
        int gain = 0;
        public int Gain { [MethodImpl(MethodImplOptions.NoInlining)] set { gain = value; } }
    }
}
