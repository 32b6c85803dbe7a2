using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Composite listed as Selector. Its only public connections are one in and one out.
    /// </summary>
    [SequenceBlock("Selector", "Behaviour Tree/Composite")]
    public class SelectorBlock : FlowBlock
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
