using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Besides the flow in and out connections, this block has a state connection. State is edited
    /// as a block property.
    /// </summary>
    [SequenceBlock("Change state", "Action")]
    public class ChangeStateBlock : ActionBlock
    {
        private string state;

        private Connection stateConnection;

        private Connection inConnection;

        private Connection outConnection;

        [BlockProperty]
        public string State { set { } }
        public Connection StateConnection { get; private set; }
        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Init()
        {
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
        }
    }
}
