/*
 * Declares an engine component that publishes age-gating notices to subscribers through two public
 * events, both typed with an argument class that carries no data, plus a private handler field of
 * the same event type.
 */
using Ixtarex.Engine;
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
    /// <summary>
    /// Carries no data, so a handler learns only that the event fired and, through the sender,
    /// which component raised it.
    /// </summary>
    public class AgeGatingArgs : EventArgs
    { }

    public class AgeGatingComponent : Component, IFastAccess
    {
        public event EventHandler<AgeGatingArgs> AgeGatingEvent;

        public event EventHandler<AgeGatingArgs> AgeGatingDoneEvent;

        private EventHandler<AgeGatingArgs> ageGatingFirstTimeEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AgeGatingComponent()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileLoaded(object sender, EventArgs e)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DispatchAgeGatingDone()
        { }

        /// <summary>
        /// An explicit interface member: it is reachable only through an IFastAccess reference, not
        /// through the component's own type.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        { }
    }
}
