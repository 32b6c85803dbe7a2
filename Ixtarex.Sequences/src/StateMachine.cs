/*
 * Holds one current state name and drives the change notifications. ChangeState raises
 * ChangingState and calls OnChangingState. For subscribers whose target is a StateListener, it
 * then calls the exit handler mapped to the old state, stores the new state, and calls the mapped
 * enter and post-enter handlers. Last, it raises EnterState to every subscriber and calls
 * OnEnterState; ExitState and PostEnterState reach StateListener subscribers only through their
 * maps.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public class StateMachine : IStateMachine
    {
        #region Fields

        public static string ENTER_STATE_TXT;
        public static string EXIT_STATE_TXT;
        public static string UPDATE_STATE_TXT;

        /// <summary>
        /// Set only by the constructor; null when none is given.
        /// </summary>
        private object owner;
        /// <summary>
        /// Null until the first ChangeState, or until State is set directly.
        /// </summary>
        string state;

        /// <summary>
        /// Kept per instance, so a handler may still change the state of a different machine.
        /// </summary>
        bool isChangingState;

        #endregion

        #region Init and dispose

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StateMachine(object owner = null)
        {
            this.Owner = owner;
        }

        #endregion

        #region Events

        /// <summary>
        /// Besides the per-state calls through StateListener maps, EnterState is raised once to all
        /// subscribers at the end of ChangeState.
        /// </summary>
        public event StateChangedDelegate EnterState;
        public event StateChangedDelegate PostEnterState;
        /// <summary>
        /// ExitState subscribers are never invoked themselves; only their StateListener map entries
        /// for the old state are called.
        /// </summary>
        public event StateChangedDelegate ExitState;
        public event StateChangedDelegate ChangingState;
        /// <summary>
        /// Raised only by Start.
        /// </summary>
        public event EventHandler SequenceStart;

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnEnterState(string previousState, string newState)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnChangingState(string previousState, string newState)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnExitState(string previousState, string newState)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeState(string newState)
        {
            // A nested call made from a handler is dropped, not queued. The flag is cleared even
            // if a handler throws.
            if (isChangingState)
                return;

            isChangingState = true;
            try
            {
                // Captured before any handler runs, so every event args carries the state being
                // left; it is null on the first change.
                string oldState = State;

                if (this.ChangingState != null)
                    this.ChangingState(this, new StateChangedEventArgs(oldState, newState));

                OnChangingState(oldState, newState);

                // GetInvocationList gives a snapshot, so handlers added or removed during the
                // calls do not affect this round. Handlers whose target is not a StateListener,
                // static ones included, are skipped.
                var exitMethod = ExitState != null ? ExitState.GetInvocationList() : new Delegate[0];

                    foreach (var i in exitMethod)
                    {
                        if (i.Target is StateListener)
                        {
                            // No exit call is made when there was no previous state or the
                            // listener maps nothing for it.
                            if (oldState != null && (i.Target as StateListener).stateMethodMap.ContainsKey(oldState))
                            {
                                StateChangedEventArgs eventArgs = new StateChangedEventArgs(oldState, newState);
                                (i.Target as StateListener).stateMethodMap[oldState].ExitState(this, eventArgs);
                            }
                        }
                    }

                // Set between the exit and enter calls, so enter handlers see the new state in
                // State.
                State = newState;

                var enterMethod = EnterState != null ? EnterState.GetInvocationList() : new Delegate[0];

                    foreach (var i in enterMethod)
                    {
                        if (i.Target is StateListener)
                        {
                            // Uses the field just set, now equal to newState; a null new state
                            // calls no enter handlers.
                            if (state != null && (i.Target as StateListener).stateMethodMap.ContainsKey(state))
                            {
                                StateChangedEventArgs eventArgs = new StateChangedEventArgs(oldState, newState);
                                (i.Target as StateListener).stateMethodMap[state].EnterState(this, eventArgs);
                            }
                        }
                    }

                // Post-enter calls run after all mapped enter calls, in subscription order.
                var postEnterMethod = PostEnterState != null ? PostEnterState.GetInvocationList() : new Delegate[0];

                    foreach (var i in postEnterMethod)
                    {
                        if (i.Target is StateListener)
                        {
                            if (state != null && (i.Target as StateListener).stateMethodMap.ContainsKey(state))
                            {
                                StateChangedEventArgs eventArgs = new StateChangedEventArgs(oldState, newState);
                                (i.Target as StateListener).stateMethodMap[state].PostEnterState(this, eventArgs);
                            }
                        }
                    }

                // Raised last to every subscriber, StateListener ones included, so those also get
                // their own delegate on top of the mapped call.
                if (this.EnterState != null)
                    this.EnterState(this, new StateChangedEventArgs(oldState, newState));

                OnEnterState(oldState, newState);
            }
            finally
            {
                isChangingState = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            if (SequenceStart != null)
                SequenceStart(this, EventArgs.Empty);
        }

        #endregion

        #region Properties

        public object Owner
        {
            get { return owner; }
            private set { owner = value; }
        }

        /// <summary>
        /// The public setter changes the state without any event or handler call.
        /// </summary>
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        #endregion
    }
}
