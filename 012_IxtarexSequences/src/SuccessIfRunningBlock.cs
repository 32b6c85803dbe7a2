using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Decorator listed as SuccessIfRunning, with one in and one out connection, both set only
    /// inside the class.
    /// </summary>
    [SequenceBlock("SuccessIfRunning", "Behaviour Tree/Decorator")]
    public class SuccessIfRunningBlock : FlowBlock
    {
        private Connection inConnection;

        private Connection outConnection;

        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
        }
    }
}
