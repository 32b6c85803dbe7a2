using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A named hook of the level (its object's name): Callback() tells whoever listens to it.
    /// </summary>
    [Component("Util/Callback")]
    internal class CallbackComponent : Component
    {
        /// <summary>
        /// Raised by each Callback().
        /// </summary>
        public event EventHandler Called;

        public void Callback()
        {
            Called?.Invoke(this, EventArgs.Empty);
        }
    }
}
