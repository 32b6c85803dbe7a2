/*
 * Declares an action block listed under "Action/Vector3 Operations", holding a Vector3 input
 * connection, X, Y and Z connections, and In and Out control connections.
 */
using System;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Decompose Vector3", "Action/Vector3 Operations")]
    public class DecomposeVector3Block : ActionBlock
    {
        private Connection vector3Connection;

        private Connection X;

        private Connection Y;

        private Connection Z;

        private Connection inConnection;

        private Connection outConnection;

        public override string Text { get; }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
        }
    }
}
