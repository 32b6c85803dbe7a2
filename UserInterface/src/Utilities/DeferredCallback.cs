using System;
using UserInterface.Loading;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
    /// <summary>
    /// Runs an action a frame later (at the UI's next tick), after what runs now.
    /// </summary>
    public static class DeferredCallback
    {
        public static void Call(Action action)
        {
            DelayedCall(0f, param => action());
        }

        /// <summary>
        /// A frame later, the action runs; with a loading screen's ticket, once that screen's bar has hidden.
        /// </summary>
        public static void Register(Action action, LoadingScreen.HideBarTicket ticket = null)
        {
            if (ticket == null)
                Call(action);
            else
                Call(() => ticket.Parent.HideBarAndCallback(ticket, action));
        }
    }

    /// <summary>
    /// Something that is waited for: processing until it is done.
    /// </summary>
    public class DeferredAwaiter
    {
        private readonly Func<bool> isProcessing;

        public DeferredAwaiter(Func<bool> isProcessing)
        {
            this.isProcessing = isProcessing;
        }

        public bool IsProcessing
        {
            get { return isProcessing(); }
        }
    }
}
