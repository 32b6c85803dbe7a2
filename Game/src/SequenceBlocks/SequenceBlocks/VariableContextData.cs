using System.Collections.Generic;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks.SequenceBlocks
{
    /// <summary>
    /// Which of a skill's delivery contexts: the one its sequence has committed.
    /// </summary>
    public enum DeliveryContextVariable
    {
        Committed
    }

    /// <summary>
    /// Named variables a skill's sequence commits and restores ("Commit To Context" / "Restore
    /// From Context" blocks).
    /// </summary>
    public class VariableContext
    {
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        /// <summary>
        /// The variable's value; null when it was never set.
        /// </summary>
        public object GetVariable(string name)
        {
            object value;
            return variables.TryGetValue(name, out value) ? value : null;
        }

        public void SetVariable(string name, object value)
        {
            variables[name] = value;
        }

        /// <summary>
        /// A copy of the variables as they are now, which later changes of this context leave as
        /// they were.
        /// </summary>
        public VariableContext Snapshot()
        {
            VariableContext copy = new VariableContext();
            foreach (var variable in variables)
                copy.variables[variable.Key] = variable.Value;
            return copy;
        }
    }

    /// <summary>
    /// One delivery context of a skill: the data it carries (a VariableContext unless something
    /// else was put there).
    /// </summary>
    public class DeliveryContext
    {
        public object Data { get; set; } = new VariableContext();
    }

    public static class VariableContextConnectionExtensions
    {
        /// <summary>
        /// The variable context a port carries; a port carrying none is given a new one.
        /// </summary>
        public static VariableContext GetVariableContext(this Connection connection)
        {
            VariableContext context = connection.Value as VariableContext;
            if (context == null)
            {
                context = new VariableContext();
                connection.Value = context;
            }
            return context;
        }
    }
}
