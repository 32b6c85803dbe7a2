/*
 * An action block that raises its EventTriggered event once for each element of the Parameter
 * input, each time pointing at the Foreach port with the element on Object, and then continues
 * through Out. Its ports are created in Init(IScriptContext), not in Init(), so they exist only
 * after context initialisation.
 */
using Ixtarex.Util;
using System;

namespace Ixtarex.Sequences
{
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
            AddControlPort(ControlType.In, inConnection = new Connection("In"));
            AddControlPort(ControlType.Out, outConnection = new Connection("Out"));
            AddControlPort(ControlType.Out, foreachConnection = new Connection("Foreach"));
            AddDataPort(SequencePropertyType.Input, parameterConnection = new Connection("Parameter"));
            AddDataPort(SequencePropertyType.Output, objectConnection = new Connection("Object"));
        }

        /// <summary>
        /// Each element of the parameter goes on through Foreach with itself on Object (an event
        /// of the block, as an event block's); then the block goes on through Out.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // A null or non-enumerable parameter loops over an empty array, so no event is raised;
            // a string enumerates its characters, so "ab" gives two events. The Object port's
            // Value is set to each element before the event is raised.
            foreach (object element in parameterConnection.Value as System.Collections.IEnumerable ?? new object[0])
                if (EventTriggered != null)
                    EventTriggered(this, new EventTriggeredEventArgs(foreachConnection, null, new System.Collections.Generic.Dictionary<Connection, object> { { objectConnection, objectConnection.Value = element } }));
            result.NextConnection = outConnection;
        }
    }
}
