using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// How a method block hands its results on: the data of a trigger (values by port, run results
    /// for the outputs to fire) goes to its script's context, as an event block's does.
    /// </summary>
    public partial class MethodBlock
    {
        /// <summary>
        /// True while the block calls its method: an event out the method triggers meanwhile is
        /// not handed on, the call's own result is.
        /// </summary>
        bool isUsed;

        /// <summary>
        /// Outside a script block, the outputs that require a port take the result.
        /// </summary>
        IEnumerable<Predicate<Connection>> SwitchControl
        {
            get { return new Predicate<Connection>[] { c => c.RequiredConnection != null }; }
        }

        /// <summary>
        /// Fills the data of a trigger and hands it to the context: once for each output whose
        /// entry is a run result, with all the values.
        /// </summary>
        void EventTriggered(object sender, Func<Dictionary<Connection, object>, Dictionary<Connection, object>> fill)
        {
            Dictionary<Connection, object> data = fill(new Dictionary<Connection, object>());
            IScriptContext context = FindContext();

            if (context == null)
                return;

            foreach (Connection output in data.Where(d => d.Value is RunResult).Select(d => d.Key).ToList())
                context.scriptContext_EventTriggered(sender, new EventTriggeredEventArgs(output, null, data.Where(d => !(d.Value is RunResult)).ToDictionary(d => d.Key, d => d.Value)));
        }
    }
}
