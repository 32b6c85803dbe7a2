/*
 * Tests StateMachine.ChangeState. It checks the order of ChangingState, the per-state exit, enter
 * and post-enter handlers that a StateListener adds, and EnterState. It also checks a change asked
 * from inside a handler and a handler that throws. The handlers record machine.State as they run,
 * which shows State switching between exit and enter.
 */
using System.Collections.Generic;
using Ixtarex.Sequences;
using Xunit;

namespace Tests.Sequences
{
    public class StateMachineTests
    {
        [Fact]
        public void ChangeStateRaisesChangingExitEnterAndPostEnterInOrder()
        {
            var machine = new StateMachine();
            var events = new List<string>();
            var listener = new StateListener(machine);
            listener.Add("Idle", exit: (s, e) => events.Add("exit " + e.PreviousState + ">" + e.NewState + " in " + machine.State));
            listener.Add("Walk", enter: (s, e) => events.Add("enter Walk in " + machine.State), postEnter: (s, e) => events.Add("post Walk"));
            machine.ChangingState += (s, e) => events.Add("changing " + e.PreviousState + ">" + e.NewState);
            machine.EnterState += (s, e) => events.Add("entered " + e.NewState);

            machine.ChangeState("Idle");
            // The first change, from no state, only puts the machine in Idle, and its events are
            // dropped.
            events.Clear();
            machine.ChangeState("Walk");

            // The exit handler still sees Idle and the enter handler already sees Walk. The
            // machine's own EnterState comes after the listener's post-enter.
            Assert.Equal(new[] { "changing Idle>Walk", "exit Idle>Walk in Idle", "enter Walk in Walk", "post Walk", "entered Walk" }, events);
            Assert.Equal("Walk", machine.State);
        }

        [Fact]
        public void AChangeAskedFromAHandlerIsDropped()
        {
            var machine = new StateMachine();
            // A ChangeState called from inside EnterState is dropped rather than run nested, so
            // State stays Walk.
            machine.EnterState += (s, e) => machine.ChangeState("Run");

            machine.ChangeState("Walk");

            Assert.Equal("Walk", machine.State);
        }

        [Fact]
        public void AHandlerThatThrowsDoesNotStopLaterChanges()
        {
            var machine = new StateMachine();
            machine.EnterState += (s, e) => { if (e.NewState == "Fall") throw new System.InvalidOperationException(); };

            // The exception leaves ChangeState, yet the machine is not stuck in the change: the
            // next ChangeState still works.
            Assert.Throws<System.InvalidOperationException>(() => machine.ChangeState("Fall"));
            machine.ChangeState("Walk");

            Assert.Equal("Walk", machine.State);
        }
    }
}
