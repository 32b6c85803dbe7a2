/*
 * Contract for a machine with one named current state. ChangeState moves it to another state,
 * State reads the current one, and Owner gives the object it belongs to. Four events report each
 * change; StateMachine implements it.
 */
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A basic state machine interface
    /// </summary>
    public interface IStateMachine
    {
        event StateChangedDelegate EnterState;

        event StateChangedDelegate PostEnterState;

        event StateChangedDelegate ChangingState;

        event StateChangedDelegate ExitState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ChangeState(string newState);

        string State { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        object Owner { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
