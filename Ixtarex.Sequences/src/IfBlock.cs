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

        public override void Init()
        {
            ifConnection = AddControlPort(ControlType.In, new Connection("In"));
            boolConnection = AddDataPort(SequencePropertyType.Input, new Connection("Bool"));
            trueConnection = AddControlPort(ControlType.Out, new Connection("True"));
            falseConnection = AddControlPort(ControlType.Out, new Connection("False"));
        }

        /// <summary>
        /// Uses the value already on the bool input (the port wired to it), without running the
        /// block it comes from. A null or non-bool value makes the cast throw.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if ((bool)boolConnection.Value)
            {
                // The fiber goes on along the true branch, in the same context.
                result.NextConnection = trueConnection;
            }
            else
            {
                // Same as the true branch, along the false one.
                result.NextConnection = falseConnection;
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
