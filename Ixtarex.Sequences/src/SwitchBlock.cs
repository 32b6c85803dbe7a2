/*
 * Routes control like a switch statement. Init adds the Value to Compare input, the In and Default
 * controls, and one control output for each name in outputs. Init(context) also adds one data
 * input per name before calling Init. Run compares the input's property with each output
 * connection's property, activates the first match, and otherwise activates Default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Switch", "Action")]
    public class SwitchBlock : ActionBlock
    {
        /// <summary>
        /// The list of case names; 4 is only the initial capacity.
        /// </summary>
        List<string> outputs = new List<string>(4);
        Connection valueToCompareConnection;
        Connection inConnection;
        Connection defaultConnection;
        /// <summary>
        /// Grows through CloneList as Init adds each case output; stays null while there are no
        /// case names.
        /// </summary>
        IEnumerable<Connection> outConnections;

        public SwitchBlock()
        {
            Changed += SwitchBlock_Changed;
        }

        void SwitchBlock_Changed(object sender, EventArgs e)
        {
            OnOutputsChanged();
        }

        protected virtual void OnOutputsChanged()
        {
        }

        public override void Init()
        {
            AddDataPort(SequencePropertyType.Input,
                valueToCompareConnection = new Connection("Value to Compare"));

            AddControlPort(ControlType.In,
                inConnection = new Connection("In"));

            AddControlPort(ControlType.Out,
                defaultConnection = new Connection("Default"));

            foreach (string connectionName in outputs)
            {
                AddControlPort(ControlType.Out, outConnections = outConnections.CloneList(new Connection(connectionName)));
            }
        }

        public override void Init(IScriptContext context)
        {
            // Each case name also gets a data input holding the value to compare against.
            foreach (string output in outputs) AddDataPort(SequencePropertyType.Input, new Connection(output));
            foreach (Connection connection in OutConnections) connection.InitType(valueToCompareConnection.Block);
            Init();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // If the input is not a sequence property, Run adds nothing to the result, not even
            // Default.
            AbstractSequenceProperty<object> p1 = context.GetValue(valueToCompareConnection) as AbstractSequenceProperty<object>;
            if (p1 != null)
            {
                if (p1.Type != null && outConnections != null)
                    foreach (Connection connection in outConnections)
                    {
                        AbstractSequenceProperty<object> p2 = FindConnection(connection).GetProperty(context) as AbstractSequenceProperty<object>;
                        // The first matching case wins; later cases are not checked.
                        if ((p2 != null) && p1.Equals(context, p2))
                        {
                            (connection == defaultConnection ? result.Default : result.Out).Add(connection);
                            return;
                        }
                    }
                result.Default.Add(defaultConnection);
            }
        }

        /// <summary>
        /// Compares by reference and replaces the list. The ports change only when Init runs again.
        /// </summary>
        [BlockProperty]
        public List<string> Outputs
        {
            set
            {
                if (value != outputs)
                {
                    Log("Outputs changed from {0} to {1}", Utility.Coalesce(outputs, "null"),
                        Utility.Coalesce(value, "null"));
                    outputs = value;
                    OnOutputsChanged();
                }
            }
        }
    }
}
