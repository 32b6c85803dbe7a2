using Ixtarex.Sequences.TypeExtensions;
using Ixtarex.UI.Utils;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Ixtarex.Sequences
{
    [SequenceBlock("If", "Action")]
    public class IfBlock : ActionBlock
    {
        private Connection ifConnection;
        private Connection boolConnection;
        private Connection trueConnection;
        private Connection falseConnection;

        public IfBlock()
        {
        }

        /// <summary>
        /// Uses the result already stored on the first block wired to the bool input, without
        /// running that block. A null or non-bool result makes the cast throw.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if ((bool)boolConnection.First().BlockInterface.Result.Result)
            {
                // Only the first block on the chosen branch runs. First throws if the branch has
                // no block.
                Block connected = trueConnection.First();
                connected.BlockInterface.Run(trueConnection, context, result);
            }
            else
            {
                Block connected = falseConnection.First();
                // Same as the true branch: the same context and result are passed on.
                connected.BlockInterface.Run(falseConnection, context, result);
            }
        }

        public Connection InConnection
        {
            set { ifConnection = value; }
        }

        public Connection BoolConnection
        {
            set { boolConnection = value; }
        }

        public Connection TrueConnection
        {
            set { trueConnection = value; }
        }

        public Connection FalseConnection
        {
            set { falseConnection = value; }
        }
    }
}
