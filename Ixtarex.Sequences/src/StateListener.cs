using System.Collections.Generic;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Listens to a state machine and runs handlers registered for one state only. The state
    /// machine finds listeners among its event subscribers and calls the entry of
    /// <see cref="stateMethodMap"/> for the state left or entered.
    /// </summary>
    public class StateListener
    {
        /// <summary>
        /// The handlers of one state; a missing handler does nothing.
        /// </summary>
        public class StateMethods
        {
            public StateChangedDelegate Enter;
            public StateChangedDelegate PostEnter;
            public StateChangedDelegate Exit;

            public void EnterState(object sender, StateChangedEventArgs e)
            {
                if (Enter != null)
                    Enter(sender, e);
            }

            public void PostEnterState(object sender, StateChangedEventArgs e)
            {
                if (PostEnter != null)
                    PostEnter(sender, e);
            }

            public void ExitState(object sender, StateChangedEventArgs e)
            {
                if (Exit != null)
                    Exit(sender, e);
            }
        }

        public Dictionary<string, StateMethods> stateMethodMap = new Dictionary<string, StateMethods>();

        /// <summary>
        /// Subscribes to the machine, so it dispatches the per-state handlers to this listener.
        /// </summary>
        public StateListener(IStateMachine stateMachine)
        {
            stateMachine.EnterState += stateMachine_StateChanged;
            // The machine raises PostEnterState and ExitState only per state, so these subscriptions
            // serve to make the listener known to it.
            stateMachine.PostEnterState += stateMachine_StateChanged;
            stateMachine.ExitState += stateMachine_StateChanged;
        }

        /// <summary>
        /// Registers handlers for one state; handlers added for the same state add up.
        /// </summary>
        public void Add(string state, StateChangedDelegate enter = null, StateChangedDelegate exit = null, StateChangedDelegate postEnter = null)
        {
            StateMethods methods;
            if (!stateMethodMap.TryGetValue(state, out methods))
                stateMethodMap[state] = methods = new StateMethods();
            methods.Enter += enter;
            methods.Exit += exit;
            methods.PostEnter += postEnter;
        }

        /// <summary>
        /// Raised when the machine raises one of its events as a whole (it does so for EnterState), whatever the state.
        /// </summary>
        public event StateChangedDelegate StateChanged;

        void stateMachine_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (StateChanged != null)
                StateChanged(sender, e);
        }
    }
}
