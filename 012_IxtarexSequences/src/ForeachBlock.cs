using Ixtarex.Util;
using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Internal, so it is usable directly only within this assembly. Besides flow in and out, it
    /// has parameter, foreach and object connections.
    /// </summary>
    [SequenceBlock("Foreach", "Action")]
    internal class ForeachBlock : ActionBlock
    {
        private Connection inConnection;

        private Connection outConnection;

        private Connection parameterConnection;

        private Connection foreachConnection;

        private Connection objectConnection;

        public event EventTriggeredEventHandler EventTriggered;

        public override void Init(IScriptContext context)
        {
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
        }
    }
}
