using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Gives a property of the script owner's state machine (its State, for one) as the value of
    /// its port, read when the script starts.
    /// </summary>
    public class ScriptPropertyBlock : ValueBlock
    {
        Connection valueConnection;

        /// <summary>
        /// The property block the value is read through, when one stands for it.
        /// </summary>
        public PropertyBlock PropertyValue { get; set; }

        public string PropertyName { get; set; }

        public Type PropertyType { get; set; }

        public override Type DataType
        {
            get { return PropertyType; }
        }

        /// <summary>
        /// The owner of the script the block runs in; null before its sequence started.
        /// </summary>
        public IScriptComponent State
        {
            get { return ScriptContext != null ? ScriptContext.GetScriptOwner() : null; }
        }

        public override void Init()
        {
            valueConnection = AddDataPort(SequencePropertyType.Output, new Connection("Value"));
        }

        public override void Init(IScriptContext context)
        {
            IStateMachine stateMachine = context.GetScriptOwner().GetStateMachine();
            var property = stateMachine != null && PropertyName != null ? stateMachine.GetType().GetProperty(PropertyName) : null;
            valueConnection.Value = property != null ? property.GetValue(stateMachine) : null;
        }
    }
}
