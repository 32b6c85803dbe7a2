/*
 * Carries the state left and the state entered for one change; both are set in the constructor,
 * and the setters are private. StateMachine.ChangeState passes a null previous state on a
 * machine's first change.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public class StateChangedEventArgs : EventArgs
    {
        #region Fields

        private string _previousState;

        private string _newState;

        #endregion

        #region Init and dispose

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StateChangedEventArgs(string previousState, string newState)
        {
            this._previousState = previousState;
            this._newState = newState;
        }

        #endregion

        #region Properties

        public string PreviousState
        {
            get { return _previousState; }
            private set { _previousState = value; }
        }

        public string NewState
        {
            get { return _newState; }
            private set { _newState = value; }
        }

        #endregion
    }
}
