/*
 * Switches the script owner's state machine to a named state. Init must run first to create the
 * In, Out and State ports that Run reads; the name comes from the State input port, with the State
 * property as the fallback.
 */
using System;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Change state", "Action")]
    public class ChangeStateBlock : ActionBlock
    {
        private string state;

        private Connection stateConnection;

        private Connection inConnection;

        private Connection outConnection;

        [BlockProperty]
        public string State { set { state = value; } }
        public Connection StateConnection { get; private set; }
        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Init()
        {
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
            OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
            StateConnection = AddDataPort(SequencePropertyType.Input, new Connection("State"));
        }

        /// <summary>
        /// Moves the owner's state machine to the state named on the State port, or else to the
        /// State property.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // A port value that is not a string counts as absent: a port holding "Idle" gives
            // "Idle", while one holding 5 gives the property's value.
            string newState = StateConnection.Value as string ?? state;
            IStateMachine stateMachine = context.GetScriptOwner().GetStateMachine();

            // Without a state machine, or with no name from either source, nothing changes.
            if (stateMachine != null && newState != null)
                stateMachine.ChangeState(newState);
        }
    }
}
