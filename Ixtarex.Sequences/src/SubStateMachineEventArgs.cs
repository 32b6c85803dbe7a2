/*
 * Carries one state name for sub-state machine events, fixed when the args are constructed.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public class SubStateMachineEventArgs : EventArgs
    {
        #region Fields

        private string _state;

        #endregion

        #region Init and dispose

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubStateMachineEventArgs(string state)
        {
            _state = state;
        }

        #endregion

        #region Properties

        public string State
        {
            get { return _state; }
            private set { _state = value; }
        }

        #endregion
    }
}
